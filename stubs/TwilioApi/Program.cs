// Stands in for Twilio's REST API: a proxy on 127.0.0.1 that answers CONNECT api.twilio.com:443 with TLS
// of its own and serves the Messages resource. Arguments: PORT ACCOUNT_SID AUTH_TOKEN CERTIFICATE_PEM_PATH.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

// Unlike Twilio, which needs a body, checks that From belongs to the account and returns many more
// fields, this stub needs no body, does not check From's owner and sends nothing. It checks only
// the account SID, the Basic credentials and a plus-and-digits form for To and From, and answers
// one request per connection with a few fields.
string accountSid = args[1];
string authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{accountSid}:{args[2]}"));
var request = new CertificateRequest("CN=api.twilio.com", ECDsa.Create(), HashAlgorithmName.SHA256);
var names = new SubjectAlternativeNameBuilder();
names.AddDnsName("api.twilio.com");
request.CertificateExtensions.Add(names.Build());
var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
File.WriteAllText(args[3], certificate.ExportCertificatePem()); // once written, the stand-in listens
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() =>
    {
        using (client)
            try { Serve(client.GetStream()); }
            catch (Exception e) { Console.Error.WriteLine(e.Message); }
    });
}

void Serve(Stream stream)
{
    var reader = new StreamReader(stream);
    while (reader.ReadLine() is { Length: > 0 }) { } // CONNECT api.twilio.com:443 and its headers
    stream.Write("HTTP/1.1 200 Connection established\r\n\r\n"u8);
    var tls = new SslStream(stream);
    tls.AuthenticateAsServer(certificate);
    reader = new StreamReader(tls);
    string[] start = reader.ReadLine()!.Split(' ');
    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    for (string? line; (line = reader.ReadLine()) is { Length: > 0 };)
    {
        string[] header = line.Split(':', 2);
        headers[header[0]] = header[1].Trim();
    }
    var body = new char[int.Parse(headers.GetValueOrDefault("Content-Length", "0"))];
    reader.ReadBlock(body);
    var form = HttpUtility.ParseQueryString(new string(body));
    var path = Regex.Match(start[1], @"^/2010-04-01/Accounts/([^/]+)/Messages\.json$");
    string to = form["To"] ?? "", from = form["From"] ?? "";
    string? bad = new[] { to, from }.FirstOrDefault(number => !Regex.IsMatch(number, @"^\+\d+$"));
    if (start[0] != "POST" || !path.Success)
        Reply(tls, 404, new { code = 20404, message = "The requested resource was not found", status = 404 });
    else if (path.Groups[1].Value != accountSid || headers.GetValueOrDefault("Authorization") != authorization)
        Reply(tls, 401, new { code = 20003, message = "Authenticate", status = 401 });
    else if (bad != null)
        Reply(tls, 400, new { code = 21211, message = $"The number {bad} is not a valid phone number.", status = 400 });
    else
    {
        string sid = "SM" + Guid.NewGuid().ToString("N");
        Reply(tls, 201, new { sid, account_sid = accountSid, to, from, body = form["Body"], status = "queued" });
        Console.WriteLine($"Message {sid} from {from} to {to}: {form["Body"]}");
    }
}

void Reply(Stream stream, int code, object answer)
{
    byte[] json = JsonSerializer.SerializeToUtf8Bytes(answer);
    stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {code} {(HttpStatusCode)code}\r\nContent-Type: application/json\r\nContent-Length: {json.Length}\r\nConnection: close\r\n\r\n"));
    stream.Write(json);
}
