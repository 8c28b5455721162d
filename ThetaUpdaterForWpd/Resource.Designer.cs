namespace ThetaUpdaterForWpd {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ThetaUpdaterForWpd.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース型を使用して、すべての資源の参照検索を上書きする
        ///   現在のスレッドの CurrentUICulture プロパティ。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   `BATTERY_GET_FAIL に類似した文字列を調べます。
        /// </summary>
        internal static string BATTERY_GET_FAIL {
            get {
                return ResourceManager.GetString("BATTERY_GET_FAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `BATTERY_LOW に類似した文字列を調べます。
        /// </summary>
        internal static string BATTERY_LOW {
            get {
                return ResourceManager.GetString("BATTERY_LOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `COMMAND_EXEC_FAIL に類似した文字列を調べます。
        /// </summary>
        internal static string COMMAND_EXEC_FAIL {
            get {
                return ResourceManager.GetString("COMMAND_EXEC_FAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `DEVICE_IS_NOT_THETA に類似した文字列を調べます。
        /// </summary>
        internal static string DEVICE_IS_NOT_THETA {
            get {
                return ResourceManager.GetString("DEVICE_IS_NOT_THETA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `DEVICE_NOT_FOUND に類似した文字列を調べます。
        /// </summary>
        internal static string DEVICE_NOT_FOUND {
            get {
                return ResourceManager.GetString("DEVICE_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `ERROR に類似した文字列を調べます。
        /// </summary>
        internal static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `FIRM_FILE_NOT_FOUND に類似した文字列を調べます。
        /// </summary>
        internal static string FIRM_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("FIRM_FILE_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `FIRM_FILE_NOT_SPECIFIEDS に類似した文字列を調べます。
        /// </summary>
        internal static string FIRM_FILE_NOT_SPECIFIEDS {
            get {
                return ResourceManager.GetString("FIRM_FILE_NOT_SPECIFIEDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   GeneralError に類似した文字列を検索します。
        /// </summary>
        internal static string GeneralError {
            get {
                return ResourceManager.GetString("GeneralError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `GET に類似した文字列を調べます。
        /// </summary>
        internal static string GET {
            get {
                return ResourceManager.GetString("GET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `GETADBSTATUS に類似した文字列を調べます。
        /// </summary>
        internal static string GETADBSTATUS {
            get {
                return ResourceManager.GetString("GETADBSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `INITIALIZEDEVICE に類似した文字列を調べます。
        /// </summary>
        internal static string INITIALIZEDEVICE {
            get {
                return ResourceManager.GetString("INITIALIZEDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `NOT_SUPPORT_MODEL に類似した文字列を調べます。
        /// </summary>
        internal static string NOT_SUPPORT_MODEL {
            get {
                return ResourceManager.GetString("NOT_SUPPORT_MODEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `OK に類似した文字列を調べます。
        /// </summary>
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `REBOOT に類似した文字列を調べます。
        /// </summary>
        internal static string REBOOT {
            get {
                return ResourceManager.GetString("REBOOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `REBOOT_OK に類似した文字列を調べます。
        /// </summary>
        internal static string REBOOT_OK {
            get {
                return ResourceManager.GetString("REBOOT_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `REBOOT_TIMEOUT に類似した文字列を調べます。
        /// </summary>
        internal static string REBOOT_TIMEOUT {
            get {
                return ResourceManager.GetString("REBOOT_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `SETADBSTATUS に類似した文字列を調べます。
        /// </summary>
        internal static string SETADBSTATUS {
            get {
                return ResourceManager.GetString("SETADBSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `STATUS_PARAMETER_NOT_ACCEPT に類似した文字列を調べます。
        /// </summary>
        internal static string STATUS_PARAMETER_NOT_ACCEPT {
            get {
                return ResourceManager.GetString("STATUS_PARAMETER_NOT_ACCEPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `STATUS_PARAMETER_NOT_SPECIFIEDS に類似した文字列を調べます。
        /// </summary>
        internal static string STATUS_PARAMETER_NOT_SPECIFIEDS {
            get {
                return ResourceManager.GetString("STATUS_PARAMETER_NOT_SPECIFIEDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   StorageIsNotEnough に類似した文字列を検索します。
        /// </summary>
        internal static string StorageIsNotEnough {
            get {
                return ResourceManager.GetString("StorageIsNotEnough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `TRANSFER_OK に類似した文字列を調べます。
        /// </summary>
        internal static string TRANSFER_OK {
            get {
                return ResourceManager.GetString("TRANSFER_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `UNKNOWN に類似した文字列を調べます。
        /// </summary>
        internal static string UNKNOWN {
            get {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `UNKNWON_COMMAND に類似した文字列を調べます。
        /// </summary>
        internal static string UNKNWON_COMMAND {
            get {
                return ResourceManager.GetString("UNKNWON_COMMAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   `UPDATE に類似した文字列を調べます。
        /// </summary>
        internal static string UPDATE {
            get {
                return ResourceManager.GetString("UPDATE", resourceCulture);
            }
        }
    }
}
