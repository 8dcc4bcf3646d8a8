/// <summary>
/// The interface languages; AppSettings checks that there are exactly 12 of them.
/// </summary>
public enum MageAppUILang
{
    none,
    en,
    ru,
    jp,
    fr,
    sp,
    it,
    pt,
    de,
    cn,
    kr,
    tr,
}
