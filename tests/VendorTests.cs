/*
 * Runs the player against VendorServer.exe on this machine and checks the update check, the trial
 * window's prices and a logged server answer over TLS. Serve starts the server on a free loopback
 * port with a copy of vendor.json set to a chosen version. It sets UNITY_VENDOR_SERVER to the
 * server's address before any player starts. xUnit makes a new instance per test and calls Dispose
 * after it, which stops the server and clears the variables set here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The update check and the trial window against the vendor server stand-in on this machine.
public class VendorTests : IDisposable
{
    Process server;

    // Starts the server saying this version, and points the player's vendor URLs at it.
    void Serve(string version, string options = "")
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Port 0 lets the system pick a free port; the listener is stopped at once so the server
        // can bind that port.
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string data = Path.Combine(Play.NewDir(), "vendor.json");
        // Only the quoted "2.1.0" is replaced, so Serve("2.1.0") serves the data unchanged.
        File.WriteAllText(data, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vendor.json")).Replace("\"2.1.0\"", "\"" + version + "\""));
        server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VendorServer.exe"), port + " \"" + data + "\" --seconds 60 " + options)
        { UseShellExecute = false, RedirectStandardOutput = true });
        // Blocks until the server prints its first line, so the player is not started before the
        // server.
        server.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("UNITY_VENDOR_SERVER", "http://127.0.0.1:" + port);
    }

    public void Dispose()
    {
        if (server != null && !server.HasExited) server.Kill();
        Environment.SetEnvironmentVariable("UNITY_VENDOR_SERVER", null);
        Environment.SetEnvironmentVariable("UNITY_APP_VERSION", null);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
    }

    // The server's next answer to the update check (the lines between are StartTestScript's CONNECTs).
    string UpdateCheckAnswered()
    {
        string line;
        // Skips lines until the update-check path appears; if the output ends first, ReadLine
        // gives null and Contains throws.
        while (!(line = server.StandardOutput.ReadLine()).Contains("/vendor/v1/get-win-actual-version/")) { }
        return line;
    }

    static void Tool(string file, string args, string dir)
    {
        Process p = Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // The tool's standard error goes into the failure message.
        Assert.True(p.ExitCode == 0, file + " " + args + ": " + p.StandardError.ReadToEnd());
    }

    static T WaitFor<T>(Func<T> found) where T : class
    {
        // Steps a frame about every 10 ms for up to 10 seconds and returns the first non-null
        // result, or null.
        for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end; System.Threading.Thread.Sleep(10))
        {
            PlayerLoop.Step();
            T t = found();
            if (t != null) return t;
        }
        return null;
    }

    [Fact]
    public void UpdateWindow_OpensForANewerVersion_NotForTheSame()
    {
        Serve("2.1.0");
        Environment.SetEnvironmentVariable("UNITY_APP_VERSION", "2.0.5");
        Play.Start();
        UpdateWindowScript window = WaitFor(() => UnityEngine.Object.FindObjectOfType<UpdateWindowScript>());
        Assert.NotNull(window);
        // Extra frames let the message be filled in before both versions are checked.
        Play.Steps(2);
        Assert.Contains("<b>2.0.5</b>", window.Message.text);
        Assert.Contains("<b>2.1.0</b>", window.Message.text);
        Play.Quit();

        // Consumes the first start's request, so the task below waits for the second one.
        UpdateCheckAnswered(); // the first start's request
        Environment.SetEnvironmentVariable("UNITY_APP_VERSION", "2.1.0");
        // The reader starts before the player so the second request is not missed; WaitFor keeps
        // frames running until the reader completes.
        var answered = System.Threading.Tasks.Task.Run(UpdateCheckAnswered);
        Play.Start();
        Assert.NotNull(WaitFor(() => answered.IsCompleted ? answered : null));
        Play.Steps(5);
        // With the same version, no update window appears.
        Assert.Null(UnityEngine.Object.FindObjectOfType<UpdateWindowScript>());
        Play.Quit();
    }

    [Fact]
    public void TrialWindow_FromTheSecondStart_ShowsTheServersPrices()
    {
        Serve("2.1.0");
        string persistent = Play.NewDir();
        Play.Start(persistent);
        Play.Steps(5);
        // On a new persistent folder, the first start shows no trial window.
        Assert.Null(UnityEngine.Object.FindObjectOfType<TestMode_Script>());
        Play.Quit();

        Play.Start(persistent);
        TestMode_Script trial = WaitFor(() =>
        {
            var t = UnityEngine.Object.FindObjectOfType<TestMode_Script>();
            // Waits until the prices are filled in, not just until the window exists.
            return t != null && t.LifePrice.text.Contains("€") ? t : null;
        });
        Assert.NotNull(trial);
        Assert.Equal("3 € / month", trial.SubsMonthPrice.text);
        Assert.Equal("36 € / year", trial.SubsYearPrice.text);
        Assert.Equal("90 €", trial.LifePrice.text);
        Play.Quit();
    }

    // StartTestScript's HttpClient asks https://updates.example through the server as its proxy, over TLS with
    // a certificate made here and trusted only in the Mono store of this test's XDG_CONFIG_HOME.
    [Fact]
    public void StartTest_LogsTheServersAnswer()
    {
        string dir = Play.NewDir();
        // A self-signed certificate for updates.example, valid for one day.
        Tool("openssl", "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=updates.example -addext subjectAltName=DNS:updates.example -keyout key.pem -out cert.pem", dir);
        // Packs it into a PFX with an empty password and 3DES/SHA1 encryption, which the server
        // gets through --cert.
        Tool("openssl", "pkcs12 -export -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -inkey key.pem -in cert.pem -out cert.pfx", dir);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        // cert-sync --user adds it to the user store, which XDG_CONFIG_HOME set above places in
        // this test's folder.
        Tool("cert-sync", "--user cert.pem", dir);
        Serve("2.3.0", "--cert \"" + Path.Combine(dir, "cert.pfx") + "\"");
        // Play.Run's process inherits this process's environment, so both XDG_CONFIG_HOME and the
        // server address reach it; output is read until the answer line appears.
        Play.Run(Play.NewDir(), "", out string output, "Ответ сервера", 60);
        Assert.Contains("Ответ сервера: {", output);
        Assert.Contains("\"2.3.0\"", output);
    }
}
