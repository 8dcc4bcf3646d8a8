/// <summary>
/// The store a build is made for; part of the settings asset names.
/// </summary>
public enum MageAppStore
{
    Default,
}
