/*
 * Runs plugin-management operations on a camera over MTP and prints the results. Each public
 * command sets mode and prints its name, then calls connect. connect picks the first device whose
 * friendly name is in supportedModels, records its modelNumber, opens it and probes it. The
 * command then runs one or two MTP operations, writes the reply through writeResult (text or JSON
 * depending on jsonFormat), and calls disconnect in a finally block. modelNumber is shared state:
 * connect sets it, disconnect clears it, and vendor mode, install and plugin-order encoding all
 * read it.
 */
using System;
using WpdMtpLib;
using System.Collections;

namespace ThetaPluginForWin
{
    /// <summary>
    /// connect returns Success, DeviceNotFound or DeviceNotTheta; getMessageFromCode turns a
    /// failing code into the printed message.
    /// </summary>
    public enum ResultCode
    {
        Success = 0,
        DeviceNotFound = 1,
        DeviceNotTheta = 2,
        NotSupportModel = 3,
        GeneralError = 4,
    };

    /// <summary>
    /// Chosen by getModelNumber from the friendly name and sent as a parameter to vendor reset and
    /// install. The None value is what disconnect resets to.
    /// </summary>
    enum ModelNumber : uint
    {
        ModelNumberNone = 0x0000,
        ModelNumberM10  = 0x2134,
        ModelNumberM15  = 0x213E,
        ModelNumberM20  = 0x2148,
        ModelNumberM21  = 0x2152,
        ModelNumberM22  = 0x215C,
        ModelNumberM29  = 0x2166,
        ModelNumberM30  = 0x2170,
        ModelNumberM40  = 0x2184,
        ModelNumberM41  = 0x218E,
    };

    /// <summary>
    /// Passed as the third parameter of the vendor reset operation in SetPentaxVendorMode.
    /// </summary>
    enum PentaxVendorMode : uint
    {
        PentaxVendorModeMTP    = 0x0000,
        PentaxVendorModeVendor = 0x0001
    };

    /// <summary>
    /// Each API method sets one of these first, because getModeString turns it into the line
    /// printed at the start of every reply.
    /// </summary>
    public enum ExecMode
    {
        GET,
        GETAPIVERSIONS,
        GETHANDLES,
        GETINFO,
        INSTALL,
        UNINSTALL,
        SETINFO,
        SETADB,
        GETORDERS,
        SETORDERS
    };

    public class ThetaPluginForWin
    {
        /// <summary>
        /// When true, disconnect closes nothing unless it is forced, and connect reuses the open
        /// device; jsonFormat selects JSON output in writeResult.
        /// </summary>
        public bool keepSession;
        public bool jsonFormat;

        /// <summary>
        /// One MTP connection reused by every call; connect opens it and disconnect closes it.
        /// </summary>
        MtpCommand
            command = new MtpCommand();
        ExecMode
            mode = ExecMode.GET;
        /// <summary>
        /// Set by connect only when it opens a device, so with keepSession the value from the first
        /// connection is reused by later commands.
        /// </summary>
        ModelNumber
            modelNumber = ModelNumber.ModelNumberNone;
        /// <summary>
        /// Matched against friendly names exactly, and getModelNumber maps by position in this
        /// array, so reordering or inserting entries changes the model sent to the device.
        /// </summary>
        static string[]
            supportedModels = {
                "RALVIRIX THETA", "RALVIRIX THETA m15", "RALVIRIX THETA S", "RALVIRIX THETA SC", "RALVIRIX THETA SC2",
                "RALVIRIX THETA V", "RALVIRIX THETA Z1", "RALVIRIX THETA X", "RALVIRIX360 THETA A1"
            };

        /// <summary>
        /// The removal handler forces disconnect so the connection is closed even when keepSession
        /// is set, then hands control to the caller's callback.
        /// </summary>
        public ThetaPluginForWin(Action onRemoveDevice) {
            command.DeviceEvent += (evt, obj) => {
                if (evt == DeviceEvent.Removed) {
                    disconnect(force: true);  // cleanup resource

                    onRemoveDevice();
                }
            };
        }

        // ----------------------------------------
        // API
        // ----------------------------------------

        /// <summary>
        /// Get Device Info
        /// </summary>
        public void GetDeviceInfo() {
            // Every API method follows the same order. Mode is set first because writeMessage
            // prints it, and that line is written even in JSON mode, so the JSON object is always
            // preceded by a plain mode line.
            mode = ExecMode.GET;

            writeMessage(getModeString(), null);

            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }

            // The finally block runs disconnect on every path after a successful connect,
            // including early returns on a bad response code and exceptions from Execute.
            try
            {
                var response = command.Execute(MtpOperationCode.GetDeviceInfo);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetDeviceInfo", response.ResponseCode) );
                    return;
                }

                // The device info is parsed from the data phase. Text mode prints VersionToString,
                // and JSON mode prints the four named fields.
                var devInfo = new DeviceInfo(response.Data);
                writeResult(
                    Resource.OK, devInfo.VersionToString(),
                    "manufacturer", devInfo.Manufacturer,
                    "model", devInfo.Model,
                    "deviceVersion", devInfo.DeviceVersion,
                    "serialNumber", devInfo.SerialNumber
                );
            }
            finally
            {
                disconnect();
            }
        }

        /// <summary>
        /// Get Api Versions
        /// </summary>
        public void GetApiVersions() {
            mode = ExecMode.GETAPIVERSIONS;

            writeMessage(getModeString(), null);

            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }

            try
            {
                // The property code is the only parameter. ApiVersions parses the returned data,
                // and its first four entries are read by index below.
                var response = command.Execute(MtpOperationCode.GetDevicePropDesc, new uint[] { 0xD828 });
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetApiVersions", response.ResponseCode) );
                    return;
                }

                var versions = new ApiVersions(response.Data);
                writeResult(
                    Resource.OK, versions.VersionToString(),
                    "webApiVersion", versions.versions[0],
                    "mtpApiVersion", versions.versions[1],
                    "bleApiVersion", versions.versions[2],
                    "pluginApiVersion", versions.versions[3]
                );
            }
            finally
            {
                disconnect();
            }
        }
        
        /// <summary>
        /// Get Plugin Handles
        /// </summary>
        public void GetPluginHandles() {
            mode = ExecMode.GETHANDLES;
            
            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                var response = command.Execute(MtpOperationCode.GscGetPluginHandles);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetPluginHandles", response.ResponseCode) );
                    return;
                }
                
                // The handles array is written as a JSON array by ToJSON(Array).
                var handles = new PluginHandles(response.Data);
                writeResult(
                    Resource.OK, handles.VersionToString(),
                    "plugins", handles.handles
                );
            }
            finally
            {
                disconnect();
            }
        }
        
        /// <summary>
        /// Get Plugin Info
        /// </summary>
        public void GetPluginInfo(uint handle) {
            mode = ExecMode.GETINFO;
            
            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                // The plugin handle is the only parameter; the reply's data phase is parsed by
                // PluginInfo.
                var parameter = new uint[] { handle };
                var response = command.Execute(MtpOperationCode.GscGetPluginInfo, parameter);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetPluginInfo", response.ResponseCode) );
                    return;
                }
                
                var info = new PluginInfo(response.Data);
                writeResult(
                    Resource.OK, info.VersionToString(),
                    "pluginName", info.pluginName,
                    "packageName", info.packageName,
                    "version", info.version,
                    "type", info.type,
                    "running", info.running,
                    "foreground", info.foreground,
                    "boot", info.boot,
                    "force", info.force,
                    "commands", info.commands
                );
            }
            finally
            {
                disconnect();
            }
        }
        
        /// <summary>
        /// Install Plugin
        /// </summary>
        public void InstallPlugin(string path) {
            mode = ExecMode.INSTALL;

            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            try
            {
                // The device must first be switched into vendor mode. If that fails, the error is
                // reported under the SetPentaxVendorMode name and the install is not attempted.
                var response = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeVendor);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", response.ResponseCode) );
                    return;
                }
                // The model number recorded by connect goes with the path to the partial-write
                // operation.
                var parameter = new uint[] { (uint)modelNumber };
                response = command.ExecuteWrietePartial(MtpOperationCode.GscInstallPlugin, parameter, path);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "InstallPlugin", response.ResponseCode) );
                    return;
                }
                writeStatus(Resource.OK);
            }
            finally
            {
                disconnect();
            }
        }
        
        /// <summary>
        /// Uninstall Plugin
        /// </summary>
        public void UninstallPlugin(uint handle) {
            mode = ExecMode.UNINSTALL;
            
            writeMessage(getModeString(), null);

            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                var parameter = new uint[] { handle };
                var response = command.Execute(MtpOperationCode.GscUninstallPlugin, parameter);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "UninstallPlugin", response.ResponseCode) );
                    return;
                }
                writeStatus(Resource.OK);
            }
            finally
            {
                disconnect();
            }
        }

        /// <summary>
        /// Set Plugin Info
        /// </summary>
        public void SetPluginInfo(uint handle, PluginInfoDataset pid) {
            mode = ExecMode.SETINFO;
            
            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                var parameter = new uint[] { handle };
                // The dataset's Payload is sent as the data phase, with the handle as the single
                // parameter.
                var response = command.Execute(MtpOperationCode.GscSetPluginInfo, parameter, pid.Payload());
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPluginInfo", response.ResponseCode) );
                    return;
                }
                writeStatus(Resource.OK);
            }
            finally
            {
                disconnect();
            }
        }
        
        /// <summary>
        /// Set adb flag.
        public void SetAdb(uint param) {
            mode = ExecMode.SETADB;
            
            writeMessage(getModeString(), null);

            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                // This uses the same vendor-mode step as InstallPlugin, and the flag is set only
                // if that step succeeds.
                var response = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeVendor);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", response.ResponseCode) );
                    return;
                }
                
                var parameter = new uint[] { param };
                response = command.Execute(MtpOperationCode.GscSetAdb, parameter);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetAdb", response.ResponseCode) );
                    return;
                }
                writeStatus(Resource.OK);
            }
            finally
            {
                disconnect();
            }
        }

        /// <summary>
        /// Get Plugin Order
        /// </summary>
        public void GetPluginOrders() {
            mode = ExecMode.GETORDERS;
            
            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                var response = command.Execute(MtpOperationCode.GscGetPluginOrders);
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetPluginOrders", response.ResponseCode) );
                    return;
                }
                
                uint[] handles;
                // For M40 the data phase holds a 32-bit count followed by that many 32-bit
                // handles, read by BitConverter in machine byte order. For example, bytes 02 00 00
                // 00 05 00 00 00 07 00 00 00 give len 2 and handles {5, 7}.
                if (modelNumber == ModelNumber.ModelNumberM40)
                {
                    int len = BitConverter.ToInt32(response.Data, 0);
                    handles = new uint[len];
                    for (int index = 1; index <= len; ++index) 
                    {
                        handles[index-1] = BitConverter.ToUInt32(response.Data, index*4);
                    }
                } else
                {
                    // Other models return up to three handles in the response parameters, and
                    // uint.MaxValue marks the end. For example, Parameter1 = 5 and Parameter2 =
                    // MaxValue give {5}.
                    if (response.Parameter2 == uint.MaxValue) 
                    {
                        handles = new uint[] { response.Parameter1 };
                    } else if (response.Parameter3 == uint.MaxValue) 
                    {
                        handles = new uint[] { response.Parameter1, response.Parameter2 };
                    } else
                    {
                        handles = new uint[] { response.Parameter1, response.Parameter2, response.Parameter3 };
                    }
                }
                // PluginOrders is used only for its text form; JSON mode prints the raw handles.
                var orders = new PluginOrders(handles);
                
                writeResult(
                    Resource.OK, orders.VersionToString(),
                    "pluginOrder", handles
                );
            }
            finally
            {
                disconnect();
            }
        }
        
        /// <summary>
        /// Set Plugin Orders
        /// </summary>
        public void SetPluginOrders(uint[] paramHandles)
        {
            mode = ExecMode.SETORDERS;
            
            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            // for M40
            if (modelNumber == ModelNumber.ModelNumberM40) 
            {
                // This mirrors the M40 read in GetPluginOrders by putting the count first. For
                // example, {5, 7} becomes {2, 5, 7} before it is wrapped into the payload.
                var handles = new uint[paramHandles.Length + 1];
                handles[0] = (uint)paramHandles.Length;
                for (int index = 0; index < paramHandles.Length; ++index) {
                    handles[index+1] = paramHandles[index];
                }
                var pid = new PluginOrdersDataset(handles);
                try {
                    // The operation is sent with an empty parameter list and an explicit send-data
                    // phase carrying the dataset payload.
                    var response = command.Execute((ushort)MtpOperationCode.GscSetPluginOrders, DataPhase.SendData, new uint[] {}, pid.Payload());
                    if (response.ResponseCode != MtpResponseCode.Ok)
                    {
                        writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPluginOrders", response.ResponseCode) );
                        return;
                    }
                    writeStatus(Resource.OK);
                }
                finally
                {
                    disconnect();
                }
            } else 
            {
                // Three parameter slots start at uint.MaxValue, the end marker that
                // GetPluginOrders reads. paramHandles must hold at least one handle, and any
                // beyond the third are dropped.
                var data = new uint[] { uint.MaxValue, uint.MaxValue, uint.MaxValue };
                data[0] = paramHandles[0];
                if (paramHandles.Length >= 2)
                {
                    data[1] = paramHandles[1];
                }
                if (paramHandles.Length >= 3)
                {
                    data[2] = paramHandles[2];
                }
                // A repeated handle is collapsed by shifting later slots left. For example, {5, 5,
                // 7} becomes {5, 7, MaxValue}, and {5, 5} becomes {5, MaxValue, MaxValue}.
                if (data[0] == data[1])
                {
                    data[1] = data[2];
                    data[2] = uint.MaxValue;
                }
                // A third slot that repeats an earlier one is cleared. For example, {5, 7, 5} and
                // {5, 7, 7} both become {5, 7, MaxValue}.
                if (data[0] == data[2] || data[1] == data[2])
                {
                    data[2] = uint.MaxValue;
                }
                try {
                    var response = command.Execute(MtpOperationCode.GscSetPluginOrders, data);
                    if (response.ResponseCode != MtpResponseCode.Ok)
                    {
                        writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPluginOrders", response.ResponseCode) );
                        return;
                    }
                    writeStatus(Resource.OK);
                }
                finally
                {
                    disconnect();
                }
            }
        }
        
        /// <summary>
        /// Set Plugin Orders Dataset
        /// </summary>
        public void SetPluginOrdersData(PluginOrdersDataset pid) {
            // This sends a caller-built dataset as-is, with no count prefix added, as the data
            // phase of the set-orders operation with empty parameters.
            mode = ExecMode.SETORDERS;
            
            writeMessage(getModeString(), null);
            
            var result = connect();
            if (result != ResultCode.Success) {
                writeStatus(getErrorFromCode(result), getMessageFromCode(result));
                return;
            }
            
            try
            {
                var parameter = new uint[] { };
                var response = command.Execute(MtpOperationCode.GscSetPluginOrders, parameter, pid.Payload());
                if (response.ResponseCode != MtpResponseCode.Ok)
                {
                    writeStatus(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPluginOrders", response.ResponseCode) );
                    return;
                }
                writeStatus(Resource.OK);
            }
            finally
            {
                disconnect();
            }
        }

        // ----------------------------------------
        // Internal methods
        // ----------------------------------------
        private ResultCode connect() {
            // While a kept session is still open this returns at once, with no device search and
            // no probe.
            if (command.IsOpened()) {
                return ResultCode.Success;
            }

            // Devices are checked in the order GetDeviceIds returns them, and the first supported
            // name found is used.
            var devIds = command.GetDeviceIds();
            if (devIds.Length == 0) {
                return ResultCode.DeviceNotFound;
            }

            // Find supported devices
            string devId = string.Empty;
            foreach (var id in devIds)
            {
                var modelName = command.GetDeviceFriendlyName (id);
                if (Array.IndexOf(supportedModels, modelName) >= 0) {
                    devId = id;
                    modelNumber = getModelNumber(modelName);
                    break;
                }
            }
            if (devId.Length == 0) {
                return ResultCode.DeviceNotTheta;
            }

            // The device must be opened before the probe below can run on it.
            command.Open(devId);

            // Reading the battery level property checks that the opened device actually answers;
            // failure is reported as device-not-found.
            var response = command.Execute(MtpOperationCode.GetDevicePropDesc, new uint[] { (uint)PtpVendorExtDevicePropCode.BatteryLevel });
            if (response.ResponseCode != MtpResponseCode.Ok)
            {
                command.Close();
                return ResultCode.DeviceNotFound;
            }

            return ResultCode.Success;
        }

        /// <summary>
        /// An unforced call with keepSession set returns before closing, so modelNumber is kept
        /// too. Any other call closes the device if it is open and resets modelNumber.
        /// </summary>
        private void disconnect(bool force = false){
            if (keepSession && !force) {
                return;
            }

            if (command.IsOpened()) {
                command.Close();
            }
            modelNumber = ModelNumber.ModelNumberNone;
        }

        /// <summary>
        /// Without an open device this returns a response built with code 0 and never calls
        /// Execute.
        /// </summary>
        private MtpResponse SetPentaxVendorMode(PentaxVendorMode mode) {
            if (!command.IsOpened()) {
                return new MtpResponse(0, null, null);
            }

            // The parameters are the fixed 13, the model number recorded by connect, and the
            // requested mode.
            var parameter = new uint[] { 13, (uint)modelNumber, ((uint)mode)};
            return command.Execute(MtpOperationCode.VendorReset, parameter);
        }

        /// <summary>
        /// Prints the raw event code and then a name. For ObjectAdded the event value must be a
        /// boxed uint, or the cast throws.
        /// </summary>
        private void MtpEventListener(ushort eventCode, object eventValue) {
            Console.WriteLine("Event : " + eventCode);
            switch ((MtpEventCode)eventCode) {
            case MtpEventCode.ObjectAdded:
                Console.WriteLine("ObjectAdded. ObjectID: {0}", (uint)eventValue);
                break;
            case MtpEventCode.DevicePropChanged:
                Console.WriteLine("DevicePropChanged.");
                break;
            case MtpEventCode.DeviceInfoChanged:
                Console.WriteLine("DeviceInfoChanged.");
                break;
            case MtpEventCode.StoreFull:
                Console.WriteLine("StoreFull.");
                break;
            case MtpEventCode.StorageInfoChanged:
                Console.WriteLine("StorageInfoChanged.");
                break;
            case MtpEventCode.CaptureComplete:
                Console.WriteLine("CaptureComplete.");
                break;
            default:
                Console.WriteLine("Unknown Event");
                break;
            }
        }
        
        /// <summary>
        /// Any value outside the listed modes gives an empty string.
        /// </summary>
        private string getModeString() {
            switch (mode) {
            case ExecMode.GET: return Resource.GET;
            case ExecMode.GETAPIVERSIONS: return Resource.GETAPIVERSIONS;
            case ExecMode.GETHANDLES: return Resource.GETHANDLES;
            case ExecMode.GETINFO: return Resource.GETINFO;
            case ExecMode.INSTALL: return Resource.INSTALL;
            case ExecMode.UNINSTALL: return Resource.UNINSTALL;
            case ExecMode.SETINFO: return Resource.SETINFO;
            case ExecMode.SETADB: return Resource.SETADB;
            case ExecMode.GETORDERS: return Resource.GETORDERS;
            case ExecMode.SETORDERS: return Resource.SETORDERS;
            }
            return "";
        }

        /// <summary>
        /// Called only with a name that connect has already found in supportedModels. Each branch
        /// compares against a fixed index, and a name matching none of indexes 1 to 8 becomes M10.
        /// </summary>
        private ModelNumber getModelNumber(string modelName) {
            if (modelName.Equals(supportedModels[1])) {
                return ModelNumber.ModelNumberM15;
            } else if (modelName.Equals(supportedModels[2])) {
                return ModelNumber.ModelNumberM20;
            } else if (modelName.Equals(supportedModels[3])) {
                return ModelNumber.ModelNumberM21;
            } else if (modelName.Equals(supportedModels[4])) {
                return ModelNumber.ModelNumberM22;
            } else if (modelName.Equals(supportedModels[5])) {
                return ModelNumber.ModelNumberM29;
            } else if (modelName.Equals(supportedModels[6])) {
                return ModelNumber.ModelNumberM30;
            } else if (modelName.Equals(supportedModels[7])) {
                return ModelNumber.ModelNumberM40;
            } else if (modelName.Equals(supportedModels[8])) {
                return ModelNumber.ModelNumberM41;
            } else { // modelName = supportedModels[0]
                return ModelNumber.ModelNumberM10;
            }
        }

        /// <summary>
        /// NotSupportModel, GeneralError and any other code without its own case fall to the
        /// general error text.
        /// </summary>
        private string getMessageFromCode(ResultCode code) {
            switch (code) {
            case ResultCode.DeviceNotFound:
                return Resource.DEVICE_NOT_FOUND;
            case ResultCode.DeviceNotTheta:
                return Resource.DEVICE_IS_NOT_THETA;
            case ResultCode.NotSupportModel:
                return Resource.NOT_SUPPORT_MODEL;
            default:
                return Resource.GeneralError;
            }
        }

        /// <summary>
        /// Every code, whatever its value, yields the same error status.
        /// </summary>
        private string getErrorFromCode(ResultCode code) {
            return Resource.ERROR;
        }

        /// <summary>
        /// A null or empty message prints only the status line. Lines end with "\n" rather than the
        /// platform newline.
        /// </summary>
        private void writeMessage(string status, string message = null) {
            if (String.IsNullOrEmpty(message)) {
                Console.Write("{0}\n", status);
            } else {
                Console.Write("{0}\n{1}\n", status, message);
            }
        }

        /// <summary>
        /// Nested Hashtables and Arrays recurse, strings are quoted and escaped, null becomes null,
        /// and other values use ToString. Keys follow Hashtable enumeration order, not the order
        /// passed to writeResult, and each key must be a string for the foreach cast.
        /// </summary>
        private static string ToJSON(Hashtable hash)
        {
            string s = "";

            foreach (string key in hash.Keys)
            {
                string val;
                if (hash[key] is Hashtable)
                {
                    val = ToJSON((Hashtable)hash[key]);
                }
				else if (hash[key] is Array)
				{
					val = ToJSON((Array)hash[key]);
				}
                else if (hash[key] is string)
                {
                    val = (string)hash[key];
					// Backslashes are doubled before quotes are escaped; for example a\b"c becomes
					// "a\\b\"c".
					val = "\"" + val.Replace(@"\", @"\\").Replace(@"""", @"\""") + "\"";
                }
                else if (hash[key] == null)
                {
                    val = "null";
                }
                else
                {
                    val = hash[key].ToString();
                }

                if (s.Length > 0)
                {
                    s += ",";
                }

                s += "\"" + key + "\":" + val;
            }

            return "{" + s + "}";
        }

        /// <summary>
        /// Elements are comma-joined; for example the uint array {5, 7} becomes [5,7]. String
        /// elements are wrapped in quotes without escaping.
        /// </summary>
        private static string ToJSON(Array array)
        {
            string s = "";

            foreach (var val in array)
            {
				if (s.Length > 0)
				{
					s += ",";
				}
                
                if (val is string)
                {
                    s +=  "\"" + val + "\"";
                } else {
                    s += val.ToString();
                }
            }

            return "[" + s + "]";
        }

        /// <summary>
        /// Text mode prints status and textForMultiLines and ignores the pairs. JSON mode builds
        /// one object from "status" plus the pairs, so the pairs must be an even count with
        /// distinct keys other than "status"; Hashtable.Add throws on a duplicate key.
        /// </summary>
        private void writeResult(string status, string textForMultiLines, params object [] keyValuePairs) {
            if ( !jsonFormat ) 
            {
                writeMessage(status, textForMultiLines);
            } 
            else
            {
                var hash = new Hashtable();
                hash.Add("status", status);
                for (int index = 0; index < keyValuePairs.Length; index += 2) {
                    hash.Add(keyValuePairs[index], keyValuePairs[index+1]);
                }
                Console.Write ("{0}\n", ToJSON(hash));
            }
        }

        /// <summary>
        /// The message serves both as the second text line and as the JSON "message" field.
        /// </summary>
        private void writeStatus(string status, string message) {
            writeResult(status, message, "message", message);
        }

        /// <summary>
        /// With an empty text, writeMessage prints only the status line, and JSON output holds only
        /// "status".
        /// </summary>
        private void writeStatus(string status) {
            writeResult(status, "");
        }
    }
}
