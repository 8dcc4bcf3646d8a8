namespace Mage.Effects
{
    /// <summary>
    /// A screen fade: OutContinued covers the screen and keeps it covered, In uncovers it.
    /// </summary>
    public enum MageAppFadingMode
    {
        OutContinued,
        In,
    }
}
