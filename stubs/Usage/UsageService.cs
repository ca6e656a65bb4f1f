// Stand-in for the usage web service that UsageTracking talks to: own code, written from its
// calls. It listens on 127.0.0.1 only (port from the first argument, default 5080), keeps its
// records in memory, gives the ids, and answers 404 for what it does not hold:
//   GET/POST macaddress, GET macaddress/{mac}, GET/POST/PUT tools, GET tools/{name},
//   GET/POST toolsusage, GET/PUT Build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace EvnoMex
{
    static class UsageService
    {
        static readonly List<Macaddress> macaddresses = new List<Macaddress>();
        static readonly List<Tools> tools = new List<Tools>();
        static readonly List<ToolUsage> usages = new List<ToolUsage>();
        static Build build;

        static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5080") + "/api/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Usage service stand-in listening on " + prefix);
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                try { Handle(c); }
                catch (Exception e) { Reply(c, 400, new { error = e.Message }); }
            }
        }

        static void Handle(HttpListenerContext c)
        {
            string[] path = c.Request.Url.AbsolutePath.Substring("/api/".Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            string resource = path[0].ToLowerInvariant();
            string key = path.Length > 1 ? path[1] : null;
            string method = c.Request.HttpMethod;
            string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
            object found = null;
            lock (usages)
            {
                if (resource == "macaddress" && method == "GET")
                    found = key == null ? (object)macaddresses : macaddresses.FirstOrDefault(m => string.Equals(m.MacAddress, key, StringComparison.OrdinalIgnoreCase));
                else if (resource == "macaddress" && method == "POST")
                {
                    Macaddress m = JsonConvert.DeserializeObject<Macaddress>(body);
                    m.id = macaddresses.Count + 1;
                    macaddresses.Add(m);
                    found = m;
                }
                else if (resource == "tools" && method == "GET")
                    found = key == null ? (object)tools : tools.FirstOrDefault(t => string.Equals(t.name, key, StringComparison.OrdinalIgnoreCase));
                else if (resource == "tools" && method == "POST")
                {
                    Tools t = JsonConvert.DeserializeObject<Tools>(body);
                    t.id = (byte)(tools.Count + 1);
                    tools.Add(t);
                    found = t;
                }
                else if (resource == "tools" && method == "PUT")
                {
                    Tools t = JsonConvert.DeserializeObject<Tools>(body);
                    Tools held = tools.FirstOrDefault(x => string.Equals(x.name, t.name, StringComparison.OrdinalIgnoreCase));
                    if (held != null) held.date = t.date;
                    found = held;
                }
                else if (resource == "toolsusage" && method == "GET")
                    found = usages;
                else if (resource == "toolsusage" && method == "POST")
                {
                    ToolUsage u = JsonConvert.DeserializeObject<ToolUsage>(body);
                    u.id = usages.Count + 1;
                    usages.Add(u);
                    found = u;
                }
                else if (resource == "build" && method == "GET")
                    found = build;
                else if (resource == "build" && method == "PUT")
                    found = build = new Build() { id = 1, Number = JsonConvert.DeserializeObject<Build>(body).Number };
            }
            if (found == null) Reply(c, 404, new { error = "Not found" });
            else Reply(c, method == "POST" ? 201 : 200, found);
        }

        static void Reply(HttpListenerContext c, int status, object o)
        {
            byte[] b = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o));
            c.Response.StatusCode = status;
            c.Response.ContentType = "application/json; charset=utf-8";
            c.Response.ContentLength64 = b.Length;
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.Close();
        }
    }
}
