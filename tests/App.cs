using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// The player, installed in a folder of its own with HOME beside it, and the stand-in server, which
// all four server URLs point at, on a free port; the server answers only once started.
class App : IDisposable
{
    /// <summary>
    /// The test's output folder, which holds the files copied into the install and Server.exe.
    /// </summary>
    static readonly string build = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// A new GUID per instance gives every App its own folder, so no two tests share settings or
    /// server files.
    /// </summary>
    public readonly string root = Path.Combine(Path.GetTempPath(), "schoolapp-" + Guid.NewGuid());
    public string Install => Path.Combine(root, "SchoolApp-1.0.0.0");
    /// <summary>
    /// This is where the stub's Application.dataPath points: the entry assembly SchoolApp.exe gives
    /// productName SchoolApp, so its folder is Install/SchoolApp_Data.
    /// </summary>
    public string Settings => Path.Combine(Install, "SchoolApp_Data", "Settings");
    public string Server => Path.Combine(root, "server");
    public string Desktop => Path.Combine(root, "home", "Desktop");
    readonly StringBuilder output = new();
    readonly int port;
    Process player, server;

    public App()
    {
        foreach (string file in new[] { "SchoolApp.exe", "Assembly-CSharp.dll", "Stubs.dll", "Newtonsoft.Json.dll", "SchoolApp_Data/Datenschutzerklärung.txt" })
        {
            // The privacy text lives in a subfolder, which has to exist before File.Copy can write
            // there.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Install, file)));
            File.Copy(Path.Combine(build, file), Path.Combine(Install, file));
        }
        Directory.CreateDirectory(Desktop);
        Directory.CreateDirectory(Server);
        // Port 0 lets the OS pick a free port; the listener is stopped again so the server process
        // can bind that port later.
        TcpListener listener = new(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
    }

    public string Output
    {
        // The lock is needed because the output handlers append from other threads while tests
        // read.
        get { lock (output) return output.ToString(); }
    }

    public void WriteSettings(string userdata)
    {
        Directory.CreateDirectory(Settings);
        File.WriteAllText(Path.Combine(Settings, "userdata.json"), userdata);
    }

    // The server knows this machine's user and names the given version as the latest.
    public void StartServer(string version)
    {
        // The user entry is keyed by the token that WebManager.GenerateToken produces on this
        // machine, so the player's own request finds Max with permission 1.
        File.WriteAllText(Path.Combine(Server, "users.json"), "{ \"" + WebManager.GenerateToken() + "\": { \"username\": \"Max\", \"permission\": 1 } }");
        File.WriteAllText(Path.Combine(Server, "version.txt"), version);
        server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(build, "Server.exe")}\" {port} \"{Server}\"") { UseShellExecute = false, RedirectStandardOutput = true });
        // This blocks until the server's first output line, so the player never starts before the
        // server is listening.
        Assert.Contains("Serving", server.StandardOutput.ReadLine());
    }

    public void StopServer() => server.Kill();

    public void Start()
    {
        ProcessStartInfo info = new("mono", $"\"{Install}/SchoolApp.exe\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = root };
        info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
        // This asks Mono to map Windows-style paths, meaning backslashes and letter case, onto
        // this file system.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        string url = $"http://127.0.0.1:{port}/";
        info.EnvironmentVariables["SCHOOLAPP_API_URL"] = url + "api/";
        info.EnvironmentVariables["SCHOOLAPP_WEBHOOK_URL"] = url + "webhook";
        info.EnvironmentVariables["SCHOOLAPP_VERSION_URL"] = url + "version.txt";
        info.EnvironmentVariables["SCHOOLAPP_UPDATE_URL"] = url + "SchoolApp/archive/refs/heads/Data.zip";
        player = Process.Start(info);
        // Handlers are attached before the asynchronous reads begin, so no early line is lost.
        player.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        player.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        player.BeginOutputReadLine();
        player.BeginErrorReadLine();
    }

    public void Send(string line) => player.StandardInput.WriteLine(line);

    // Sends "show" until what it prints fits; returns that.
    public string ShowUntil(Func<string, bool> fits)
    {
        // 60 tries of 250 ms give the player about 15 seconds to reach the expected state.
        for (int i = 0; i < 60; i++)
        {
            // Only output printed after this "show" is checked, so text from earlier screens
            // cannot satisfy the condition.
            int mark = Output.Length;
            Send("show");
            Thread.Sleep(250);
            string shown = Output.Substring(mark);
            if (fits(shown)) return shown;
        }
        throw new Exception("Never shown:\n" + Output);
    }

    public string ShowUntil(string text) => ShowUntil(shown => shown.Contains(text));

    public static void WaitFor(Func<bool> done)
    {
        // Polls for up to about 15 seconds, then asserts the condition once more so a timeout
        // fails the test.
        for (int i = 0; i < 60 && !done(); i++) Thread.Sleep(250);
        Assert.True(done());
    }

    public void WaitForQuit() => Assert.True(player.WaitForExit(15000), Output);

    public void Dispose()
    {
        foreach (Process process in new[] { player, server })
        {
            // A process is null when that test never started it.
            if (process != null && !process.HasExited) process.Kill();
        }
        Directory.Delete(root, true);
    }
}
