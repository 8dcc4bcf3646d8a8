/// <summary>
/// The store an Android build is distributed through.
/// </summary>
public enum MageAppAndroidStore
{
    GooglePlay,
}
