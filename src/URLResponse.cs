/// <summary>
/// A ResponseBase that also carries a URL string.
/// </summary>
public class URLResponse : ResponseBase
{
    public string URL { get; set; }
}
