/*
 * Reads plugin-management commands and hands each one to a single ThetaPluginForWin instance. With
 * no arguments it loops over tab-separated lines from standard input until input ends. In that
 * mode the device session stays open between lines and replies are printed as JSON. With arguments
 * it runs one command, prints plain text, and returns. A command is matched on its first field and
 * its field count, and numeric fields are converted before the device is touched.
 */
using System;

namespace ThetaPluginForWin {
    class Program {
        static void Main(string[] args)
        {
            // The callback runs when the device reports removal, so unplugging the camera ends the
            // process with code 0 even while the loop is waiting for input.
            var wpd = new ThetaPluginForWin(() => {
                Environment.Exit(0);
            });

            if (args.Length == 0) {
                // Command loop
                wpd.keepSession = true;
                wpd.jsonFormat = true;
                for (;;) {
                    var line = Console.In.ReadLine();
                    if (line == null) {
                        break;
                    }
                    // Fields are split on tabs only, so a value such as an install path may
                    // contain spaces.
                    var cmdArgs = line.Split('\t');
                    try {
                        ProcessCommand(wpd, cmdArgs);
                    } catch (Exception e) when (e is FormatException || e is OverflowException) {
                        // A handle or value that is not a number in range gets the unknown-command
                        // reply, which no arguments fall through to, and the loop goes on.
                        ProcessCommand(wpd, new string[0]);
                    }
                }
            } else {
                // Process one command
                try {
                    // Here jsonFormat stays false and keepSession stays false, so the reply is
                    // plain text and the device is closed after this one command.
                    ProcessCommand(wpd, args);
                } catch (Exception e) when (e is FormatException || e is OverflowException) {
                    ProcessCommand(wpd, new string[0]);
                }
            }
        }

        /// <summary>
        /// The first branch whose name and field count both match wins. Install, set-info and
        /// set-orders accept extra trailing fields, and install ignores everything after the path.
        /// </summary>
        private static void ProcessCommand(ThetaPluginForWin wpd, string[] args) {
            if (args.Length == 1 && args[0].Equals(Resource.GET))
            {
                wpd.GetDeviceInfo();
            } else if (args.Length == 1 && args[0].Equals(Resource.GETAPIVERSIONS))
            {
                wpd.GetApiVersions();
            } else if (args.Length == 1 && args[0].Equals(Resource.GETHANDLES))
            {
                wpd.GetPluginHandles();
            } else if (args.Length == 2 && args[0].Equals(Resource.GETINFO))
            {
                // Convert.ToUInt32 throws on non-numeric or out-of-range text; Main catches it.
                wpd.GetPluginInfo(Convert.ToUInt32(args[1]));
            } else if (args.Length >= 2 && args[0].Equals(Resource.INSTALL))
            {
                wpd.InstallPlugin(args[1]);
            } else if (args.Length == 2 && args[0].Equals(Resource.UNINSTALL))
            {
                wpd.UninstallPlugin(Convert.ToUInt32(args[1]));
            } else if (args.Length >= 4 && args[0].Equals(Resource.SETINFO))
            {
                // Set-info fields are: handle, two 16-bit values, and an optional string that
                // becomes empty when the fifth field is absent. Convert.ToUInt16 throws above
                // 65535, and all conversions finish before SetPluginInfo connects.
                string value = "";
                if (args.Length >= 5)
                {
                    value = args[4];
                }
                var pid = new WpdMtpLib.PluginInfoDataset(Convert.ToUInt16(args[2]), Convert.ToUInt16(args[3]), value);
                wpd.SetPluginInfo(Convert.ToUInt32(args[1]), pid);
            } else if (args.Length == 2 && args[0].Equals(Resource.SETADB))
            {
                wpd.SetAdb(Convert.ToUInt32(args[1]));
            } else if (args.Length == 1 && args[0].Equals(Resource.GETORDERS))
            {
                wpd.GetPluginOrders();
            } else if (args.Length >= 2 && args[0].Equals(Resource.SETORDERS))
            {
                // Each field after the command name becomes one handle in order; for example the
                // fields name, "5", "7" give {5, 7}.
                uint[] paramHandles = new uint[args.Length - 1];
                for (int index = 1; index < args.Length; ++index)
                {
                    paramHandles[index - 1] = Convert.ToUInt32(args[index]);
                }
                wpd.SetPluginOrders(paramHandles);
            } else
            {
                // JSON mode prints only the message; text mode prints three lines that mirror the
                // status-then-message layout of the other replies.
                if (wpd.jsonFormat)
                {
                    Console.WriteLine(Resource.UNKNWON_COMMAND);
                }
                else
                {
                    Console.WriteLine("{0}\n{1}\n{2}", Resource.UNKNOWN, Resource.ERROR, Resource.UNKNWON_COMMAND);
                }
            }
        }
    }
}
