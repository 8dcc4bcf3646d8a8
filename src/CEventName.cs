/// <summary>
/// Event name constants; each string value matches its member name.
/// </summary>
public class CEventName {

    /// <summary>
    /// 网络
    /// </summary>
    public const string NetWorkError = "NetWorkError";
}
