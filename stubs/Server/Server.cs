// Stand-in for the app's three servers, on 127.0.0.1: its web API (WebManager, HttpRequest), a
// Discord webhook (DiscordWebhook) and its update host (UpdateManager). All that it answers comes from
// the folder that it is given or from what was sent:
//   users.json   the users by token, as { "<token>": { "username": "Max", "permission": 1 } }; what
//                ModifyUserRequest sends is stored into the user
//   news.json    the news, as { "title": "...", "message": "..." }
//   errors.txt   the error reports posted to the API; webhook.txt the webhook's messages
//   version.txt  the latest version; release/ the latest release, zipped at each request
// Usage: mono Server.exe <port> <folder>
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

static class Server
{
    static string folder;

    static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("Usage: mono Server.exe <port> <folder>");
            return;
        }
        folder = args[1];
        HttpListener listener = new();
        listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
        listener.Start();
        Console.WriteLine($"Serving {Path.GetFullPath(folder)} on http://127.0.0.1:{args[0]}/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Answer(context.Request, context.Response);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    static void Answer(HttpListenerRequest request, HttpListenerResponse response)
    {
        string path = request.Url.AbsolutePath, body = new StreamReader(request.InputStream).ReadToEnd();
        Console.WriteLine(request.HttpMethod + " " + request.RawUrl);
        if (path.StartsWith("/api/"))
        {
            // Every API call names its user by the token header.
            string usersFile = Path.Combine(folder, "users.json");
            JObject users = JObject.Parse(File.ReadAllText(usersFile));
            if (!(users[request.Headers["token"] ?? ""] is JObject user))
            {
                Console.WriteLine("Refused the unknown token " + request.Headers["token"]);
                response.StatusCode = 403;
                return;
            }
            switch (path.Substring("/api/".Length))
            {
                case "user":
                    Send(response, Encoding.UTF8.GetBytes(user.ToString()));
                    return;
                case "user/modify":
                    foreach (string name in request.QueryString) user[name] = request.QueryString[name];
                    File.WriteAllText(usersFile, users.ToString());
                    return;
                case "error":
                    File.AppendAllText(Path.Combine(folder, "errors.txt"), body + "\n");
                    return;
                default:
                    SendFile(response, path.Substring("/api/".Length) + ".json");
                    return;
            }
        }
        if (request.HttpMethod == "POST")
        {
            File.AppendAllText(Path.Combine(folder, "webhook.txt"), body + "\n");
            response.StatusCode = 204;
        }
        else if (path.EndsWith(".zip")) SendRelease(response, path);
        else SendFile(response, path.TrimStart('/'));
    }

    // The zip holds one top folder named after the repository and the branch of the path, as
    // /SchoolApp/archive/refs/heads/Data.zip gives SchoolApp-Data.
    static void SendRelease(HttpListenerResponse response, string path)
    {
        string release = Path.Combine(folder, "release");
        if (!Directory.Exists(release))
        {
            response.StatusCode = 404;
            return;
        }
        string top = path.Split('/')[1] + "-" + Path.GetFileNameWithoutExtension(path);
        MemoryStream zip = new();
        using (ZipArchive archive = new(zip, ZipArchiveMode.Create, true))
        {
            foreach (string file in Directory.GetFiles(release, "*", SearchOption.AllDirectories))
                archive.CreateEntryFromFile(file, top + "/" + file.Substring(release.Length + 1));
        }
        Send(response, zip.ToArray());
    }

    static void SendFile(HttpListenerResponse response, string name)
    {
        string file = Path.Combine(folder, name);
        if (File.Exists(file)) Send(response, File.ReadAllBytes(file));
        else response.StatusCode = 404;
    }

    static void Send(HttpListenerResponse response, byte[] data)
    {
        response.ContentLength64 = data.Length;
        response.OutputStream.Write(data, 0, data.Length);
    }
}
