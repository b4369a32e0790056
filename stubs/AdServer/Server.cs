// Stand-in for the ad server, not the real one. It reads the library's AES message, answers
// adaccess.php with the ads of its inventory (inventory.json) for a known app, and records the
// show and click reports.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace AdServer
{
    public record App(string appkey, string appsecret);

    public record Ad(int ad_type, string identifier, int ad_resource, string address, string hyperlink, int next_time);

    public record Inventory(List<App> apps, List<Ad> ads);

    /// <summary>
    /// A show or click report: the page it came to and the fields the library sent.
    /// </summary>
    public record Report(string page, Dictionary<string, string> fields);

    public sealed class Server : IDisposable
    {
        // The key that the library's Config.Key holds.
        static readonly byte[] key = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");

        readonly HttpListener listener = new HttpListener();
        readonly Inventory inventory;

        public BlockingCollection<Report> Reports { get; } = new BlockingCollection<Report>();

        public string Host { get; }

        public Server(int port)
        {
            Host = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Host + "/");
            inventory = JsonSerializer.Deserialize<Inventory>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "inventory.json")));
        }

        public void Start()
        {
            listener.Start();
            _ = Serve();
        }

        public void Dispose()
        {
            listener.Close();
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // closed
                }
                var (status, body) = Reply(context.Request.Url.AbsolutePath, context.Request.QueryString["message"]);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                context.Response.Close();
            }
        }

        (int, string) Reply(string path, string message)
        {
            Dictionary<string, string> fields;
            try
            {
                fields = Decrypt(message).Split('&').Select(pair => pair.Split('=', 2))
                    .ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : "");
            }
            catch (Exception)
            {
                return (400, "message can not be read");
            }
            switch (path)
            {
                case "/adaccess.php":
                    return (200, Access(fields));
                case "/adshow.php":
                case "/adclick.php":
                    var report = new Report(path.Trim('/'), fields);
                    Console.WriteLine("{0}: {1}", report.page, string.Join(" ", fields.Select(f => f.Key + "=" + f.Value)));
                    Reports.Add(report);
                    return (200, "");
                default:
                    return (404, "");
            }
        }

        string Access(Dictionary<string, string> fields)
        {
            if (!inventory.apps.Contains(new App(fields.GetValueOrDefault("appkey"), fields.GetValueOrDefault("appsecret"))))
            {
                return "appkey or appsecret error"; // plain text: the library can't decrypt it
            }
            var ads = inventory.ads.Where(ad => ad.ad_type.ToString() == fields.GetValueOrDefault("ad_type")).ToList();
            return ads.Count == 0 ? "" : Encrypt(JsonSerializer.Serialize(ads));
        }

        static string Encrypt(string plaintext)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return Convert.ToHexString(aes.EncryptEcb(Encoding.UTF8.GetBytes(plaintext), PaddingMode.PKCS7));
        }

        static string Decrypt(string ciphertext)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromHexString(ciphertext), PaddingMode.PKCS7));
        }
    }
}
