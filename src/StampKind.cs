/// <summary>
/// How a stamp picks its picture: always one, at random, or in order.
/// </summary>
public enum StampKind
{
    Sigle,
    Random,
    Order
}
