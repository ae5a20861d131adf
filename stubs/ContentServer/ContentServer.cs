// Stands in for the maker's content server that the editor tools talk to: cutscenes and levels by id
// (/editor/cutscenes, /editor/levels) and generic content items by type and item id (/api/contents),
// served over HTTP on 127.0.0.1 and kept in a JSON file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ContentServer
{
    public class ContentServer
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _file;
        readonly object _lock = new object();
        readonly JObject _state;

        public string Url { get; }

        /// <param name="folder">where the server keeps its file</param>
        public ContentServer(string folder)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            Directory.CreateDirectory(folder);
            _file = Path.Combine(folder, "content.json");
            _state = File.Exists(_file)
                ? JObject.Parse(File.ReadAllText(_file))
                : new JObject { ["cutscenes"] = new JArray(), ["levels"] = new JArray(), ["contents"] = new JArray(), ["nextId"] = 1 };
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop() => _listener.Close();

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string body = new StreamReader(request.InputStream).ReadToEnd();
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            int status;
            JToken answer;
            lock (_lock)
            {
                try { (status, answer) = Answer(request.HttpMethod, path, request.QueryString, body); }
                catch (Newtonsoft.Json.JsonException e) { (status, answer) = (400, Message("bad body: " + e.Message)); }
                if (status < 400 && request.HttpMethod != "GET") File.WriteAllText(_file, _state.ToString());
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JObject Message(string message) => new JObject { ["message"] = message };

        (int, JToken) Answer(string method, string[] path, System.Collections.Specialized.NameValueCollection query, string body)
        {
            if (path.Length >= 2 && path[0] == "editor" && (path[1] == "cutscenes" || path[1] == "levels"))
                return Records((JArray)_state[path[1]], method, path.Length > 2 ? path[2] : null, query, body);
            if (path.Length == 2 && path[0] == "api" && path[1] == "contents")
                return Contents(method, query, body);
            return (404, Message("not found: " + method + " /" + string.Join("/", path)));
        }

        /// <summary>Records with ids: list (filtered by any field the query names), fetch, create, update, delete.</summary>
        (int, JToken) Records(JArray records, string method, string id, System.Collections.Specialized.NameValueCollection query, string body)
        {
            var record = id == null ? null : records.FirstOrDefault(r => (string)r["id"] == id);
            if (id != null && record == null) return (404, Message("no record " + id));
            switch (method)
            {
                case "GET" when id == null:
                    var found = records.Where(r => query.AllKeys.All(k => (string)r[k] == query[k]));
                    return (200, new JObject { ["message"] = "ok", ["data"] = new JArray(found) });
                case "GET":
                    return (200, new JObject { ["message"] = "ok", ["data"] = record });
                case "POST" when id == null:
                    var created = JObject.Parse(body);
                    created["id"] = (int)_state["nextId"];
                    _state["nextId"] = (int)_state["nextId"] + 1;
                    records.Add(created);
                    return (201, new JObject { ["message"] = "created", ["data"] = created });
                case "PUT" when id != null:
                    var updated = JObject.Parse(body);
                    updated["id"] = record["id"];
                    record.Replace(updated);
                    return (200, new JObject { ["message"] = "updated", ["data"] = updated });
                case "DELETE" when id != null:
                    record.Remove();
                    return (200, new JObject { ["message"] = "deleted " + id, ["data"] = record });
            }
            return (405, Message("not allowed: " + method));
        }

        /// <summary>Generic items, each known by its "type" and "itemId".</summary>
        (int, JToken) Contents(string method, System.Collections.Specialized.NameValueCollection query, string body)
        {
            var contents = (JArray)_state["contents"];
            bool Matches(JToken c, string type, string itemId) =>
                (string.IsNullOrEmpty(type) || (string)c["type"] == type) && (string.IsNullOrEmpty(itemId) || (string)c["itemId"] == itemId);
            switch (method)
            {
                case "GET":
                    return (200, new JArray(contents.Where(c => Matches(c, query["type"], query["itemId"]))));
                case "POST":
                case "PUT":
                    var item = JObject.Parse(body);
                    if (item["type"] == null || item["itemId"] == null) return (400, Message("an item needs a type and an itemId"));
                    var old = contents.FirstOrDefault(c => Matches(c, (string)item["type"], (string)item["itemId"]));
                    if (method == "PUT" && old == null) return (404, Message("no item " + item["type"] + "/" + item["itemId"]));
                    if (method == "POST" && old != null) return (409, Message("item exists: " + item["type"] + "/" + item["itemId"]));
                    if (old != null) old.Replace(item); else contents.Add(item);
                    return (200, item);
                case "DELETE":
                    var gone = contents.Where(c => Matches(c, query["type"], query["itemId"])).ToList();
                    if (gone.Count == 0) return (404, Message("no item " + query["type"] + "/" + query["itemId"]));
                    gone.ForEach(g => g.Remove());
                    return (200, Message("deleted " + gone.Count));
            }
            return (405, Message("not allowed: " + method));
        }
    }
}
