// Stand-in for the game's web services: HTTP on 127.0.0.1 (URL proxy, challenge API, surfer bundle files) and NTP over UDP.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed partial class GameServer : IDisposable
{
    private readonly HttpListener _http = new HttpListener();
    private readonly int _ntpPort;
    private readonly string _bundlesDir;
    private UdpClient _ntp;

    // httpPort 0 picks a free loopback port; ntpPort 0 means no time server.
    public GameServer(int httpPort, int ntpPort, string bundlesDir = null)
    {
        if (httpPort == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        BaseUrl = "http://127.0.0.1:" + httpPort;
        _ntpPort = ntpPort;
        _bundlesDir = bundlesDir ?? Path.Combine(AppContext.BaseDirectory, "AssetBundles");
        _http.Prefixes.Add(BaseUrl + "/");
    }

    public string BaseUrl { get; }

    // Test hook: the path answered 503, as by a server that refuses the request.
    public string Refused { get; set; }

    public void Start()
    {
        _http.Start();
        Task.Run(ServeHttp);
        if (_ntpPort != 0)
        {
            _ntp = new UdpClient(new IPEndPoint(IPAddress.Loopback, _ntpPort));
            Task.Run(ServeNtp);
        }
    }

    public void Dispose()
    {
        _http.Close();
        _ntp?.Dispose();
    }

    // Requests are answered one at a time, so the in-memory state needs no locking.
    private async Task ServeHttp()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await _http.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            Handle(context);
        }
    }

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath;
        int status = 200;
        byte[] body;
        string message = "";
        try
        {
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            if (path == Refused)
            {
                status = 503;
                message = "REFUSED";
                body = Encoding.UTF8.GetBytes("{\"ResponseMessage\":\"REFUSED\"}");
            }
            else if (request.HttpMethod == "GET" && path.StartsWith("/AssetBundles/"))
            {
                body = ReadBundle(path.Substring("/AssetBundles/".Length));
                status = body == null ? 404 : 200;
            }
            else
            {
                Dictionary<string, object> answer = path == "/api/URL/GetUrl"
                    ? GetUrl(text)
                    : Api(request.HttpMethod + " " + path, request.Headers["GoSurfTokenAPI"], ParseForm(text), out status);
                message = answer["ResponseMessage"] as string;
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            }
        }
        catch (Exception e)
        {
            status = 500;
            message = e.Message;
            body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new Dictionary<string, object> { ["ResponseMessage"] = e.Message }));
        }

        Console.WriteLine("{0} {1} {2} {3}", request.HttpMethod, path, status, message);
        var response = context.Response;
        response.StatusCode = status;
        response.ContentType = path.StartsWith("/AssetBundles/") ? "text/plain" : "application/json";
        body ??= Array.Empty<byte>();
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    // The proxy checks only that key, secret and version are present and points the client at this server.
    private Dictionary<string, object> GetUrl(string json)
    {
        JObject request = null;
        try
        {
            request = JObject.Parse(json);
        }
        catch (JsonException)
        {
        }
        bool valid = request != null && new[] { "Key", "Secret", "Version" }.All(k => !string.IsNullOrEmpty((string)request[k]));
        string code = valid ? "SUCCESS" : "VALIDATION_ERROR";
        return new Dictionary<string, object>
        {
            ["ResponseCode"] = new Dictionary<string, object> { ["Code"] = code },
            ["ResponseMessage"] = valid ? "SUCCESS" : "Key, Secret and Version are required",
            ["URL"] = valid ? BaseUrl : null
        };
    }

    // A bundle file is plain text, one asset name a line, at <bundles dir>/<platform>/<bundle name>.
    private byte[] ReadBundle(string relative)
    {
        string[] parts = relative.Split('/');
        if (parts.Length != 2)
        {
            return null;
        }
        string platform = Uri.UnescapeDataString(parts[0]);
        string name = Uri.UnescapeDataString(parts[1]);
        string file = Path.Combine(_bundlesDir, platform, name);
        return File.Exists(file) ? File.ReadAllBytes(file) : null;
    }

    // Form fields, url-decoded; array-style names (Players[]) repeat.
    private static Dictionary<string, List<string>> ParseForm(string text)
    {
        var form = new Dictionary<string, List<string>>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
            string value = equals < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equals + 1));
            if (!form.TryGetValue(key, out var values))
            {
                form[key] = values = new List<string>();
            }
            values.Add(value);
        }
        return form;
    }

    private async Task ServeNtp()
    {
        while (true)
        {
            UdpReceiveResult received;
            try
            {
                received = await _ntp.ReceiveAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] query = received.Buffer;
            if (query.Length < 48)
            {
                continue;
            }
            var reply = new byte[48];
            reply[0] = (byte)((query[0] & 0x38) | 4); // no leap warning, the client's version, mode 4 (server)
            reply[1] = 1; // stratum 1
            reply[2] = query[2];
            reply[3] = 0xEC; // precision about a microsecond
            Encoding.ASCII.GetBytes("LOCL").CopyTo(reply, 12);
            Array.Copy(query, 40, reply, 24, 8); // originate = the client's transmit timestamp
            WriteNtpTime(reply, 16);
            WriteNtpTime(reply, 32);
            WriteNtpTime(reply, 40);
            await _ntp.SendAsync(reply, reply.Length, received.RemoteEndPoint);
            Console.WriteLine("NTP {0} time sent", received.RemoteEndPoint);
        }
    }

    // 32 bits of seconds since 1900-01-01 UTC, then 32 bits of fraction, big-endian.
    private static void WriteNtpTime(byte[] data, int offset)
    {
        long ticks = (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
        ulong fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
        BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(offset), (uint)(ticks / TimeSpan.TicksPerSecond));
        BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(offset + 4), (uint)fraction);
    }
}
