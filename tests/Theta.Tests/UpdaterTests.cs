/*
 * Tests the updater tool, run once per command against the Camera fixture with different model
 * names. The tests show how the model decides the firmware file's name on the camera, whether free
 * space is checked, the battery limit, and whether the tool waits for a restart. Helpers write a
 * firmware file into the fixture's folder, and they edit the stored free space by rewriting the
 * fixture's state file. Outputs are compared as text, and the logged requests are compared by
 * their position from the end of Received.
 */
using static Theta.Tests.Camera;

namespace Theta.Tests;

public class UpdaterTests
{
    const string Ok = "{\"status\": \"ok\"}";
    const string ExecFail = "{\"status\": \"command_exec_fail\"}";

    /// <summary>
    /// Writes a file of the given size whose bytes count 0, 1, 2 and so on, wrapping at 256 through
    /// the byte cast, so the copy on the camera can be compared byte for byte.
    /// </summary>
    static string Firmware(Camera camera, string name, int size)
    {
        var path = Path.Combine(camera.Folder, name);
        File.WriteAllBytes(path, Enumerable.Range(0, size).Select(index => (byte)index).ToArray());
        return path;
    }

    /// <summary>
    /// Sets the free space of the first two storages.
    /// </summary>
    static void FreeSpace(Camera camera, long first, long second)
    {
        var state = camera.State;
        state["storages"][0]["freeSpace"] = first;
        state["storages"][1]["freeSpace"] = second;
        // State is a parsed copy, so the edit only takes effect once it is written back to the
        // fixture's file.
        File.WriteAllText(camera.FilePath, state.ToJsonString());
    }

    [Fact]
    public void DevinfoPrintsTheVersionText()
    {
        using var camera = new Camera();
        Assert.Equal($"devinfo\n{Ok}\nRalvirix\nRALVIRIX THETA V\n1.20.3\nSN0042\n", camera.Run(Updater, "devinfo"));
    }

    [Fact]
    public void UpdateOnAnEarlierModelSendsTheBuiltInFileNameAndReturnsToMtpMode()
    {
        using var camera = new Camera("RALVIRIX THETA S");
        Assert.Equal($"update\n{Ok}\n", camera.Run(Updater, "update", Firmware(camera, "new.frm", 1000)));

        // The mode switch wraps the whole transfer: it is turned on first and turned off again as
        // the last request.
        Assert.Equal(new[] { "VendorReset 13 8520 1", "GetStorageIDs", "GetStorageInfo 65537", "SendObjectInfo 65537 4294967295", "SendObject", "VendorReset 13 8520 0" },
            camera.Received[^6..]);
        var stored = camera.State["objects"][0];
        // The file is stored under "gy1_v001.frm" whatever the local file is called.
        Assert.Equal(("gy1_v001.frm", 1000), ((string)stored["name"], (int)stored["size"]));
        Assert.Equal(File.ReadAllBytes(Path.Combine(camera.Folder, "new.frm")), File.ReadAllBytes(Path.Combine(camera.Folder, "camera.objects", "gy1_v001.frm")));
        // Sending the 1000-byte file is expected to leave 999000 bytes free on the first storage.
        Assert.Equal(999000, (long)camera.State["storages"][0]["freeSpace"]);
    }

    // The only test that waits out the updater's 20-second pause before it looks for the camera.
    [Fact]
    public void UpdateOnTheXSendsTheGivenFileNameAndWaitsForTheRestart()
    {
        using var camera = new Camera("RALVIRIX THETA X");
        // Instead of Ok, the X prints transfer_ok, then REBOOT_OK, then the device values read
        // again after the restart.
        Assert.Equal("update\n{\"status\": \"transfer_ok\"}\nREBOOT_OK\nRalvirix\nRALVIRIX THETA X\n1.20.3\nSN0042\n",
            camera.Run(Updater, "update", Firmware(camera, "fw-x.bin", 2000)));

        Assert.Contains("GetStorageInfo 131073", camera.Received);
        // Two more requests follow the mode switch, and they belong to the device lookup after the
        // restart.
        Assert.Equal("VendorReset 13 8580 0", camera.Received[^3]);
        Assert.Equal("fw-x.bin", (string)camera.State["objects"][0]["name"]);
    }

    [Fact]
    public void RebootSendsTheModelNumberAndTheMode()
    {
        using var camera = new Camera();
        Assert.Equal($"reboot\n{Ok}\n", camera.Run(Updater, "reboot"));
        camera.Run(Updater, "reboot", "9");
        camera.Run(Updater, "reboot", "2");
        // A missing mode and the mode "9" both send 0, while "2" is passed through as given.
        Assert.Equal(new[] { "PtpTHETACommandReboot 8550 0", "PtpTHETACommandReboot 8550 0", "PtpTHETACommandReboot 8550 2" },
            camera.Received.Where(request => request.StartsWith("PtpTHETACommandReboot")));
        // Every reboot is preceded by the switch to vendor mode.
        Assert.Equal("VendorReset 13 8550 1", camera.Received[^2]);
    }

    [Fact]
    public void InitializedeviceSwitchesToVendorModeFirst()
    {
        using var camera = new Camera();
        Assert.Equal($"initializedevice\n{Ok}\n", camera.Run(Updater, "initializedevice"));
        // The switch must come directly before the request, as the last two logged entries show.
        Assert.Equal(new[] { "VendorReset 13 8550 1", "PtpTHETACommandInitilaizeDevice" }, camera.Received[^2..]);
    }

    [Fact]
    public void SetadbstatusThenGetadbstatusShowsTheStatus()
    {
        using var camera = new Camera();
        // These adb commands print an empty first line instead of echoing the command name.
        Assert.Equal($"\n{Ok}\n", camera.Run(Updater, "setadbstatus", "2"));
        Assert.Equal(new[] { "VendorReset 13 8550 1", "GscSetAdb 2" }, camera.Received[^2..]);
        Assert.Equal($"\n{Ok}\n2\n", camera.Run(Updater, "getadbstatus"));
    }

    [Fact]
    public void ArgumentAndDeviceErrors()
    {
        const string unknown = "{\"status\": \"unknown\"}\nerror\n{\"status\": \"unknwon_command\"}\n";
        using var camera = new Camera(null);
        // Passing no command and passing an unknown command give the same reply.
        Assert.Equal(unknown, camera.Run(Updater));
        Assert.Equal(unknown, camera.Run(Updater, "flash"));
        // These argument errors are reported even though no camera exists, so the arguments are
        // checked before the tool looks for a device.
        Assert.Equal("update\nerror\n{\"status\": \"firm_file_not_specified\"}\n", camera.Run(Updater, "update"));
        Assert.Equal("update\nerror\n{\"status\": \"firm_file_not_found\"}\n", camera.Run(Updater, "update", "missing.frm"));
        Assert.Equal("setadbstatus\nerror\n{\"status\": \"status_parameter_not_specified\"}\n", camera.Run(Updater, "setadbstatus"));
        Assert.Equal("setadbstatus\nerror\n{\"status\": \"status_parameter_not_accept\"}\n", camera.Run(Updater, "setadbstatus", "on"));
        Assert.Equal("devinfo\nerror\n{\"status\": \"device_not_found\"}\n", camera.Run(Updater, "devinfo"));
        using var phone = new Camera("Pixel Phone");
        // The device check applies to getadbstatus too, and it keeps that command's empty first
        // line.
        Assert.Equal("\nerror\n{\"status\": \"device_is_not_theta\"}\n", phone.Run(Updater, "getadbstatus"));
    }

    /// <summary>
    /// The level must be above the model's limit: 68 passes and 67 fails on the S, while 34 passes
    /// and 33 fails on the V.
    /// </summary>
    [Theory]
    [InlineData("RALVIRIX THETA S", 68, null)]
    [InlineData("RALVIRIX THETA S", 67, "67")]
    [InlineData("RALVIRIX THETA V", 34, null)]
    [InlineData("RALVIRIX THETA V", 33, "33")]
    public void BatteryMustBeOverTheModelsLimit(string model, int level, string low)
    {
        using var camera = new Camera(model, state => state["batteryLevel"] = level);
        var reply = camera.Run(Updater, "devinfo");
        if (low == null)
            Assert.StartsWith($"devinfo\n{Ok}\n", reply);
        else
            Assert.Equal($"devinfo\n{{\"status\": \"battery_low\"}}\n{low}\n", reply);
    }

    [Fact]
    public void FreeSpaceMustExceedThreeTimesTheFileExceptOnTheModelsThatSkipTheCheck()
    {
        using var s = new Camera("RALVIRIX THETA S");
        FreeSpace(s, 3000, 1000000);
        // 3000 free is exactly three times the 1000-byte file, not more, so the update is refused.
        Assert.Equal("update\nerror\nStorageIsNotEnough\n", s.Run(Updater, "update", Firmware(s, "a.frm", 1000)));
        // The refusal still switches vendor mode off as the last request.
        Assert.Equal("VendorReset 13 8520 0", s.Received[^1]);

        // The X checks its storage 0x00020001.
        using var x = new Camera("RALVIRIX THETA X");
        // Plenty of space on the first storage does not help, because the X checks the second.
        FreeSpace(x, 1000000, 3000);
        Assert.Equal("update\nerror\nStorageIsNotEnough\n", x.Run(Updater, "update", Firmware(x, "a.frm", 1000)));

        // The V skips the check, so the camera itself refuses a file larger than its free space.
        using var v = new Camera("RALVIRIX THETA V");
        FreeSpace(v, 999, 999);
        Assert.Equal($"update\nerror\n{ExecFail}\n", v.Run(Updater, "update", Firmware(v, "a.frm", 1000)));
        // The failure comes after the object info is sent, and the tool reports it as
        // command_exec_fail.
        Assert.Equal("SendObjectInfo 65537 4294967295", v.Received[^2]);
    }
}
