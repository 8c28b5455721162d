// Stand-in for WpdMtpLib (the Windows Portable Devices MTP library): the datasets the two tools
// read and send, with only the members they use. VersionToString gives the values one a line.

namespace WpdMtpLib
{
    public class DeviceInfo
    {
        public string Manufacturer { get; }
        public string Model { get; }
        public string DeviceVersion { get; }
        public string SerialNumber { get; }

        public DeviceInfo(byte[] data)
        {
            PtpReader reader = new PtpReader(data);
            // StandardVersion, VendorExtensionID, VendorExtensionVersion, VendorExtensionDesc,
            // FunctionalMode, then the supported operations, events, properties and formats.
            reader.U16();
            reader.U32();
            reader.U16();
            reader.String();
            reader.U16();
            for (int index = 0; index < 5; index++)
                reader.U16Array();
            Manufacturer = reader.String();
            Model = reader.String();
            DeviceVersion = reader.String();
            SerialNumber = reader.String();
        }

        public string VersionToString()
        {
            return string.Join("\n", Manufacturer, Model, DeviceVersion, SerialNumber);
        }
    }

    /// <summary>
    /// A UINT8 property's description: code, data type, get/set, factory default, current value.
    /// </summary>
    public class DevicePropDesc
    {
        public byte CurrentValue { get; }

        public DevicePropDesc(byte[] data)
        {
            PtpReader reader = new PtpReader(data);
            reader.Skip(6);
            CurrentValue = reader.U8();
        }
    }

    /// <summary>
    /// The description of property 0xD828 (AUINT16): web, MTP, BLE and plug-in API versions.
    /// </summary>
    public class ApiVersions
    {
        public ushort[] versions;

        public ApiVersions(byte[] data)
        {
            PtpReader reader = new PtpReader(data);
            reader.Skip(5);
            reader.U16Array();
            versions = reader.U16Array();
        }

        public string VersionToString()
        {
            return string.Join("\n", versions);
        }
    }

    public class PluginHandles
    {
        public uint[] handles;

        public PluginHandles(byte[] data)
        {
            handles = Utils.GetUIntArray(data);
        }

        public string VersionToString()
        {
            return string.Join("\n", handles);
        }
    }

    public class PluginInfo
    {
        public string pluginName;
        public string packageName;
        public string version;
        public byte type;
        public byte running;
        public byte foreground;
        public byte boot;
        public byte force;
        public string commands;

        public PluginInfo(byte[] data)
        {
            PtpReader reader = new PtpReader(data);
            pluginName = reader.String();
            packageName = reader.String();
            version = reader.String();
            type = reader.U8();
            running = reader.U8();
            foreground = reader.U8();
            boot = reader.U8();
            force = reader.U8();
            commands = reader.String();
        }

        public string VersionToString()
        {
            return string.Join("\n", pluginName, packageName, version, type, running, foreground, boot, force, commands);
        }
    }

    public class PluginOrders
    {
        private readonly uint[] handles;

        public PluginOrders(uint[] handles)
        {
            this.handles = handles;
        }

        public string VersionToString()
        {
            return string.Join("\n", handles);
        }
    }

    /// <summary>
    /// The data of a set-plug-in-info request: boot and force (UINT8), then the commands string.
    /// </summary>
    public class PluginInfoDataset
    {
        private readonly ushort boot;
        private readonly ushort force;
        private readonly string commands;

        public PluginInfoDataset(ushort boot, ushort force, string commands)
        {
            this.boot = boot;
            this.force = force;
            this.commands = commands;
        }

        public byte[] Payload()
        {
            return new PtpWriter().U8((byte)boot).U8((byte)force).String(commands).ToArray();
        }
    }

    /// <summary>
    /// The data of a set-plug-in-orders request: the given 32-bit values as they are (the caller
    /// puts the count first).
    /// </summary>
    public class PluginOrdersDataset
    {
        private readonly uint[] handles;

        public PluginOrdersDataset(uint[] handles)
        {
            this.handles = handles;
        }

        public byte[] Payload()
        {
            PtpWriter writer = new PtpWriter();
            foreach (uint handle in handles)
                writer.U32(handle);
            return writer.ToArray();
        }
    }

    /// <summary>
    /// The ObjectInfo dataset of a SendObjectInfo request for a file at the storage root.
    /// </summary>
    public class ObjectInfo
    {
        private readonly uint storageId;
        private readonly uint size;
        private readonly string filename;

        public ObjectInfo(uint storageId, uint size, string filename)
        {
            this.storageId = storageId;
            this.size = size;
            this.filename = filename;
        }

        public byte[] toByteArray()
        {
            return new PtpWriter()
                .U32(storageId).U16(0x3000).U16(0).U32(size)    // storage, format (undefined), protection, size
                .U16(0).U32(0).U32(0).U32(0)                    // thumb format, size, width, height
                .U32(0).U32(0).U32(0)                           // image width, height, bit depth
                .U32(0).U16(0).U32(0).U32(0)                    // parent, association type and desc, sequence
                .String(filename).String("").String("").String("")    // filename, created, modified, keywords
                .ToArray();
        }
    }
}
