// Replacement of the news site for this machine: a forward proxy on 127.0.0.1 that answers every host the
// app names by the request's path (the site's client API, the store pages, images). HTTPS comes as
// CONNECT and is answered over TLS with certificates signed by a CA made at start. Its data is data.json;
// what is posted is kept in memory while it runs.
// Usage: NewsServer DIR   writes DIR/cert.pem (the CA), then DIR/port (the port it listens on).
// NEWS_SERVER_POSTS=N publishes only the N oldest posts of data.json.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO.Compression;
using NewsServer;

var dir = args[0];
var site = new Site(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var ca = Certificates.MakeCa();
File.WriteAllText(Path.Combine(dir, "cert.pem"), ca.ExportCertificatePem());
var listener = new TcpListener(IPAddress.Loopback, 0);
listener.Start();
File.WriteAllText(Path.Combine(dir, "port.tmp"), ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
File.Move(Path.Combine(dir, "port.tmp"), Path.Combine(dir, "port"));
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

async Task Serve(TcpClient client)
{
    using (client)
    {
        try
        {
            Stream stream = client.GetStream();
            var request = await Http.ReadRequest(stream);
            if (request == null) return;
            if (request.Method == "CONNECT")
            {
                await Http.Write(stream, "HTTP/1.1 200 Connection Established\r\n\r\n");
                var tls = new SslStream(stream);
                await tls.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
                {
                    ServerCertificateSelectionCallback = (_, host) => Certificates.For(ca, host ?? request.Target.Split(':')[0])
                });
                stream = tls;
                request = await Http.ReadRequest(stream);
                if (request == null) return;
            }
            if (request.Headers.TryGetValue("expect", out var expect) && expect.Contains("100-continue"))
            {
                await Http.Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            await request.ReadBody(stream);
            var response = site.Answer(request);
            Console.WriteLine($"{request.Method} {request.Target} -> {response.Status}");
            await Http.WriteResponse(stream, response, request.Headers.TryGetValue("accept-encoding", out var enc) && enc.Contains("gzip"));
        }
        catch (Exception e)
        {
            Console.WriteLine("connection failed: " + e.Message);
        }
    }
}

namespace NewsServer
{
    public class Request
    {
        public string Method, Target;
        public Dictionary<string, string> Headers = new(StringComparer.OrdinalIgnoreCase);
        public string Body = "";

        public string Path => Url.AbsolutePath;
        public Uri Url => Target.StartsWith("http") ? new Uri(Target) : new Uri("http://localhost" + Target);

        public Dictionary<string, string> Query => Http.ParseForm(Url.Query.TrimStart('?'));
        public Dictionary<string, string> Form => Http.ParseForm(Body);

        public async Task ReadBody(Stream stream)
        {
            if (!Headers.TryGetValue("content-length", out var length)) return;
            var buffer = new byte[int.Parse(length)];
            await stream.ReadExactlyAsync(buffer);
            Body = Encoding.UTF8.GetString(buffer);
        }
    }

    public record Response(int Status, string ContentType, byte[] Body);

    public static class Http
    {
        public static async Task<Request> ReadRequest(Stream stream)
        {
            var head = new List<byte>();
            var one = new byte[1];
            while (head.Count < 4 || !(head[^4] == '\r' && head[^3] == '\n' && head[^2] == '\r' && head[^1] == '\n'))
            {
                if (await stream.ReadAsync(one) == 0) return null;
                head.Add(one[0]);
            }
            var lines = Encoding.UTF8.GetString(head.ToArray()).Split("\r\n");
            var first = lines[0].Split(' ');
            var request = new Request { Method = first[0], Target = first[1] };
            foreach (var line in lines.Skip(1).Where(l => l.Contains(':')))
            {
                request.Headers[line[..line.IndexOf(':')].Trim()] = line[(line.IndexOf(':') + 1)..].Trim();
            }
            return request;
        }

        public static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
            }
            return form;
        }

        public static Task Write(Stream stream, string text) => stream.WriteAsync(Encoding.ASCII.GetBytes(text)).AsTask();

        public static async Task WriteResponse(Stream stream, Response response, bool gzip)
        {
            var body = response.Body;
            if (gzip)
            {
                var packed = new MemoryStream();
                using (var zip = new GZipStream(packed, CompressionLevel.Fastest)) zip.Write(body);
                body = packed.ToArray();
            }
            await Write(stream, $"HTTP/1.1 {response.Status} {(response.Status == 200 ? "OK" : "Not Found")}\r\n" +
                $"Content-Type: {response.ContentType}\r\nContent-Length: {body.Length}\r\n" +
                (gzip ? "Content-Encoding: gzip\r\n" : "") + "Connection: close\r\n\r\n");
            await stream.WriteAsync(body);
            await stream.FlushAsync();
        }
    }

    public static class Certificates
    {
        static readonly Dictionary<string, X509Certificate2> Made = new();

        public static X509Certificate2 MakeCa()
        {
            var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=News site replacement CA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
            return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        }

        /// <summary>A certificate for the host, signed by the CA, made once a host.</summary>
        public static X509Certificate2 For(X509Certificate2 ca, string host)
        {
            lock (Made)
            {
                if (Made.TryGetValue(host, out var made)) return made;
                var key = RSA.Create(2048);
                var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                var serial = RandomNumberGenerator.GetBytes(8);
                using var signed = request.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddMonths(6), serial);
                // Exported and read back so that the key is usable by SslStream on every platform.
                made = X509CertificateLoader.LoadPkcs12(signed.CopyWithPrivateKey(key).Export(X509ContentType.Pfx), null);
                return Made[host] = made;
            }
        }
    }
}
