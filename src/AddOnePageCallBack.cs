/// <summary>
/// Called by ScrollRectControl to fill the next page: the first new index and how many to add.
/// </summary>
public delegate void AddOnePageCallBack(int startIndex, int count);
