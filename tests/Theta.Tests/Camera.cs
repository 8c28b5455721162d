using System.Diagnostics;
using System.Text.Json.Nodes;

namespace Theta.Tests;

/// <summary>
/// A temporary WPD_DEVICES_DIR holding one stand-in camera's file, and the tools run on it as a
/// user runs them: dotnet on the tool's dll.
/// </summary>
internal sealed class Camera : IDisposable
{
    /// <summary>
    /// These names are the dll file names that Start looks for beside the test assembly.
    /// </summary>
    public const string Plugin = "ThetaPluginForWin", Updater = "ThetaUpdaterForWpd";

    public readonly string Folder = Directory.CreateTempSubdirectory("theta-").FullName;
    public string FilePath => Path.Combine(Folder, "camera.json");

    /// <summary>A camera named friendlyName with plug-ins 1 to 3 and the order [1, 2].</summary>
    public Camera(string friendlyName = "RALVIRIX THETA V", Action<JsonObject> change = null)
    {
        // With a null name no file is written, so the tool finds no device in the folder.
        if (friendlyName == null)
            return;
        var state = JsonNode.Parse($$"""
            { "friendlyName": "{{friendlyName}}", "manufacturer": "Ralvirix", "model": "{{friendlyName}}",
              "deviceVersion": "1.20.3", "serialNumber": "SN0042", "batteryLevel": 90, "apiVersions": [2, 1, 1, 3],
              "storages": [ { "id": 65537, "freeSpace": 1000000 }, { "id": 131073, "freeSpace": 1000000 } ],
              "adbStatus": 0, "pluginOrder": [1, 2],
              "plugins": [
                { "handle": 1, "pluginName": "Night", "packageName": "com.example.night", "version": "1.0", "boot": 1, "commands": "" },
                { "handle": 2, "pluginName": "Lapse", "packageName": "com.example.lapse", "version": "2.1", "type": 1, "commands": "every 5" },
                { "handle": 3, "pluginName": "Live", "packageName": "com.example.live", "version": "0.9", "running": 1, "foreground": 1, "commands": "" } ] }
            """).AsObject();
        // The change runs before the file is written, so a test can reshape the camera before any
        // tool reads it.
        change?.Invoke(state);
        File.WriteAllText(FilePath, state.ToJsonString());
    }

    public JsonObject State => JsonNode.Parse(File.ReadAllText(FilePath)).AsObject();

    /// <summary>Every request the camera received, as "Operation param …".</summary>
    public string[] Received => State["received"].AsArray().Select(item => (string)item).ToArray();

    public string Run(string tool, params string[] args) => Finish(Start(tool, args), null);

    /// <summary>The plug-in tool's command loop, fed the given lines.</summary>
    public string Loop(params string[] lines) => Finish(Start(Plugin), string.Join("\n", lines) + "\n");

    public Process Start(string tool, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, tool + ".dll"));
        foreach (var arg in args)
            info.ArgumentList.Add(arg);
        info.Environment["WPD_DEVICES_DIR"] = Folder;
        return Process.Start(info);
    }

    /// <summary>
    /// Both output streams are read asynchronously before waiting, so a tool that fills one pipe
    /// cannot stall. The test fails if the tool runs past 120 seconds, writes anything to standard
    /// error or exits with a non-zero code.
    /// </summary>
    private static string Finish(Process process, string input)
    {
        if (input != null)
            process.StandardInput.Write(input);
        // Closing standard input gives end of input to a tool that reads until it ends.
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        Assert.True(process.WaitForExit(120_000), "the tool did not end");
        Assert.Equal("", error.Result);
        Assert.Equal(0, process.ExitCode);
        return output.Result;
    }

    /// <summary>
    /// The folder is deleted recursively, so anything the tools wrote into it goes too.
    /// </summary>
    public void Dispose() => Directory.Delete(Folder, true);
}
