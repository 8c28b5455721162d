// Stand-in camera: not the device itself, but a plain stand-in that lets the tools run. Its state
// is one JSON file (see README.md); each operation reads the file, is answered from that state and
// writes back what it changed, with every request it received appended to "received".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace WpdMtpLib
{
    internal class StandInCamera
    {
        private const string THETA_X = "RALVIRIX THETA X";
        private const uint EMPTY_SLOT = 0xFFFFFFFF;
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            WriteIndented = true
        };

        private readonly string path;
        // Session state: vendor mode and the ObjectInfo awaiting its SendObject.
        private bool vendorMode;
        private StoredObject pendingObject;

        public StandInCamera(string path)
        {
            this.path = path;
        }

        public static DeviceState Load(string path)
        {
            return JsonSerializer.Deserialize<DeviceState>(File.ReadAllText(path), options);
        }

        public MtpResponse Execute(ushort code, uint[] parameters, byte[] data, string fileName)
        {
            DeviceState state = Load(path);
            string name = Enum.IsDefined(typeof(MtpOperationCode), code) ? ((MtpOperationCode)code).ToString() : ((MtpIpCode)code).ToString();
            state.Received.Add(string.Join(" ", new[] { name }.Concat(parameters.Select(value => value.ToString()))));
            MtpResponse response = Answer(state, code, parameters, data, fileName);
            File.WriteAllText(path, JsonSerializer.Serialize(state, options));
            return response;
        }

        private MtpResponse Answer(DeviceState state, ushort code, uint[] parameters, byte[] data, string fileName)
        {
            uint first = parameters.Length > 0 ? parameters[0] : 0;
            bool vendorOperation = code == (ushort)MtpOperationCode.GscInstallPlugin || code == (ushort)MtpOperationCode.GscSetAdb
                || code == (ushort)MtpIpCode.PtpTHETACommandReboot || code == (ushort)MtpIpCode.PtpTHETACommandInitilaizeDevice;
            if (vendorOperation && !vendorMode)
                return Reply(MtpResponseCode.AccessDenied);

            switch (code)
            {
                case (ushort)MtpOperationCode.GetDeviceInfo:
                    return Reply(new PtpWriter()
                        .U16(100).U32(6).U16(100).String("microsoft.com: 1.0;").U16(0)
                        .U16Array(Enum.GetValues<MtpOperationCode>().Cast<ushort>().Concat(new[] { (ushort)MtpIpCode.PtpTHETACommandReboot, (ushort)MtpIpCode.PtpTHETACommandInitilaizeDevice }))
                        .U16Array(new ushort[0]).U16Array(new ushort[] { 0x5001, 0xD828, 0xD838 }).U16Array(new ushort[0]).U16Array(new ushort[0])
                        .String(state.Manufacturer).String(state.Model).String(state.DeviceVersion).String(state.SerialNumber));

                case (ushort)MtpOperationCode.GetDevicePropDesc:
                    // Code, data type (UINT8 or AUINT16), get only, factory default, current value, no form.
                    if (first == (ushort)PtpVendorExtDevicePropCode.BatteryLevel)
                        return Reply(new PtpWriter().U16(0x5001).U16(0x0002).U8(0).U8(100).U8(state.BatteryLevel).U8(0));
                    if (first == 0xD828)
                        return Reply(new PtpWriter().U16(0xD828).U16(0x4004).U8(0).U16Array(state.ApiVersions).U16Array(state.ApiVersions).U8(0));
                    return Reply(MtpResponseCode.DevicePropNotSupported);

                case (ushort)MtpOperationCode.GetDevicePropValue:
                    if (first == 0xD838)
                        return Reply(new PtpWriter().U32(state.AdbStatus));
                    return Reply(MtpResponseCode.DevicePropNotSupported);

                case (ushort)MtpOperationCode.GetStorageIDs:
                    return Reply(new PtpWriter().U32Array(state.Storages.Select(storage => storage.Id)));

                case (ushort)MtpOperationCode.GetStorageInfo:
                {
                    Storage storage = state.Storages.Find(item => item.Id == first);
                    if (storage == null)
                        return Reply(MtpResponseCode.InvalidStorageId);
                    // Type (fixed RAM), filesystem (generic hierarchical), access (read-write),
                    // capacity (the stand-in keeps none: its free space), free space at offset 14,
                    // free objects (unknown), description, volume label.
                    return Reply(new PtpWriter().U16(0x0003).U16(0x0002).U16(0).U64(storage.FreeSpace).U64(storage.FreeSpace)
                        .U32(EMPTY_SLOT).String("").String(""));
                }

                case (ushort)MtpOperationCode.SendObjectInfo:
                {
                    PtpReader reader = new PtpReader(data);
                    uint storageId = reader.U32();
                    reader.Skip(4);
                    uint size = reader.U32();
                    reader.Skip(40);
                    Storage target = state.Storages.Find(item => item.Id == storageId);
                    if (target == null)
                        return Reply(MtpResponseCode.InvalidStorageId);
                    if (size > target.FreeSpace)
                        return Reply(MtpResponseCode.StoreFull);
                    pendingObject = new StoredObject { StorageId = storageId, Name = reader.String(), Size = size };
                    return new MtpResponse(MtpResponseCode.Ok, new[] { storageId, EMPTY_SLOT, (uint)state.Objects.Count + 1 }, null);
                }

                case (ushort)MtpOperationCode.SendObject:
                {
                    if (pendingObject == null)
                        return Reply(MtpResponseCode.NoValidObjectInfo);
                    string folder = Path.ChangeExtension(path, ".objects");
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(pendingObject.Name)), data);
                    pendingObject.Size = (uint)data.Length;
                    state.Objects.Add(pendingObject);
                    state.Storages.Find(item => item.Id == pendingObject.StorageId).FreeSpace -= (ulong)data.Length;
                    pendingObject = null;
                    return Reply(MtpResponseCode.Ok);
                }

                case (ushort)MtpOperationCode.VendorReset:
                    // Parameters: 13, the model number, the mode (1: vendor, 0: MTP).
                    vendorMode = parameters.Length > 2 && parameters[2] == 1;
                    return Reply(MtpResponseCode.Ok);

                case (ushort)MtpOperationCode.GscGetPluginHandles:
                    return Reply(new PtpWriter().U32Array(state.Plugins.Select(plugin => plugin.Handle)));

                case (ushort)MtpOperationCode.GscGetPluginInfo:
                {
                    Plugin plugin = state.Plugins.Find(item => item.Handle == first);
                    if (plugin == null)
                        return Reply(MtpResponseCode.InvalidObjectHandle);
                    return Reply(new PtpWriter().String(plugin.PluginName).String(plugin.PackageName).String(plugin.Version)
                        .U8(plugin.Type).U8(plugin.Running).U8(plugin.Foreground).U8(plugin.Boot).U8(plugin.Force).String(plugin.Commands));
                }

                case (ushort)MtpOperationCode.GscInstallPlugin:
                {
                    // The stand-in cannot read a package: it takes the package name from the file's name.
                    string package = Path.GetFileNameWithoutExtension(fileName);
                    uint handle = state.Plugins.Count == 0 ? 1 : state.Plugins.Max(item => item.Handle) + 1;
                    state.Plugins.Add(new Plugin { Handle = handle, PluginName = package, PackageName = package, Version = "", Commands = "" });
                    return Reply(MtpResponseCode.Ok);
                }

                case (ushort)MtpOperationCode.GscUninstallPlugin:
                    if (state.Plugins.RemoveAll(item => item.Handle == first) == 0)
                        return Reply(MtpResponseCode.InvalidObjectHandle);
                    state.PluginOrder.Remove(first);
                    return Reply(MtpResponseCode.Ok);

                case (ushort)MtpOperationCode.GscSetPluginInfo:
                {
                    Plugin plugin = state.Plugins.Find(item => item.Handle == first);
                    if (plugin == null)
                        return Reply(MtpResponseCode.InvalidObjectHandle);
                    PtpReader reader = new PtpReader(data);
                    plugin.Boot = reader.U8();
                    plugin.Force = reader.U8();
                    plugin.Commands = reader.String();
                    return Reply(MtpResponseCode.Ok);
                }

                case (ushort)MtpOperationCode.GscGetPluginOrders:
                    // The X answers with a data block, the others with three parameters.
                    if (state.FriendlyName == THETA_X)
                        return Reply(new PtpWriter().U32Array(state.PluginOrder));
                    return new MtpResponse(MtpResponseCode.Ok, state.PluginOrder.Concat(Enumerable.Repeat(EMPTY_SLOT, 3)).Take(3).ToArray(), null);

                case (ushort)MtpOperationCode.GscSetPluginOrders:
                {
                    uint[] order = state.FriendlyName == THETA_X ? Utils.GetUIntArray(data) : parameters.Where(handle => handle != EMPTY_SLOT).ToArray();
                    if (order.Any(handle => state.Plugins.Find(item => item.Handle == handle) == null))
                        return Reply(MtpResponseCode.InvalidObjectHandle);
                    state.PluginOrder = order.ToList();
                    return Reply(MtpResponseCode.Ok);
                }

                case (ushort)MtpOperationCode.GscSetAdb:
                    state.AdbStatus = first;
                    return Reply(MtpResponseCode.Ok);

                case (ushort)MtpIpCode.PtpTHETACommandReboot:
                case (ushort)MtpIpCode.PtpTHETACommandInitilaizeDevice:
                    // Recorded in "received": the model number and the reboot mode.
                    return Reply(MtpResponseCode.Ok);

                default:
                    return Reply(MtpResponseCode.OperationNotSupported);
            }
        }

        private static MtpResponse Reply(ushort code)
        {
            return new MtpResponse(code, null, null);
        }

        private static MtpResponse Reply(PtpWriter data)
        {
            return new MtpResponse(MtpResponseCode.Ok, null, data.ToArray());
        }
    }

    internal class DeviceState
    {
        public string FriendlyName { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string DeviceVersion { get; set; }
        public string SerialNumber { get; set; }
        public byte BatteryLevel { get; set; }
        public ushort[] ApiVersions { get; set; } = new ushort[0];
        public List<Storage> Storages { get; set; } = new List<Storage>();
        public uint AdbStatus { get; set; }
        public List<Plugin> Plugins { get; set; } = new List<Plugin>();
        public List<uint> PluginOrder { get; set; } = new List<uint>();
        public List<StoredObject> Objects { get; set; } = new List<StoredObject>();
        public List<string> Received { get; set; } = new List<string>();
    }

    internal class Storage
    {
        public uint Id { get; set; }
        public ulong FreeSpace { get; set; }
    }

    internal class Plugin
    {
        public uint Handle { get; set; }
        public string PluginName { get; set; }
        public string PackageName { get; set; }
        public string Version { get; set; }
        public byte Type { get; set; }
        public byte Running { get; set; }
        public byte Foreground { get; set; }
        public byte Boot { get; set; }
        public byte Force { get; set; }
        public string Commands { get; set; }
    }

    internal class StoredObject
    {
        public uint StorageId { get; set; }
        public string Name { get; set; }
        public uint Size { get; set; }
    }
}
