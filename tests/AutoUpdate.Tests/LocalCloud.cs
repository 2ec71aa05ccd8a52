/*
 * Serves a temporary catalogue folder over loopback HTTP for the AutoUpdater tests. The
 * constructor finds a free port and starts the listener. It hands the folder path and URL to the
 * updater through the CALREBEX_CLOUD_DIR and CALREBEX_CLOUD_URL process environment variables,
 * clears the record files in the base directory and starts Serve in the background. Publish edits
 * catalogue.json and writes package files, and Serve answers each request with the whole file or a
 * byte range. Dispose closes the listener, which ends Serve, and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace AutoUpdate.Tests
{
    /// <summary>
    /// A catalogue folder for the cloud stand-in, served from 127.0.0.1 by an HttpListener that
    /// honours Range requests. Files in Served are sent instead of the folder's own bytes.
    /// </summary>
    public sealed class LocalCloud : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "cloud_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Keys are URL paths without the leading slash, such as "Manual.txt", and they are looked
        /// up before the folder.
        /// </summary>
        public Dictionary<string, byte[]> Served { get; } = new Dictionary<string, byte[]>();
        /// <summary>
        /// A public field rather than a property, so Interlocked.Increment can take it by ref; only
        /// requests with a Range header are counted.
        /// </summary>
        public int RangeRequests;

        public LocalCloud()
        {
            Directory.CreateDirectory(Folder);
            // Binding port 0 lets the system pick a free port; the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Environment.SetEnvironmentVariable("CALREBEX_CLOUD_DIR", Folder);
            Environment.SetEnvironmentVariable("CALREBEX_CLOUD_URL", $"http://127.0.0.1:{port}/");
            // File.Delete does nothing when a file is absent, so this also works on the first run.
            File.Delete(Path.Combine(AppContext.BaseDirectory, "pluginfos.json"));
            File.Delete(Path.Combine(AppContext.BaseDirectory, "update_pluginfos.json"));
            Task.Run(Serve);
        }

        /// <summary>Writes the package file and the catalogue entry for one identity.</summary>
        public void Publish(string identity, string version, string fileName, byte[] content)
        {
            string path = Path.Combine(Folder, "catalogue.json");
            // dynamic lets the parsed JObject be indexed by identity; a new catalogue starts with
            // the one tester account and no software.
            dynamic catalogue = File.Exists(path)
                ? JsonConvert.DeserializeObject(File.ReadAllText(path))
                : JsonConvert.DeserializeObject("{ accounts: [ { username: 'tester', password: 'secret' } ], software: {} }");
            // A later Publish for the same identity replaces its entry; the anonymous type gives
            // the lower-case keys version and fileName.
            catalogue.software[identity] = Newtonsoft.Json.Linq.JObject.FromObject(new { version, fileName });
            File.WriteAllText(path, JsonConvert.SerializeObject(catalogue));
            if (content != null)
            {
                File.WriteAllBytes(Path.Combine(Folder, fileName), content);
            }
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContextAsync throws once Dispose closes the listener, and returning here
                    // ends the loop.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string name = context.Request.Url.AbsolutePath.TrimStart('/');
                    // A name that is neither in Served nor in the folder makes ReadAllBytes throw,
                    // and the request is then aborted below.
                    byte[] data = Served.TryGetValue(name, out var served) ? served : File.ReadAllBytes(Path.Combine(Folder, name));
                    long start = 0, end = data.Length - 1;
                    string range = context.Request.Headers["Range"];
                    // Only the start-end form is handled. For bytes=2097152-3145727 on a
                    // 2,500,000-byte file, start is 2097152 and end is clipped to 2499999, giving
                    // a 206 with Content-Range bytes 2097152-2499999/2500000 and 402848 bytes. A
                    // form without an end fails long.Parse and is aborted.
                    if (range != null && range.StartsWith("bytes="))
                    {
                        string[] parts = range.Substring(6).Split('-');
                        start = long.Parse(parts[0]);
                        end = Math.Min(end, long.Parse(parts[1]));
                        context.Response.StatusCode = 206;
                        context.Response.AddHeader("Content-Range", $"bytes {start}-{end}/{data.Length}");
                        System.Threading.Interlocked.Increment(ref RangeRequests);
                    }
                    context.Response.ContentLength64 = end - start + 1;
                    context.Response.OutputStream.Write(data, (int)start, (int)(end - start + 1));
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // Abort drops the connection, so the client sees an error rather than waiting
                    // for a body.
                    context.Response.Abort();
                }
            }
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(Folder, true);
        }
    }
}
