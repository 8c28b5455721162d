/*
 * Drives a camera over MTP through WpdMtpLib to read its version, transfer firmware, reboot it,
 * initialize it, and read or set the value used by the AdbStatus commands, writing each result to
 * the console. Every public operation first records its ExecMode and prints the mode line. It then
 * calls connect, which chooses the first attached device whose friendly name is in
 * supportedModels, opens it and checks the battery. Operations that send vendor commands switch
 * the device into vendor mode first. The shared fields command, modelNumber and batteryLevel are
 * set by connect and cleared by disconnect, so anything that needs the model must run between the
 * two.
 */
using System;
using System.Threading.Tasks;
using WpdMtpLib;
using System.IO;

namespace ThetaUpdaterForWpd
{
    /// <summary>
    /// Holds the current operation, set at the start of each public method and read by
    /// getModeString to choose the first output line.
    /// </summary>
    public enum ExecMode
    {
        GET = 0,
        UPDATE,
        REBOOTCHECK,
        REBOOT,
        INITIALIZEDEVICE,
        SETADBSTATUS,
        GETADBSTATUS
    }

    /// <summary>
    /// Numeric model codes sent as a parameter of the vendor-mode and reboot commands; they also
    /// choose the battery limit, the storage check and the firmware name. ModelNumberNone means no
    /// device is connected.
    /// </summary>
    internal enum ModelNumber : uint
    {
        ModelNumberNone = 0,
        ModelNumberM10 = 8500,
        ModelNumberM15 = 8510,
        ModelNumberM20 = 8520,
        ModelNumberM21 = 8530,
        ModelNumberM22 = 8570,
        ModelNumberM29 = 8550,
        ModelNumberM30 = 8560,
        ModelNumberM40 = 8580,
        ModelNumberM41 = 8590
    }

    /// <summary>
    /// Last parameter of SetPentaxVendorMode; the update, reboot and initialize paths send Vendor
    /// before their commands, and UpdateFirm sends MTP afterwards.
    /// </summary>
    internal enum PentaxVendorMode : uint
    {
        PentaxVendorModeMTP = 0,
        PentaxVendorModeVendor = 1
    }

    /// <summary>
    /// Outcome of connect and of the firmware checks; getErrorFromCode and getMessageFromCode turn
    /// it into the two console lines.
    /// </summary>
    public enum ResultCode
    {
        Success = 0,
        DeviceNotFound = 1,
        DeviceNotTheta = 2,
        BatteryLow = 3,
        BatteryGetFail = 4,
        FirmFileNotFound = 5,
        NotSupportModel = 6,
        StorageIsNotEnough = 7,
        GeneralError = 8
    }

    public class ThetaUpdaterForWpd
    {
        /// <summary>
        /// A single MTP session, reused by connect, every command and disconnect; IsOpened reports
        /// whether a device is currently open.
        /// </summary>
        private MtpCommand command;
        private ExecMode mode;
        /// <summary>
        /// Set by connect from the matched friendly name and reset to ModelNumberNone by
        /// disconnect. SetPentaxVendorMode, rebootTheta and the per-model branches in UpdateFirm
        /// read it.
        /// </summary>
        private ModelNumber modelNumber;
        /// <summary>
        /// Last battery level read during connect; it also becomes the message text when the result
        /// is BatteryLow.
        /// </summary>
        private byte batteryLevel;
        /// <summary>
        /// With these three values, rebootCheck waits 20 s, then tries connect and waits 5 s after
        /// each failure until 600 s of waiting have built up. That allows at most 120 connect
        /// attempts.
        /// </summary>
        private static int waitUSBDownTime = 20000;        // OTA後のリブートチェックを始めるまでの放置控えめ時間(millisec)
        private static int rebootTimeout = 600000;         // OTA後のリブートチェックのタイムアウト(millisec)
        private static int rebootCheckWait = 5000;         // OTA後のリブートチェックの間隔(millisec)
        /// <summary>
        /// Exact friendly names accepted by connect. getModelNumber maps them by index, so this
        /// order must match its checks: indexes 1 to 8 give M15, M20, M21, M22, M29, M30, M40 and
        /// M41, and index 0 falls through to M10.
        /// </summary>
        private static string[] supportedModels = new string[]
        {
            "RALVIRIX THETA",
            "RALVIRIX THETA m15",
            "RALVIRIX THETA S",
            "RALVIRIX THETA SC",
            "RALVIRIX THETA SC2",
            "RALVIRIX THETA V",
            "RALVIRIX THETA Z1",
            "RALVIRIX THETA X",
           "RALVIRIX360 THETA A1"
        };

        // ファームアップデートバッテリ残量制限%//
        private static byte FIRM_UPDATE_BATTERY_LIMIT = 67;

        // ファームアップデートバッテリ残量制限% vからの処理//
        private static byte FIRM_UPDATE_BATTERY_LIMIT_AFTER_V = 33;

        // THETAのX StorageID//
        private const uint THETA_X_STORAGE_ID = 0x00020001;

        /// <summary>
        /// Constructor of ThetaUpdaterForWpd
        /// </summary>
        public ThetaUpdaterForWpd()
        {
            // Starts with no device open and no model; connect fills in modelNumber when a device
            // is found.
            command = new MtpCommand();
            mode = ExecMode.GET;
            modelNumber = ModelNumber.ModelNumberNone;
        }

        /// <summary>
        /// THETA機器情報を取得する
        /// </summary>
        public void GetDeviceInfo()
        {
            // Connects, sends GetDeviceInfo and prints OK with the version text parsed from the
            // returned dataset. The session is closed before the success line is printed.
            mode = ExecMode.GET;
            writeMessage(getModeString(), null);

            ResultCode ret = connect();
            if (ret != ResultCode.Success)
            {
                writeMessage(getErrorFromCode(ret), getMessageFromCode(ret));
                return;
            }

            MtpResponse res = command.Execute((MtpOperationCode)MtpIpCode.GetDeviceInfo, null, null);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                // Failure text pattern used throughout the class: COMMAND_EXEC_FAIL formatted with
                // the operation name and the numeric response code.
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetDeviceInfo", res.ResponseCode));
                disconnect();
                return;
            }
            DeviceInfo deviceInfo = new DeviceInfo(res.Data);

            disconnect();
            writeMessage(Resource.OK, deviceInfo.VersionToString());
        }

        /// <summary>
        /// ファームアップデートを行う
        /// </summary>
        /// <param name="path">アップデートに使用するファームウェアのパス</param>
        public void UpdateFirm(string path)
        {
            // Updates the firmware through vendor mode, a storage check, SendObjectInfo and
            // SendObject, then a switch back to MTP mode.
            mode = ExecMode.UPDATE;
            writeMessage(getModeString(), null);

            // The file is checked before connecting, so a missing file is reported without
            // touching the device.
            if(!System.IO.File.Exists(path))
            {
                writeMessage(Resource.ERROR, getMessageFromCode(ResultCode.FirmFileNotFound));
                return;
            }
            // The file length is cast to uint and used both for the ObjectInfo size and for the
            // free-space check.
            uint fileSize = (uint)new FileInfo(path).Length;

            ResultCode ret = connect();
            if (ret != ResultCode.Success)
            {
                writeMessage(getErrorFromCode(ret), getMessageFromCode(ret));
                return;
            }

            // ベンダーモードにする//
            MtpResponse res = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeVendor);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", res.ResponseCode));
                disconnect();
                return;
            }

            // err stays empty while every step succeeds. The do/while(false) body runs once, and
            // each failure breaks out with a message, so the switch back to MTP mode below runs
            // whichever step failed. The first error recorded is the one reported.
            string err = string.Empty;
            do
            {
                // StorageIDを取得する//
                res = command.Execute((MtpOperationCode)MtpIpCode.GetStorageIDs, null, null);

                if (res.ResponseCode != (ushort)MtpResponseCode.OK)
                {
                    err = getMessageFromCode(ResultCode.NotSupportModel);
                    break;
                }
                // The first ID in this list is used for SendObjectInfo on every model, and for the
                // storage query on every model except M40.
                uint[] storageIDs = WpdMtpLib.Utils.GetUIntArray(res.Data);

                /* THETAのXはストレージが2個に分かれており、書き込み用のオンボードストレージIDは0x00020001(ダウンロード置き場は0x00010001)
                   なので、この組込みオンボードメモリのストレージIDを参照する */
                if (modelNumber == ModelNumber.ModelNumberM40)
                {
                    uint[] param = { THETA_X_STORAGE_ID };
                    res = command.Execute((MtpOperationCode)MtpIpCode.GetStorageInfo, param, null);
                }
                else
                    res = command.Execute((MtpOperationCode)MtpIpCode.GetStorageInfo, new uint[] { storageIDs[0] }, null);
                if (res.ResponseCode != (ushort)MtpResponseCode.OK)
                {
                    err = string.Format(Resource.COMMAND_EXEC_FAIL, "GetStorageInfo", res.ResponseCode);
                    break;
                }
                // Free space is the 64-bit field at byte offset 14 of the StorageInfo dataset. It
                // follows the 16-bit storage type, filesystem type and access capability fields
                // and the 64-bit maximum capacity.
                ulong free_space = BitConverter.ToUInt64(res.Data, 14);
                // M29, M30 and M41 skip this check. Every other model needs strictly more than
                // three times the file size free: a 40 MB file needs over 120 MB.
                if (modelNumber != ModelNumber.ModelNumberM29 && modelNumber != ModelNumber.ModelNumberM30 && modelNumber != ModelNumber.ModelNumberM41)
                {
                    if (free_space <= (fileSize * 3))
                    {
                        err = getMessageFromCode(ResultCode.StorageIsNotEnough);
                        break;
                    }
                }

                // アップデート用のObjectInfoを作る//
                string filename = getFirmFileName(modelNumber, path);
                // getFirmFileName returns null for any model code without a file name, such as
                // ModelNumberNone; that case is reported as NotSupportModel.
                if (filename == null)
                {
                    err = getMessageFromCode(ResultCode.NotSupportModel);
                    break;
                }
                // The ObjectInfo carries the storage ID, the size and the NUL-terminated name that
                // SendObjectInfo announces before the data is sent.
                ObjectInfo info = new ObjectInfo(storageIDs[0], fileSize, filename);

                // SendObjectInfo//
                uint storageId = storageIDs[0];
                // A parent handle of 0xFFFFFFFF places the new object in the root of the storage,
                // following the MTP convention.
                uint parentObject = 0xFFFFFFFF;
                res = command.Execute((MtpOperationCode)MtpIpCode.SendObjectInfo, new uint[2] { storageId, parentObject }, info.toByteArray());
                if (res.ResponseCode != (ushort)MtpResponseCode.OK)
                {
                    err = string.Format(Resource.COMMAND_EXEC_FAIL, "SendObjectInfo", res.ResponseCode);
                    break;
                }

                // SendObject//
                res = command.ExecuteWrietePartial((MtpOperationCode)MtpIpCode.SendObject, new uint[0], path);
                if (res.ResponseCode != (ushort)MtpResponseCode.OK)
                {
                    err = string.Format(Resource.COMMAND_EXEC_FAIL, "SendObject", res.ResponseCode);
                    break;
                }
            } while (false);

            // This runs after the block whatever happened inside it. A failure here is reported
            // only when no earlier step recorded an error.
            res = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeMTP);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK && err == string.Empty)
            {
                err = string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", res.ResponseCode);
            }

            // Any error closes the session and ends the update without a reboot check.
            if (err != string.Empty)
            {
                writeMessage(Resource.ERROR, err);
                disconnect();
                return;
            }

            // リブートを行なわないTHETAは、WriteObjectにトリガがあったためここで抜ける//
            // (M10,M15,M20,M21,M22)//
            if (modelNumber != ModelNumber.ModelNumberM29 && modelNumber != ModelNumber.ModelNumberM30 && modelNumber != ModelNumber.ModelNumberM40 && modelNumber != ModelNumber.ModelNumberM41)
            {
                disconnect();
                writeMessage(Resource.OK);
            }
            else
            {
                // Models that reboot after the transfer print TRANSFER_OK. The session is closed
                // first, and then rebootCheck reconnects and prints either the new version or a
                // timeout.
                disconnect();
                writeMessage(Resource.TRANSFER_OK);
                rebootCheck();
            }
        }

        /// <summary>
        /// THETA再起動コマンドを実行する
        /// </summary>
        /// <param name="rebootMode">再起動モード</param>
        public void rebootTheta(string rebootMode)
        {
            // Sends PtpTHETACommandReboot with the model code and the reboot mode. rebootMode must
            // be a decimal integer, because Int32.Parse runs on it after the device is already in
            // vendor mode; for example, "3" becomes 3.
            mode = ExecMode.REBOOT;
            writeMessage(getModeString(), null);

            ResultCode ret = connect();
            if (ret != ResultCode.Success)
            {
                writeMessage(getErrorFromCode(ret), getMessageFromCode(ret));
                return;
            }

            // ベンダーモードにする//
            MtpResponse res = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeVendor);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", res.ResponseCode));
                disconnect();
                return;
            }

            uint[] param = new uint[2];
            param[0] = (uint)modelNumber;
            param[1] = (uint)Int32.Parse(rebootMode);
            res = command.Execute((MtpOperationCode)MtpIpCode.PtpTHETACommandReboot, param, null);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "Reboot", res.ResponseCode));
                // The camera does not restart, so it is returned to MTP mode.
                SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeMTP);
                disconnect();
                return;
            }
            // On success only the session is closed; no switch back to MTP mode is sent.
            disconnect();

            writeMessage(Resource.OK);
        }

        /// <summary>
        /// THETAを初期化する
        /// </summary>
        public void initilizeDevice()
        {
            // Follows the same steps as rebootTheta, but sends PtpTHETACommandInitilaizeDevice
            // with no parameters. MTP mode is restored only when that command fails.
            mode = ExecMode.INITIALIZEDEVICE;
            writeMessage(getModeString(), null);

            ResultCode ret = connect();
            if (ret != ResultCode.Success)
            {
                writeMessage(getErrorFromCode(ret), getMessageFromCode(ret));
                return;
            }

            MtpResponse res = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeVendor);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", res.ResponseCode));
                disconnect();
                return;
            }

            res = command.Execute((MtpOperationCode)MtpIpCode.PtpTHETACommandInitilaizeDevice, null, null);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "InitializeDevice", res.ResponseCode));
                SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeMTP);
                disconnect();
                return;
            }
            disconnect();

            writeMessage(Resource.OK);
        }

        /// <summary>
        /// PtpTHETACommandSetAdbStatusを実行する
        /// </summary>
        /// <param name="status">内部使用プロパティ</param>
        public void setAdbStatus(string status)
        {
            // Sends PtpTHETACommandSetAdbStatus in vendor mode with status as its only parameter.
            // uint.Parse requires an unsigned decimal integer, which Main checks before calling.
            mode = ExecMode.SETADBSTATUS;
            writeMessage(getModeString(), null);

            ResultCode ret = connect();
            if (ret != ResultCode.Success)
            {
                writeMessage(getErrorFromCode(ret), getMessageFromCode(ret));
                return;
            }

            // ベンダーモードにする//
            MtpResponse res = SetPentaxVendorMode(PentaxVendorMode.PentaxVendorModeVendor);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetPentaxVendorMode", res.ResponseCode));
                disconnect();
                return;
            }

            uint[] param = new uint[1];
            param[0] = uint.Parse(status);

            res = command.Execute((MtpOperationCode)MtpIpCode.PtpTHETACommandSetAdbStatus, param, null);

            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "SetAdbStatus", res.ResponseCode));
                disconnect();
                return;
            }
            disconnect();

            writeMessage(Resource.OK);
        }

        /// <summary>
        /// 内部使用プロパティを取得する
        /// </summary>
        /// <returns>内部使用プロパティ</returns>
        public int getAdbStatus()
        {
            // Reads a device property without entering vendor mode. It returns -1 after printing
            // the error when connect or the read fails. Otherwise it prints OK before returning
            // the value, so the caller's output follows the OK line.
            mode = ExecMode.GETADBSTATUS;
            writeMessage(getModeString(), null);

            ResultCode ret = connect();
            if (ret != ResultCode.Success)
            {
                writeMessage(getErrorFromCode(ret), getMessageFromCode(ret));
                return -1;
            }

            uint[] param = new uint[1];
            // 0xD838 is the device property read as the debug-bridge status.
            param[0] = 0xD838;

            MtpResponse res = command.Execute((MtpOperationCode)MtpIpCode.GetDevicePropValue, param, null);

            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetDevicePropValue", res.ResponseCode));
                disconnect();
                return -1;
            }
            disconnect();

            writeMessage(Resource.OK);
            // Only the first four bytes of the returned data are used, read as a signed 32-bit
            // integer.
            return BitConverter.ToInt32(res.Data, 0);
        }

        /// <summary>
        /// リブートの確認を行う
        /// </summary>
        private void rebootCheck()
        {
            // 更新終了確認（10分間デバイスの復帰を待つ）
            Task task = Task.Run(async () =>
            {
                // The initial delay gives the device time to drop off USB before the first
                // connect. A successful connect leaves the device open, and that open state is how
                // the code after the task tells success from timeout.
                await Task.Delay(waitUSBDownTime);
                int waitTime = 0;
                while (waitTime < rebootTimeout)
                {
                    if (connect() == ResultCode.Success)
                        break;
                    await Task.Delay(rebootCheckWait);
                    waitTime += rebootCheckWait;
                }
            });
            // Wait blocks the calling thread, so rebootCheck, and UpdateFirm with it, return only
            // after a reconnect or the timeout.
            task.Wait();

            // connect closes the device again when the battery read or check fails, so IsOpened is
            // true here only after a fully successful connect.
            if (command.IsOpened())
            {
                // OpenされているならGetDeviceInfoを使いTHETAの応答を確認 
                MtpResponse res = command.Execute((MtpOperationCode)MtpIpCode.GetDeviceInfo, null, null);
                if (res.ResponseCode != (ushort)MtpResponseCode.OK)
                {
                    writeMessage(Resource.ERROR, string.Format(Resource.COMMAND_EXEC_FAIL, "GetDeviceInfo", res.ResponseCode));
                    disconnect();
                    return;
                }
                DeviceInfo deviceInfo = new DeviceInfo(res.Data);

                disconnect();
                writeMessage(Resource.REBOOT_OK, deviceInfo.VersionToString());
            }
            else
            {
                // Openされていないならタイムアウト
                writeMessage(Resource.ERROR, Resource.REBOOT_TIMEOUT);
            }
        }

        /// <summary>
        /// THETAに対してConnectを行う
        /// </summary>
        private ResultCode connect()
        {
            // Returns DeviceNotFound when no devices are attached and DeviceNotTheta when none
            // match by name. Once a device is open, it closes it again for BatteryGetFail or
            // BatteryLow, so Success is the only result that leaves a session open.
            string[] ids = command.GetDeviceIds();
            if (ids.Length == 0)
                return ResultCode.DeviceNotFound;

            string id = string.Empty;
            foreach (string tmpID in ids)
            {
                string name = command.GetDeviceFriendlyName(tmpID);
                // The match is exact and case-sensitive, and the first matching device wins when
                // several are attached.
                if (Array.IndexOf(supportedModels, name) >= 0)
                {
                    id = tmpID;
                    modelNumber = getModelNumber(name);
                    break;
                }
            }

            //-- THETAが見つからなかった場合
            if (id.Length == 0)
            {
                return ResultCode.DeviceNotTheta;
            }

            command.Open(id);

            // バッテリ残量を取得する//
            MtpResponse res = command.Execute((MtpOperationCode)MtpIpCode.GetDevicePropDesc, new uint[1] { (ushort)PtpVendorExtDevicePropCode.BatteryLevel }, null);
            if (res.ResponseCode != (ushort)MtpResponseCode.OK)
            {
                disconnect();
                return ResultCode.BatteryGetFail;
            }
            DevicePropDesc battdesc = new DevicePropDesc(res.Data);
            // Only CurrentValue from the property description is kept, and isLowBattery compares
            // it next.
            batteryLevel = battdesc.CurrentValue;
            if (isLowBattery())
            {
                disconnect();
                return ResultCode.BatteryLow;
            }

            return ResultCode.Success;
        }

        /// <summary>
        /// Low means at or below the limit: 33 for M22, M29, M30, M40 and M41, and 67 for every
        /// other model. For example, level 50 passes on M29 but is low on M20, and level 33 is low
        /// on both.
        /// </summary>
        private bool isLowBattery()
        {
            if (modelNumber == ModelNumber.ModelNumberM29 || modelNumber == ModelNumber.ModelNumberM30 || modelNumber == ModelNumber.ModelNumberM22 || modelNumber == ModelNumber.ModelNumberM40 || modelNumber == ModelNumber.ModelNumberM41)
            {
                return batteryLevel <= FIRM_UPDATE_BATTERY_LIMIT_AFTER_V;
            }
            return batteryLevel <= FIRM_UPDATE_BATTERY_LIMIT;
        }

        /// <summary>
        /// THETAに対してDisconnectを行う
        /// </summary>
        private void disconnect()
        {
            // Close runs only when a session is open, so repeated calls do nothing further.
            // Resetting modelNumber means any later command that needs the model must follow a new
            // connect.
            if (command.IsOpened())
                command.Close();

            modelNumber = ModelNumber.ModelNumberNone;
        }

        /// <summary>
        /// ベンダーモード切替を実行する
        /// </summary>
        /// <param name="mode">モード（MTPモード or ベンダーモード）</param>
        /// <returns>実行結果</returns>
        private MtpResponse SetPentaxVendorMode(PentaxVendorMode mode)
        {
            // Without an open device, nothing is sent and a response with code 0 is returned;
            // callers compare it with OK like any device reply.
            if (!command.IsOpened())
            {
                return new MtpResponse(0, null, null);
            }

            // The model code goes in the second parameter, so connect must have set modelNumber
            // before this call.
            uint[] param = new uint[] {
                            13,
                            (uint)modelNumber,
                            (uint)mode
                        };

            // ベンダーモード遷移要求//
            return command.Execute((MtpOperationCode)MtpIpCode.SetPentaxVendorMode, param, null);
        }

        /// <summary>
        /// イベントを受信したときの処理を行う
        /// </summary>
        private void MtpEventListener(ushort eventCode, object eventValue)
        {
            // Prints the raw event code, then a name for six known codes. For ObjectAdded,
            // eventValue is unboxed as a uint object ID.
            Console.WriteLine("Event : " + eventCode);
            switch (eventCode)
            {
                case (ushort)MtpEventCode.ObjectAdded:
                    Console.WriteLine("ObjectAdded. ObjectID: {0}", (uint)eventValue);
                    break;

                case (ushort)MtpEventCode.DevicePropChanged:
                    Console.WriteLine("DevicePropChanged.");
                    break;

                case (ushort)MtpEventCode.DeviceInfoChanged:
                    Console.WriteLine("DeviceInfoChanged.");
                    break;

                case (ushort)MtpEventCode.StoreFull:
                    Console.WriteLine("StoreFull.");
                    break;

                case (ushort)MtpEventCode.StorageInfoChanged:
                    Console.WriteLine("StorageInfoChanged.");
                    break;
                case (ushort)MtpEventCode.CaptureComplete:
                    Console.WriteLine("CaptureComplete.");
                    break;
                default:
                    Console.WriteLine("Unknown Event");
                    break;
            }
        }

        /// <summary>
        /// 更新種別を取得する
        /// </summary>
        private string getModeString()
        {
            // REBOOTCHECK and REBOOT both print the REBOOT text, and modes without a case yield an
            // empty string.
            switch (mode)
            {
                case ExecMode.GET:
                    return Resource.GET;
                case ExecMode.UPDATE:
                    return Resource.UPDATE;
                case ExecMode.REBOOTCHECK:
                    return Resource.REBOOT;
                case ExecMode.REBOOT:
                    return Resource.REBOOT;
                case ExecMode.INITIALIZEDEVICE:
                    return Resource.INITIALIZEDEVICE;
                default:
                    return "";
            }
        }

        /// <summary>
        /// モデルの番号を取得
        /// </summary>
        /// <param name="modelName">モデル名</param>
        /// <returns>モデルの番号</returns>
        private ModelNumber getModelNumber(string modelName)
        {
            // Compares against supportedModels by fixed index, so reordering that array changes
            // the mapping. Any name not found at indexes 1 to 8, including the name at index 0,
            // yields ModelNumberM10.
            if (modelName.Equals(supportedModels[1]))
            {
                return ModelNumber.ModelNumberM15;
            }
            if (modelName.Equals(supportedModels[2]))
            {
                return ModelNumber.ModelNumberM20;
            }
            if (modelName.Equals(supportedModels[3]))
            {
                return ModelNumber.ModelNumberM21;
            }
            if (modelName.Equals(supportedModels[4]))
            {
                return ModelNumber.ModelNumberM22;
            }
            if (modelName.Equals(supportedModels[5]))
            {
                return ModelNumber.ModelNumberM29;
            }
            if (modelName.Equals(supportedModels[6]))
            {
                return ModelNumber.ModelNumberM30;
            }
            if (modelName.Equals(supportedModels[7]))
            {
                return ModelNumber.ModelNumberM40;
            }
            if (modelName.Equals(supportedModels[8]))
            {
                return ModelNumber.ModelNumberM41;
            }
            return ModelNumber.ModelNumberM10;
        }

        /// <summary>
        /// 機種からファームファイル名を取得する
        /// </summary>
        /// <param name="modelNumber">機種</param>
        /// <param name="OTAFirmPath">ファームウェアのパス</param>
        /// <returns>ファームファイル名</returns>
        private string getFirmFileName(ModelNumber modelNumber, string OTAFirmPath)
        {
            switch (modelNumber)
            {
                case ModelNumber.ModelNumberM10:
                    return "ap1_v001.frm\0";

                case ModelNumber.ModelNumberM15:
                    return "ap2_v121.frm\0";

                case ModelNumber.ModelNumberM20:
                    return "gy1_v001.frm\0";

                case ModelNumber.ModelNumberM21:
                    return "vt1_v050.frm\0";

                case ModelNumber.ModelNumberM22:
                    return "ax1_v001.frm\0";

                case ModelNumber.ModelNumberM29:
                    return "rt5_v001.frm\0";

                case ModelNumber.ModelNumberM30:
                    return "tz1_v001.frm\0";

                case ModelNumber.ModelNumberM40:
                case ModelNumber.ModelNumberM41:
                    return System.IO.Path.GetFileName(OTAFirmPath) + "\0";

                default:
                    return null;
            }
        }

        /// <summary>
        /// 結果コードに対応するメッセージを取得する
        /// </summary>
        private string getMessageFromCode(ResultCode code)
        {
            // Maps each code to its resource text. BatteryLow is the exception: it gives the
            // stored battery level as plain digits (25 becomes "25"), printed under the
            // BATTERY_LOW line from getErrorFromCode. Success falls to the default and gives the
            // GeneralError text.
            string message;
            switch (code)
            {
                case ResultCode.DeviceNotFound:
                    message = Resource.DEVICE_NOT_FOUND;
                    break;
                case ResultCode.DeviceNotTheta:
                    message = Resource.DEVICE_IS_NOT_THETA;
                    break;
                case ResultCode.BatteryLow:
                    message = batteryLevel.ToString("D");
                    break;
                case ResultCode.BatteryGetFail:
                    message = Resource.BATTERY_GET_FAIL;
                    break;
                case ResultCode.FirmFileNotFound:
                    message = Resource.FIRM_FILE_NOT_FOUND;
                    break;
                case ResultCode.NotSupportModel:
                    message = Resource.NOT_SUPPORT_MODEL;
                    break;
                case ResultCode.StorageIsNotEnough:
                    message = Resource.StorageIsNotEnough;
                    break;
                default:
                    message = Resource.GeneralError;
                    break;
            }
            return message;
        }

        /// <summary>
        /// 結果コードに対応するエラーメッセージを取得する
        /// </summary>
        private string getErrorFromCode(ResultCode code)
        {
            string message;
            // Only BatteryLow gets its own status line; every other code prints ERROR.
            if (code == ResultCode.BatteryLow)
                message = Resource.BATTERY_LOW;
            else
                message = Resource.ERROR;
            return message;
        }

        /// <summary>
        /// コンソール出力する
        /// </summary>
        /// <param name="status">mode</param>
        /// <param name="message">message</param>
        /// フォーマットに従い出力する
        /// フォーマットの指定が無い場合はそのまま出力する
        private void writeMessage(string status, string message = null)
        {
            // Lines always end in "\n", not Environment.NewLine. A null or empty message prints
            // only the status line; otherwise status and message appear on two lines, the form
            // that Main also copies for its own errors.
            if (string.IsNullOrEmpty(message))
            {
                Console.Write("{0}\n", status);
            }
            else
            {
                Console.Write("{0}\n{1}\n", status, message);
            }
        }
    }
}
