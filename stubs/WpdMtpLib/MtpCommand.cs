// Stand-in for WpdMtpLib's MtpCommand (the Windows Portable Devices MTP library). In place of the
// devices Windows lists, each *.json file in the folder named by WPD_DEVICES_DIR is one attached
// device, its path the device id; StandInCamera answers the operations from that file.
using System;
using System.IO;

namespace WpdMtpLib
{
    public class MtpCommand
    {
        /// <summary>
        /// Raised with DeviceEvent.Removed when the open device's file is deleted.
        /// </summary>
        public event Action<DeviceEvent, object> DeviceEvent;

        private StandInCamera camera;
        private FileSystemWatcher watcher;

        public string[] GetDeviceIds()
        {
            string folder = Environment.GetEnvironmentVariable("WPD_DEVICES_DIR");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return new string[0];
            string[] ids = Directory.GetFiles(Path.GetFullPath(folder), "*.json");
            Array.Sort(ids, StringComparer.Ordinal);
            return ids;
        }

        public string GetDeviceFriendlyName(string deviceId)
        {
            return StandInCamera.Load(deviceId).FriendlyName;
        }

        public void Open(string deviceId)
        {
            camera = new StandInCamera(deviceId);
            watcher = new FileSystemWatcher(Path.GetDirectoryName(deviceId), Path.GetFileName(deviceId));
            watcher.Deleted += (sender, e) => DeviceEvent?.Invoke(WpdMtpLib.DeviceEvent.Removed, deviceId);
            watcher.EnableRaisingEvents = true;
        }

        public void Close()
        {
            watcher?.Dispose();
            watcher = null;
            camera = null;
        }

        public bool IsOpened()
        {
            return camera != null;
        }

        public MtpResponse Execute(MtpOperationCode code, uint[] parameters = null, byte[] data = null)
        {
            return Execute((ushort)code, DataPhase.SendData, parameters, data);
        }

        public MtpResponse Execute(ushort code, DataPhase dataPhase, uint[] parameters, byte[] data)
        {
            return Send(code, parameters, data, null);
        }

        /// <summary>
        /// Sends the file's bytes as the data phase.
        /// </summary>
        public MtpResponse ExecuteWrietePartial(MtpOperationCode code, uint[] parameters, string path)
        {
            return Send((ushort)code, parameters, File.ReadAllBytes(path), Path.GetFileName(path));
        }

        private MtpResponse Send(ushort code, uint[] parameters, byte[] data, string fileName)
        {
            if (camera == null)
                return new MtpResponse(MtpResponseCode.SessionNotOpen, null, null);
            return camera.Execute(code, parameters ?? new uint[0], data, fileName);
        }
    }
}
