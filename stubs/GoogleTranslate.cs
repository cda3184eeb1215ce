// Stand-in for Google's servers: an HTTPS proxy on 127.0.0.1 that answers the sign-in and Cloud
// Translation v2 requests itself, marking each text with its target language in place of a translation.
// Usage: dotnet run stubs/GoogleTranslate.cs -- COMMAND ARGS... runs COMMAND with the proxy set.
#:property Nullable=disable
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var request = new CertificateRequest("CN=*.googleapis.com", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
var pem = Path.GetTempFileName();
File.WriteAllText(pem, cert.ExportCertificatePem());
var listener = new TcpListener(IPAddress.Loopback, 0);
listener.Start();
_ = Task.Run(async () => { while (true) _ = Serve(await listener.AcceptTcpClientAsync()); });

var start = new ProcessStartInfo(args[0], args[1..]);
start.Environment["HTTPS_PROXY"] = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
start.Environment["SSL_CERT_FILE"] = pem;
var child = Process.Start(start);
child.WaitForExit();
File.Delete(pem);
return child.ExitCode;

async Task Serve(TcpClient client)
{
    using var _ = client;
    var tunnel = client.GetStream();
    await ReadHead(tunnel);
    await tunnel.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray());
    using var ssl = new SslStream(tunnel);
    await ssl.AuthenticateAsServerAsync(cert);
    while (await ReadHead(ssl) is string head)
    {
        var length = Regex.Match(head, @"content-length: *(\d+)", RegexOptions.IgnoreCase);
        var body = new byte[length.Success ? int.Parse(length.Groups[1].Value) : 0];
        await ssl.ReadExactlyAsync(body);
        Stream content = new MemoryStream(body);
        if (Regex.IsMatch(head, "content-encoding: *gzip", RegexOptions.IgnoreCase))
            content = new GZipStream(content, CompressionMode.Decompress);
        // Any POST to /token gets a fixed access token here without its credentials being checked,
        // whereas Google's OAuth token endpoint rejects an unknown client or refresh token.
        var (status, json) = head.StartsWith("POST /token")
            ? (200, """{"access_token": "stand-in"}""")
            : Translate(JsonNode.Parse(content));
        var bytes = Encoding.UTF8.GetBytes(json);
        await ssl.WriteAsync(Encoding.ASCII.GetBytes(
            $"HTTP/1.1 {status} {(HttpStatusCode)status}\r\nContent-Type: application/json\r\nContent-Length: {bytes.Length}\r\n\r\n"));
        await ssl.WriteAsync(bytes);
    }
}

(int, string) Translate(JsonNode query)
{
    var target = (string)query["target"];
    if (!Regex.IsMatch(target ?? "", "^[a-z]{2,3}(-[A-Za-z]+)?$"))
        return (400, """{"error": {"code": 400, "message": "Invalid Value"}}""");
    var html = (string)query["format"] == "html";
    var translations = query["q"].AsArray().Select(q => new JsonObject { ["translatedText"] = html
        ? Regex.Replace((string)q, "(?<=^|>)[^<]+", run => $"[{target}] {run.Value}")
        : $"[{target}] {q}" });
    return (200, new JsonObject { ["data"] = new JsonObject { ["translations"] = new JsonArray([.. translations]) } }.ToJsonString());
}

static async Task<string> ReadHead(Stream stream)
{
    var head = "";
    var one = new byte[1];
    while (!head.EndsWith("\r\n\r\n"))
    {
        if (await stream.ReadAsync(one) == 0) return null;
        head += (char)one[0];
    }
    return head;
}
