/// <summary>
/// The brand an app is published under.
/// </summary>
public enum MageAppBrand
{
    MAGE,
}
