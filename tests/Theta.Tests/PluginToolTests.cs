/*
 * Tests the plugin tool by running it against the Camera fixture, either once per command through
 * Run or as a long-lived command loop through Loop and Start. Each test checks three things: the
 * text the tool prints, the requests the fixture logs in Received, and the device state the
 * fixture exposes as JSON in State. A one-shot run prints the command name, then a status line,
 * then one value per line. The loop prints the name and then a single JSON reply per command.
 */
using System.Text.Json.Nodes;
using static Theta.Tests.Camera;

namespace Theta.Tests;

public class PluginToolTests
{
    /// <summary>
    /// Status line that every successful command prints straight after echoing its own name.
    /// </summary>
    const string Ok = "{\"status\": \"ok\"}";

    [Fact]
    public void DevinfoPrintsTheDeviceValues()
    {
        using var camera = new Camera();
        Assert.Equal($"devinfo\n{Ok}\nRalvirix\nRALVIRIX THETA V\n1.20.3\nSN0042\n", camera.Run(Plugin, "devinfo"));
    }

    [Fact]
    public void ApiversionsPrintsTheFourVersions()
    {
        using var camera = new Camera();
        Assert.Equal($"apiversions\n{Ok}\n2\n1\n1\n3\n", camera.Run(Plugin, "apiversions"));
    }

    [Fact]
    public void HandlesListsThePlugins()
    {
        using var camera = new Camera();
        Assert.Equal($"handles\n{Ok}\n1\n2\n3\n", camera.Run(Plugin, "handles"));
    }

    [Fact]
    public void InfoPrintsThePluginValues()
    {
        using var camera = new Camera();
        // The values are printed in a fixed order, one per line, and the plugin's command text
        // comes last.
        Assert.Equal($"info\n{Ok}\nLapse\ncom.example.lapse\n2.1\n1\n0\n0\n0\n0\nevery 5\n", camera.Run(Plugin, "info", "2"));
    }

    [Fact]
    public void InstallSwitchesToVendorModeThenSendsTheFileWithTheModelNumber()
    {
        using var camera = new Camera("RALVIRIX THETA Z1");
        var apk = Path.Combine(camera.Folder, "com.example.hello.apk");
        // The installer only needs a readable file of some size, so 300 zero bytes stand in for a
        // package.
        File.WriteAllBytes(apk, new byte[300]);

        Assert.Equal($"install\n{Ok}\n", camera.Run(Plugin, "install", apk));
        // Received[^2..] takes the last two logged requests, so this also proves that the switch
        // to vendor mode comes directly before the install request.
        Assert.Equal(new[] { "VendorReset 13 8560 1", "GscInstallPlugin 8560" }, camera.Received[^2..]);
        // The installed plugin gets the next handle, 4, after the three the fixture starts with.
        Assert.Equal($"handles\n{Ok}\n1\n2\n3\n4\n", camera.Run(Plugin, "handles"));
        Assert.Contains("com.example.hello", camera.Run(Plugin, "info", "4"));
    }

    [Fact]
    public void UninstallRemovesThePlugin()
    {
        using var camera = new Camera();
        Assert.Equal($"uninstall\n{Ok}\n", camera.Run(Plugin, "uninstall", "2"));
        // Handles 1 and 3 keep their numbers after handle 2 is removed.
        Assert.Equal($"handles\n{Ok}\n1\n3\n", camera.Run(Plugin, "handles"));
    }

    [Fact]
    public void SetinfoChangesBootForceAndCommands()
    {
        using var camera = new Camera();
        // The arguments after the handle are two numeric flags followed by the command text, and
        // info echoes them as its last three lines.
        Assert.Equal($"setinfo\n{Ok}\n", camera.Run(Plugin, "setinfo", "3", "1", "1", "shoot now"));
        Assert.EndsWith("\n1\n1\nshoot now\n", camera.Run(Plugin, "info", "3"));

        // With no commands an empty string is sent.
        camera.Run(Plugin, "setinfo", "2", "1", "0");
        Assert.EndsWith("\n1\n0\n\n", camera.Run(Plugin, "info", "2"));
    }

    [Fact]
    public void AdbSwitchesToVendorModeThenSetsTheStatus()
    {
        using var camera = new Camera();
        Assert.Equal($"adb\n{Ok}\n", camera.Run(Plugin, "adb", "1"));
        Assert.Equal(new[] { "VendorReset 13 8550 1", "GscSetAdb 1" }, camera.Received[^2..]);
        // The adb status is checked in the fixture's stored state, not only through the tool's
        // output.
        Assert.Equal(1, (int)camera.State["adbStatus"]);
    }

    [Fact]
    public void OrdersReadsTheResponseParametersUpToTheEmptySlot()
    {
        using var camera = new Camera();
        // The fixture's stored orders end in an empty slot, so only two handles are printed.
        Assert.Equal($"orders\n{Ok}\n1\n2\n", camera.Run(Plugin, "orders"));
    }

    [Fact]
    public void OrdersAndSetordersUseTheCountPrefixedBlockOnTheX()
    {
        using var camera = new Camera("RALVIRIX THETA X");
        Assert.Equal($"orders\n{Ok}\n1\n2\n", camera.Run(Plugin, "orders"));

        // On this model the request is logged with no parameters, so the orders travel in a data
        // block rather than in request slots.
        Assert.Equal($"setorders\n{Ok}\n", camera.Run(Plugin, "setorders", "3", "1", "3", "2"));
        Assert.Equal("GscSetPluginOrders", camera.Received[^1]);
        // All four handles given to setorders are read back in order, including the repeated 3,
        // unlike the three-slot path tested further down.
        Assert.Equal($"orders\n{Ok}\n3\n1\n3\n2\n", camera.Run(Plugin, "orders"));
    }

    [Fact]
    public void SetPluginOrdersDataSendsTheOrdersDataset()
    {
        using var camera = new Camera("RALVIRIX THETA X");
        // The library is called in-process here, not through Run, so the variable points it at the
        // fixture's folder first.
        Environment.SetEnvironmentVariable("WPD_DEVICES_DIR", camera.Folder);
        new ThetaPluginForWin.ThetaPluginForWin(null).SetPluginOrdersData(new WpdMtpLib.PluginOrdersDataset(new uint[] { 2, 3, 1 }));
        Assert.Equal("GscSetPluginOrders", camera.Received[^1]);
        // The dataset built from 2, 3, 1 reads back as the two handles 3 and 1.
        Assert.Equal($"orders\n{Ok}\n3\n1\n", camera.Run(Plugin, "orders"));
    }

    /// <summary>
    /// Duplicates are dropped, keeping the first occurrence, and unused slots are filled with
    /// 4294967295. For example, 3 3 1 becomes 3 1 4294967295, and orders then stops reading at that
    /// filler value.
    /// </summary>
    [Theory]
    [InlineData(new[] { "3" }, "GscSetPluginOrders 3 4294967295 4294967295", "3\n")]
    [InlineData(new[] { "3", "3", "1" }, "GscSetPluginOrders 3 1 4294967295", "3\n1\n")]
    [InlineData(new[] { "3", "1", "3" }, "GscSetPluginOrders 3 1 4294967295", "3\n1\n")]
    [InlineData(new[] { "2", "1", "3", "1" }, "GscSetPluginOrders 2 1 3", "2\n1\n3\n")]
    public void SetordersSendsThreeSlotsWithoutDuplicates(string[] handles, string sent, string orders)
    {
        using var camera = new Camera();
        // Prepend puts the command name in front of the handle arguments to form the full argument
        // list.
        Assert.Equal($"setorders\n{Ok}\n", camera.Run(Plugin, handles.Prepend("setorders").ToArray()));
        Assert.Equal(sent, camera.Received[^1]);
        Assert.Equal($"orders\n{Ok}\n{orders}", camera.Run(Plugin, "orders"));
    }

    [Fact]
    public void CommandLoopKeepsTheSessionAndRepliesInJson()
    {
        using var camera = new Camera();
        // Loop arguments are tab-separated, with the command name first and its parameters after
        // it.
        var lines = camera.Loop("devinfo", "info\t2", "setinfo\t2\t1\t1\tgo on", "info\t2", "nonsense", "info\tabc", "handles").Split('\n');

        // A known command takes two lines, its name and its JSON reply, so the replies sit at odd
        // indexes up to 7.
        Assert.Equal(new[] { "devinfo", "info", "setinfo", "info" }, new[] { lines[0], lines[2], lines[4], lines[6] });
        var info = JsonNode.Parse(lines[3]);
        Assert.Equal(Ok, (string)info["status"]);
        Assert.Equal("Lapse", (string)info["pluginName"]);
        Assert.Equal(1, (int)info["type"]);
        Assert.Equal(Ok, (string)JsonNode.Parse(lines[5])["status"]);
        Assert.Equal("go on", (string)JsonNode.Parse(lines[7])["commands"]);
        // An unknown command prints only a JSON reply and no echoed name, so from index 8 on there
        // is one line per command.
        Assert.Equal("unknwon_command", (string)JsonNode.Parse(lines[8])["status"]);
        // A handle that is not a number gets the same reply, and the loop goes on.
        Assert.Equal("unknwon_command", (string)JsonNode.Parse(lines[9])["status"]);
        // The loop keeps working after the two bad commands.
        Assert.Equal("handles", lines[10]);
        // One connect for the whole loop.
        Assert.Single(camera.Received, request => request == "GetDevicePropDesc 20481");
    }

    [Fact]
    public void CommandLoopEndsWhenTheCameraIsUnplugged()
    {
        using var camera = new Camera();
        using var process = camera.Start(Plugin);
        process.StandardInput.WriteLine("handles");
        Assert.Equal("handles", process.StandardOutput.ReadLine());
        // In loop mode the handles arrive as a JSON array rather than as one value per line.
        Assert.Contains("\"plugins\":[1,2,3]", process.StandardOutput.ReadLine());

        // Deleting the fixture's state file acts as unplugging the camera. The loop must then exit
        // by itself, with code 0, within 20 seconds.
        File.Delete(camera.FilePath);
        Assert.True(process.WaitForExit(20_000), "the loop did not end on unplugging");
        Assert.Equal(0, process.ExitCode);
    }

    [Fact]
    public void ErrorsAreReportedAsStatuses()
    {
        // With no device, or with a device that is not a THETA model, the error status is printed
        // before any command runs.
        using (var none = new Camera(null))
            Assert.Equal("handles\nerror\n{\"status\": \"device_not_found\"}\n", none.Run(Plugin, "handles"));
        using (var phone = new Camera("Pixel Phone"))
            Assert.Equal("devinfo\nerror\n{\"status\": \"device_is_not_theta\"}\n", phone.Run(Plugin, "devinfo"));

        using var camera = new Camera();
        // A handle the camera does not have fails in execution, which differs from a malformed
        // argument.
        Assert.Equal("info\nerror\n{\"status\": \"command_exec_fail\"}\n", camera.Run(Plugin, "info", "9"));
        // In the loop, an error comes back as a JSON reply whose status is "error" and whose
        // message holds the inner status text.
        var reply = JsonNode.Parse(camera.Loop("uninstall\t9").Split('\n')[1]);
        Assert.Equal("error", (string)reply["status"]);
        Assert.Equal("{\"status\": \"command_exec_fail\"}", (string)reply["message"]);
        // An extra argument, and a handle larger than 4294967295, are both refused as unknown
        // commands, with a leading "unknown" status line.
        Assert.Equal("{\"status\": \"unknown\"}\nerror\n{\"status\": \"unknwon_command\"}\n", camera.Run(Plugin, "handles", "extra"));
        Assert.Equal("{\"status\": \"unknown\"}\nerror\n{\"status\": \"unknwon_command\"}\n", camera.Run(Plugin, "info", "99999999999"));
    }
}
