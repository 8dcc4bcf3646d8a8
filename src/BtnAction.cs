/// <summary>
/// What a BtnListAction button does when clicked.
/// </summary>
public enum BtnAction
{
    PenMove,
    OnAndOffSprite,
    OAOMove,
    DataChoice
}
