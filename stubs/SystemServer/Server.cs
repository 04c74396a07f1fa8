// Stand-in for the suite's System Manager API server and its licence server, which are not part
// of these files. It keeps users and metadata in memory and answers every call _CALBEZA_System
// makes; every licence call (/v1/license/...) is refused, so no key is ever valid.
// Usage: mono SystemServer.exe [prefix ...]   (default http://localhost:8070/ http://localhost:8080/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace SystemServer
{
    public static class Server
    {
        private static readonly Dictionary<string, List<JObject>> _Tables = new Dictionary<string, List<JObject>>
        {
            { "user", new List<JObject>() },
            { "metadata", new List<JObject>() }
        };
        private static int _NextId = 1;

        public static void Main(string[] args)
        {
            Run(args.Length > 0 ? args : new[] { "http://localhost:8070/", "http://localhost:8080/" });
        }

        public static void Run(string[] prefixes)
        {
            HttpListener listener = new HttpListener();
            foreach (string prefix in prefixes)
                listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Listening on " + string.Join(" ", prefixes));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                JObject answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim();
                    answer = Answer(path.Split('/'), body.Length > 0 ? JObject.Parse(body) : new JObject());
                }
                catch (Exception ex)
                {
                    answer = Status(1, ex.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        // parts: "", "v1", table, call[, id]
        private static JObject Answer(string[] parts, JObject body)
        {
            List<JObject> table;
            if (parts.Length < 4 || parts[1] != "v1" || parts[2] == "license" || !_Tables.TryGetValue(parts[2], out table))
                return Status(1, parts.Length > 2 && parts[2] == "license" ? "License refused." : "Unknown call.");
            string name = parts[2];
            switch (parts[3])
            {
                case "version":
                    return Status(0, "1.0");
                case "get":
                    if (parts.Length > 4)
                        return One(name, table.FirstOrDefault(r => (int)r["id"] == int.Parse(parts[4])));
                    if (name == "metadata")
                        return List(name, table, body);
                    return One(name, table.FirstOrDefault(r => Matches(r, body, "facilityCode", "username", "userId")));
                case "getlist":
                    return List("users", table, body);
                case "insert":
                    body["id"] = _NextId++;
                    table.Add(body);
                    return Status(0, "OK", body["id"].ToString());
                case "update":
                    int index = table.FindIndex(r => (int)r["id"] == (int)body["id"]);
                    if (index < 0)
                        return Status(1, "Record not found.");
                    table[index] = body;
                    return Status(0, "OK");
                case "delete":
                    return table.RemoveAll(r => (int)r["id"] == (int)body["id"]) > 0 ? Status(0, "OK") : Status(1, "Record not found.");
                case "authenticate":
                    bool valid = Text(body, "password").Length + Text(body, "pin").Length > 0
                        && table.Any(r => Matches(r, body, "facilityCode", "username", "userId") && Matches(r, body, "password", "pin"));
                    return valid ? Status(0, "OK") : Status(1, "Authentication failed.");
            }
            return Status(1, "Unknown call.");
        }

        private static JObject One(string name, JObject record)
        {
            if (record == null)
                return Status(1, "Record not found.");
            JObject answer = Status(0, "OK");
            answer[name] = record;
            return answer;
        }

        // Supports the where clauses the client sends: empty, or "Id=N".
        private static JObject List(string name, List<JObject> table, JObject body)
        {
            string where = Text(body, "where");
            Match id = Regex.Match(where, @"^\s*id\s*=\s*(\d+)\s*$", RegexOptions.IgnoreCase);
            if (where.Trim().Length > 0 && !id.Success)
                return Status(1, "Unsupported where: " + where);
            JArray records = new JArray(table.Where(r => !id.Success || (int)r["id"] == int.Parse(id.Groups[1].Value)));
            JObject answer = Status(0, "OK");
            answer["count"] = records.Count;
            answer[name] = records;
            return answer;
        }

        // True when every field given (not empty) in the request equals the record's, and one was given.
        private static bool Matches(JObject record, JObject request, params string[] fields)
        {
            string[] given = fields.Where(f => Text(request, f).Length > 0).ToArray();
            return given.Length > 0 && given.All(f => Text(request, f) == Text(record, f));
        }

        private static string Text(JObject o, string field)
        {
            return (string)o.GetValue(field, StringComparison.OrdinalIgnoreCase) ?? "";
        }

        private static JObject Status(int status, string statusStr, string infoStr = "")
        {
            return new JObject { ["status"] = status, ["statusStr"] = statusStr, ["infoStr"] = infoStr };
        }
    }
}
