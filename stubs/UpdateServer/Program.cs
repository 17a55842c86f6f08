// Stand-in for the vendor's firmware server (Const.loadVersionAddress in the app), which cannot be had.
// A small HTTP server on 127.0.0.1 (HttpListener, framework only). It holds firmware files with their
// type, version, beta and readme, and answers what UWPAdvance's HttpTools asks:
//   POST /firmware/loadNewVersion  form: type, version, beta, isLoadBeta
//        -> FirmwareMessage JSON {msgState: 1, error, list: [Firmware]}: the firmware of that type newer than
//           the given version (same version: higher beta), newest first; betas (beta != "0") only when
//           isLoadBeta is "1"; an empty list when the controller is up to date.
//   GET  /files/<fileName>         -> the firmware file (each Firmware's fileURL)
//   POST /firmware/StatisticsFirmware  form: id, type -> counted
// Start: dotnet run --project stubs/UpdateServer -- [port] [folder]   (defaults 8080, ./firmware)
// The folder holds firmware.json (a list of {type, version, beta, readme, readme_en, fileName, date}) and the files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UpdateServer
{
    // Same fields as the app's UWPAdvance.Ohter.Firmware
    public sealed class Firmware
    {
        public string date { get; set; } = "";
        public string fileName { get; set; }
        public int fileSize { get; set; }
        public string fileURL { get; set; }
        public string readme_en { get; set; } = "";
        public int id { get; set; }
        public string readme { get; set; } = "";
        public int type { get; set; }
        public string md5 { get; set; }
        public float version { get; set; }
        public string beta { get; set; } = "0";
    }

    public sealed class FirmwareServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Firmware> firmwares = new List<Firmware>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public readonly string address;
        public int statisticsCount;
        public NameValueCollection lastQuery; // the last loadNewVersion form

        public FirmwareServer(int port)
        {
            address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(address + "/");
            listener.Start();
            Task.Run(serve);
        }

        public Firmware add(Firmware firmware, byte[] data)
        {
            lock (firmwares)
            {
                firmware.id = firmwares.Count + 1;
                firmware.fileSize = data.Length;
                firmware.md5 = Convert.ToHexStringLower(MD5.HashData(data));
                firmware.fileURL = address + "/files/" + Uri.EscapeDataString(firmware.fileName);
                firmwares.Add(firmware);
                files[firmware.fileName] = data;
            }
            return firmware;
        }

        private async Task serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { answer(context); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        private void answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Console.WriteLine(context.Request.HttpMethod + " " + path);
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            if (path == "/firmware/loadNewVersion")
            {
                lastQuery = form;
                write(context, JsonSerializer.Serialize(new { msgState = 1, error = "", list = newer(form) }));
            }
            else if (path == "/firmware/StatisticsFirmware")
            {
                Interlocked.Increment(ref statisticsCount);
                write(context, JsonSerializer.Serialize(new { msgState = 1, error = "" }));
            }
            else if (path.StartsWith("/files/") && files.TryGetValue(Uri.UnescapeDataString(path.Substring(7)), out byte[] data))
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.OutputStream.Write(data, 0, data.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private List<Firmware> newer(NameValueCollection form)
        {
            int.TryParse(form["type"], out int type);
            float version = number(form["version"]), beta = number(form["beta"]);
            bool loadBeta = form["isLoadBeta"] == "1";
            lock (firmwares)
            {
                return firmwares
                    .Where(f => f.type == type && (loadBeta || number(f.beta) == 0))
                    .Where(f => f.version > version || (f.version == version && number(f.beta) > beta))
                    .OrderByDescending(f => f.version).ThenByDescending(f => number(f.beta))
                    .ToList();
            }
        }

        private static float number(string text)
        {
            float.TryParse((text ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
            return value;
        }

        private static void write(HttpListenerContext context, string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string folder = args.Length > 1 ? args[1] : "firmware";
            FirmwareServer server = new FirmwareServer(port);
            string catalog = Path.Combine(folder, "firmware.json");
            if (File.Exists(catalog))
            {
                foreach (Firmware firmware in JsonSerializer.Deserialize<List<Firmware>>(File.ReadAllText(catalog)))
                    server.add(firmware, File.ReadAllBytes(Path.Combine(folder, firmware.fileName)));
            }
            else
            {
                Console.WriteLine("no " + catalog + ": serving no firmware");
            }
            Console.WriteLine("firmware server at " + server.address + " (set Const.loadVersionAddress to it)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
