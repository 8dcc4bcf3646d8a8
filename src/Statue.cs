/// <summary>
/// Two static flags shared by all code; both start false.
/// </summary>
public class Statue {
    public static bool IsSpeedSimpleDraw = false;
    public static bool isOpenGuide = false;
}
