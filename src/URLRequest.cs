/// <summary>
/// Holds a key, a secret and a version string, set by the constructor and writable afterwards.
/// </summary>
public class URLRequest
{
    public URLRequest(string key, string secret, string version)
    {
        Key = key;
        Secret = secret;
        Version = version;
    }

    public string Key { get; set; }
    public string Secret { get; set; }
    public string Version { get; set; }
}
