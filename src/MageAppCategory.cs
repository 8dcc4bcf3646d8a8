/// <summary>
/// The product category of an app.
/// </summary>
public enum MageAppCategory
{
    Education,
}
