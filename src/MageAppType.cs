/// <summary>
/// The build of an app: the free one with purchases, the full paid one, or the lite one.
/// </summary>
public enum MageAppType
{
    Freemium,
    Full,
    Lite,
}
