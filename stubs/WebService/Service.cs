/*
 * Stand-in for the game's web service, a game server that can't be had here: a plain HTTP server
 * on this machine only (127.0.0.1, at the port it is given) that answers the requests of the
 * Ralvirel classes. Members and the catalogue come from data.json; members, sessions, balances,
 * purchases and saved avatars are kept in memory while it runs and, when it is given a state file
 * (example/run gives ~/.local/share/AvatarCreator/WebService.json), in that file: read at start if it
 * is there, else begun from data.json, and written after each change. It gives no Social Points.
 * Every .png asked for is answered with a small blank image.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class Service : IDisposable
{
    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAAEklEQVR4nGP4//8/AzJmIF0AAHImL9GngmS7AAAAAElFTkSuQmCC");

    public readonly JsonArray members;
    readonly JsonArray models;
    readonly JsonObject catalogues;
    readonly Dictionary<string, JsonObject> sessions = new Dictionary<string, JsonObject>();
    readonly HttpListener listener = new HttpListener();
    readonly string stateFile;

    public string url { get; }

    public Service(int port, string stateFile = null)
    {
        JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        this.stateFile = stateFile;
        if (stateFile != null) Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile)));
        JsonNode state = stateFile != null && File.Exists(stateFile) ? JsonNode.Parse(File.ReadAllText(stateFile)) : data;
        members = state["members"].AsArray();
        foreach (var session in state["sessions"]?.AsObject() ?? new JsonObject())
            sessions[session.Key] = (JsonObject)members.First(m => (int)m["id"] == (int)session.Value);
        models = data["models"].AsArray();
        catalogues = data["catalogues"].AsObject();
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Serve);
    }

    public static void Main(string[] args)
    {
        using var service = new Service(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : null);
        Console.WriteLine("The web service's stand-in listens on " + service.url);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Dispose() => listener.Close();

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string[] parts = context.Request.RawUrl.Split('?', 2);
            byte[] body = BlankPng;
            if (!parts[0].EndsWith(".png"))
            {
                JsonObject answer;
                try { answer = Answer(parts[0].Trim('/'), HttpUtility.ParseQueryString(parts.Length > 1 ? parts[1] : "")); }
                catch (Exception e) { answer = Error(e.Message); }
                body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            }
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }

    JsonObject Answer(string action, NameValueCollection query)
    {
        JsonObject member;
        switch (action)
        {
            case "login":
                member = Member(query["email"]);
                return member != null && (string)member["password"] == query["password"] ? Session(member) : Error("Wrong e-mail or password");
            case "checkreferrer":
                member = Member(query["referrer"]);
                return new JsonObject { ["RefID"] = member == null ? "Not Found" : member["id"].DeepClone() };
            case "register":
                if (Member(query["referrer"]) == null) return Error("Referrer Not Found");
                if (Member(query["email"]) != null) return Error("This e-mail is registered already");
                member = new JsonObject
                {
                    ["id"] = members.Count + 1, ["email"] = query["email"], ["password"] = query["password"],
                    ["firstname"] = query["firstname"], ["lastname"] = query["lastname"], ["referrer"] = query["referrer"], ["balance"] = 0,
                };
                members.Add(member);
                return Session(member);
        }

        if (!sessions.TryGetValue(query["sid"] ?? "", out member)) return Error("Your session has ended, please log in again");
        JsonNode model = models.FirstOrDefault(m => (string)m["id"] == (query["model"] ?? query["id"]));
        switch (action)
        {
            case "balance":
                return new JsonObject { ["balance"] = member["balance"].ToString() };
            case "setgender":
                member["gender"] = query["gender"];
                Keep();
                return new JsonObject
                {
                    ["models"] = new JsonArray(models.Where(m => (string)m["gender"] == query["gender"]).Select(m => (JsonNode)new JsonObject
                    {
                        ["id"] = m["id"].DeepClone(), ["url"] = url + m["url"], ["icon"] = m["icon"].DeepClone(),
                    }).ToArray()),
                };
            case "setmodel":
                if (model == null) return Error("No such model");
                return new JsonObject
                {
                    ["result"] = true,
                    ["model"] = new JsonObject
                    {
                        ["id"] = model["id"].DeepClone(), ["gender"] = model["gender"].DeepClone(), ["url"] = url + model["url"],
                        ["data"] = Catalogue(model, "data", member), ["dataHQ"] = Catalogue(model, "dataHQ", member),
                    },
                };
            case "purchase":
                JsonNode price = model == null ? null : catalogues[(string)model["data"]][query["type"]]?[query["id"]]?["prices"]?[query["color"]];
                if (price == null) return Error("This item is not for sale");
                int cost = int.Parse((string)price), balance = (int)member["balance"];
                if (balance < cost) return Error("Not enough Social Points");
                member["balance"] = balance - cost;
                Purchases(member).Add(new JsonObject
                {
                    ["model"] = model["id"].DeepClone(), ["type"] = query["type"], ["id"] = query["id"], ["color"] = query["color"], ["price"] = price.DeepClone(),
                });
                Keep();
                return new JsonObject();
            case "save":
                member["avatar"] = query["avatar"];
                Console.WriteLine("Saved the avatar of member " + member["id"] + ": " + query["avatar"]);
                Keep();
                return new JsonObject();
        }
        return Error("No such request");
    }

    // Members and sessions (each a member's id) into the state file, where there is one.
    void Keep()
    {
        if (stateFile == null) return;
        var state = new JsonObject { ["members"] = members.DeepClone(), ["sessions"] = new JsonObject() };
        foreach (var session in sessions) state["sessions"][session.Key] = session.Value["id"].DeepClone();
        File.WriteAllText(stateFile, state.ToJsonString());
    }

    JsonObject Member(string email) => (JsonObject)members.FirstOrDefault(m => (string)m["email"] == email);

    static JsonObject Error(string message) => new JsonObject { ["error"] = message };

    static JsonArray Purchases(JsonObject member) => (member["purchases"] ??= new JsonArray()).AsArray();

    JsonObject Session(JsonObject member)
    {
        string sid = Guid.NewGuid().ToString("N");
        sessions[sid] = member;
        Keep();
        return new JsonObject { ["sid"] = sid, ["mid"] = member["id"].DeepClone() };
    }

    // The model's parts, each with "purchased" where the member has bought any of its colours.
    JsonNode Catalogue(JsonNode model, string key, JsonObject member)
    {
        JsonNode parts = catalogues[(string)model[key]].DeepClone();
        foreach (JsonNode bought in Purchases(member).Where(p => (string)p["model"] == (string)model["id"]))
        {
            JsonNode part = parts[(string)bought["type"]]?[(string)bought["id"]];
            if (part != null) (part["purchased"] ??= new JsonObject())[(string)bought["color"]] = bought["price"].DeepClone();
        }
        return parts;
    }
}
