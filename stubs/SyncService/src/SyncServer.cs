// Stand-in for the sign-in and sync service (a server that can't be had): an HTTP server on 127.0.0.1 that keeps
// everything in a folder. accounts.txt holds the accounts, one "user<TAB>password" a line; a sign-in with a wrong
// password is refused, a good one opens a session (a token, kept in sessions/). With a session, files/USER/ is the
// account's plain store: what is uploaded (PUT) is stored, what is stored is served (GET), listed (list/) and deleted
// (DELETE). The app keeps its projects there (projects/ID/: project.json, image.jpg, jobs/, templates/, forms/, files/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace SyncService
{
    public class SyncServer : IDisposable
    {
        private readonly string _folder;
        private readonly string _filesRoot;
        private readonly HttpListener _listener = new HttpListener();

        public SyncServer(string folder)
        {
            _folder = Path.GetFullPath(folder);
            _filesRoot = Path.Combine(_folder, "files") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_filesRoot);
            Directory.CreateDirectory(Path.Combine(_folder, "sessions"));
        }

        /// <summary>
        /// The address the service answers at, ending with '/'.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Listens on a free port of 127.0.0.1.
        /// </summary>
        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = string.Format("http://127.0.0.1:{0}/", port);
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Reply(context.Response, 500, Encoding.UTF8.GetBytes(ex.Message));
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimStart('/');
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            if (request.HttpMethod == "POST" && path == "signin")
            {
                var fields = JsonSerializer.Deserialize<Dictionary<string, string>>(body);
                string user = fields.GetValueOrDefault("user");
                if (!Accounts().TryGetValue(user ?? string.Empty, out string password) || password != fields.GetValueOrDefault("password"))
                {
                    Reply(response, 401, Encoding.UTF8.GetBytes("Wrong user name or password"));
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                File.WriteAllText(SessionFile(token), user);
                ReplyJson(response, new Dictionary<string, string> { { "token", token }, { "user", user } });
                return;
            }

            string sessionUser = SessionUser(request);
            if (sessionUser == null)
            {
                Reply(response, 401, Encoding.UTF8.GetBytes("Not signed in"));
                return;
            }

            if (path == "session")
            {
                ReplyJson(response, new Dictionary<string, string> { { "user", sessionUser } });
            }
            else if (request.HttpMethod == "POST" && path == "signout")
            {
                File.Delete(SessionFile(Token(request)));
                ReplyJson(response, new Dictionary<string, string>());
            }
            else if (path.StartsWith("files/") || path.StartsWith("list/"))
            {
                string root = Path.Combine(_filesRoot, sessionUser) + Path.DirectorySeparatorChar;
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path.Substring(path.IndexOf('/') + 1))));
                if (!(file + Path.DirectorySeparatorChar).StartsWith(root))
                {
                    Reply(response, 400, Encoding.UTF8.GetBytes("Path outside the store"));
                }
                else if (path.StartsWith("list/"))
                {
                    List(response, file);
                }
                else
                {
                    Files(request.HttpMethod, response, file, body);
                }
            }
            else
            {
                Reply(response, 404, Encoding.UTF8.GetBytes("No such service"));
            }
        }

        private void Files(string method, HttpListenerResponse response, string file, byte[] body)
        {
            if (method == "PUT")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, body);
                Reply(response, 200, new byte[0]);
            }
            else if (method == "DELETE")
            {
                if (Directory.Exists(file))
                {
                    Directory.Delete(file, true);
                }
                File.Delete(file);
                Reply(response, 200, new byte[0]);
            }
            else if (File.Exists(file))
            {
                Reply(response, 200, File.ReadAllBytes(file));
            }
            else
            {
                Reply(response, 404, Encoding.UTF8.GetBytes("Not stored"));
            }
        }

        private void List(HttpListenerResponse response, string folder)
        {
            if (!Directory.Exists(folder))
            {
                Reply(response, 404, Encoding.UTF8.GetBytes("Not stored"));
                return;
            }
            var names = Directory.GetDirectories(folder).Select(d => Path.GetFileName(d) + "/")
                .Concat(Directory.GetFiles(folder).Select(Path.GetFileName)).OrderBy(n => n, StringComparer.Ordinal);
            Reply(response, 200, JsonSerializer.SerializeToUtf8Bytes(names.ToList()));
        }

        /// <summary>
        /// user -> password, from accounts.txt ('#' starts a comment line).
        /// </summary>
        private Dictionary<string, string> Accounts()
        {
            var accounts = new Dictionary<string, string>();
            string file = Path.Combine(_folder, "accounts.txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length == 2 && !line.StartsWith("#"))
                    {
                        accounts[fields[0]] = fields[1];
                    }
                }
            }
            return accounts;
        }

        private static string Token(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"] ?? string.Empty;
            return header.StartsWith("Bearer ") ? header.Substring(7) : string.Empty;
        }

        private string SessionFile(string token)
        {
            return Path.Combine(_folder, "sessions", token);
        }

        private string SessionUser(HttpListenerRequest request)
        {
            string token = Token(request);
            if (token.Length == 0 || token.Any(c => !char.IsLetterOrDigit(c)) || !File.Exists(SessionFile(token)))
            {
                return null;
            }
            return File.ReadAllText(SessionFile(token));
        }

        private static void ReplyJson(HttpListenerResponse response, Dictionary<string, string> value)
        {
            Reply(response, 200, JsonSerializer.SerializeToUtf8Bytes(value));
        }

        private static void Reply(HttpListenerResponse response, int status, byte[] content)
        {
            response.StatusCode = status;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
            response.Close();
        }
    }
}
