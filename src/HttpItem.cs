/// <summary>
/// One form field of a request; an item with bytes is sent as a binary part.
/// </summary>
public class HttpItem
{
    public string key;
    public string value;
    public byte[] bytes;

    public HttpItem(string key, string value)
    {
        this.key = key;
        this.value = value;
    }

    public HttpItem(string key, string value, byte[] bytes)
    {
        this.key = key;
        this.value = value;
        this.bytes = bytes;
    }
}
