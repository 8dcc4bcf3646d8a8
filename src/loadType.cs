/// <summary>
/// Download state of a product shown by a button.
/// </summary>
public enum loadType
{
    NeedLoad,
    Loading,
    LoadFinish
}
