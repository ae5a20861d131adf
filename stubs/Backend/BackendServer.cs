// Stands in for the game's backend server: users, their data by key, logs, messages, friends and settings,
// served over HTTP on 127.0.0.1 and kept in a JSON file so a later start finds the same players.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class BackendServer
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _file;
        readonly object _lock = new object();
        readonly JObject _state;

        /// <summary>The server's clock, stamped on every answer as "serverTime" (unix ms).</summary>
        public Func<DateTime> Clock = () => DateTime.UtcNow;

        public string Url { get; }

        /// <param name="folder">where the server keeps its file</param>
        /// <param name="port">0 picks a free port</param>
        public BackendServer(string folder, int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            Directory.CreateDirectory(folder);
            _file = Path.Combine(folder, "backend.json");
            _state = File.Exists(_file)
                ? JObject.Parse(File.ReadAllText(_file))
                : new JObject { ["users"] = new JObject(), ["logs"] = new JArray(), ["settings"] = new JObject() };
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop() => _listener.Close();

        /// <summary>Reads what the server keeps: {users: {uid: {data, messages, friends}}, logs, settings}.</summary>
        public T Read<T>(Func<JObject, T> read)
        {
            lock (_lock) return read(_state);
        }

        /// <summary>Changes what the server keeps (settings, messages, friends), as its other clients would.</summary>
        public void Change(Action<JObject> change)
        {
            lock (_lock)
            {
                change(_state);
                Save();
            }
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    context.Response.StatusDescription = e.Message.Split('\n')[0];
                    context.Response.Close();
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            int status = 200;
            JObject answer;
            lock (_lock)
            {
                answer = Answer(context.Request.HttpMethod, path, body);
                if (answer == null)
                {
                    status = 404;
                    answer = new JObject { ["error"] = "not found: " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath };
                }
                else if (context.Request.HttpMethod != "GET") Save();
            }
            answer["serverTime"] = Now();
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>The answer to one request, or null when nothing is there.</summary>
        JObject Answer(string method, string[] path, string body)
        {
            var users = (JObject)_state["users"];
            string route = method + " " + path[0] + (path.Length > 2 ? "/" + path[2] : path.Length > 1 ? "/uid" : "");
            if (route == "GET status") return new JObject();
            if (route == "POST users") return SignIn(users, Guid.NewGuid().ToString("N"));
            if (route == "POST logs")
            {
                var sent = JObject.Parse(body);
                foreach (JObject log in sent["logs"])
                {
                    log["uid"] = sent["uid"];
                    ((JArray)_state["logs"]).Add(log);
                }
                return new JObject();
            }
            if (path[0] != "users" || path.Length < 3) return null;
            // An account the server does not hold cannot be signed in: it answers as for a new user.
            if (route == "POST users/signin") return SignIn(users, users[path[1]] != null ? path[1] : Guid.NewGuid().ToString("N"));
            var user = (JObject)users[path[1]];
            if (user == null) return null;
            switch (route)
            {
                case "GET users/data" when path.Length == 3:
                    return new JObject { ["data"] = user["data"] };
                case "PUT users/data" when path.Length == 4:
                    user["data"][path[3]] = JToken.Parse(body);
                    return new JObject();
                case "GET users/messages":
                    return new JObject { ["messages"] = user["messages"] };
                case "GET users/friends":
                    return new JObject
                    {
                        ["friends"] = new JArray(user["friends"].Select(f => (string)f).Where(f => users[f] != null)
                            .Select(f => new JObject { ["uid"] = f, ["commonData"] = users[f]["data"]["Common"] ?? new JObject() }))
                    };
            }
            return null;
        }

        /// <summary>Signs a user in, making them if they are new.</summary>
        JObject SignIn(JObject users, string uid)
        {
            if (users[uid] == null)
            {
                users[uid] = new JObject
                {
                    ["created"] = Now(),
                    ["data"] = new JObject(), ["messages"] = new JArray(), ["friends"] = new JArray()
                };
            }
            return new JObject { ["uid"] = uid, ["settings"] = _state["settings"] };
        }

        /// <summary>The clock in unix ms; a time of unspecified kind counts as UTC.</summary>
        long Now()
        {
            DateTime now = Clock();
            return (long)((now.Kind == DateTimeKind.Local ? now.ToUniversalTime() : now) - DateTime.UnixEpoch).TotalMilliseconds;
        }

        void Save() => File.WriteAllText(_file, _state.ToString());
    }
}
