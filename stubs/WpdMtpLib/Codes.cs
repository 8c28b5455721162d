// Stand-in for WpdMtpLib (the Windows Portable Devices MTP library): the codes the two tools use.
// Standard MTP/PTP codes keep their standard numbers; the vendor operations are numbered by this
// stand-in in the vendor range 0x9000-0x9FFF.
namespace WpdMtpLib
{
    public enum MtpOperationCode : ushort
    {
        GetDeviceInfo = 0x1001,
        GetStorageIDs = 0x1004,
        GetStorageInfo = 0x1005,
        SendObjectInfo = 0x100C,
        SendObject = 0x100D,
        GetDevicePropDesc = 0x1014,
        GetDevicePropValue = 0x1015,
        VendorReset = 0x9A00,
        GscGetPluginHandles = 0x9A01,
        GscGetPluginInfo = 0x9A02,
        GscInstallPlugin = 0x9A03,
        GscUninstallPlugin = 0x9A04,
        GscSetPluginInfo = 0x9A05,
        GscGetPluginOrders = 0x9A06,
        GscSetPluginOrders = 0x9A07,
        GscSetAdb = 0x9A08
    }

    /// <summary>
    /// The updater's names for operations; each is cast to MtpOperationCode, so one request has
    /// one number under either name.
    /// </summary>
    public enum MtpIpCode : ushort
    {
        GetDeviceInfo = (ushort)MtpOperationCode.GetDeviceInfo,
        GetStorageIDs = (ushort)MtpOperationCode.GetStorageIDs,
        GetStorageInfo = (ushort)MtpOperationCode.GetStorageInfo,
        SendObjectInfo = (ushort)MtpOperationCode.SendObjectInfo,
        SendObject = (ushort)MtpOperationCode.SendObject,
        GetDevicePropDesc = (ushort)MtpOperationCode.GetDevicePropDesc,
        GetDevicePropValue = (ushort)MtpOperationCode.GetDevicePropValue,
        SetPentaxVendorMode = (ushort)MtpOperationCode.VendorReset,
        PtpTHETACommandSetAdbStatus = (ushort)MtpOperationCode.GscSetAdb,
        PtpTHETACommandReboot = 0x9A09,
        PtpTHETACommandInitilaizeDevice = 0x9A0A
    }

    /// <summary>
    /// Constants rather than an enum, so that both tools' comparisons with the ushort
    /// MtpResponse.ResponseCode compile.
    /// </summary>
    public static class MtpResponseCode
    {
        public const ushort Ok = 0x2001;
        public const ushort OK = Ok;
        public const ushort SessionNotOpen = 0x2003;
        public const ushort OperationNotSupported = 0x2005;
        public const ushort InvalidStorageId = 0x2008;
        public const ushort InvalidObjectHandle = 0x2009;
        public const ushort DevicePropNotSupported = 0x200A;
        public const ushort StoreFull = 0x200C;
        public const ushort AccessDenied = 0x200F;
        public const ushort NoValidObjectInfo = 0x2015;
    }

    public enum MtpEventCode : ushort
    {
        ObjectAdded = 0x4002,
        DevicePropChanged = 0x4006,
        DeviceInfoChanged = 0x4008,
        StoreFull = 0x400A,
        StorageInfoChanged = 0x400C,
        CaptureComplete = 0x400D
    }

    public enum PtpVendorExtDevicePropCode : ushort
    {
        BatteryLevel = 0x5001
    }

    public enum DataPhase
    {
        SendData
    }

    public enum DeviceEvent
    {
        Removed
    }
}
