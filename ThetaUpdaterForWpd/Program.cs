/*
 * Parses the command line and routes the first argument to one method of a single
 * ThetaUpdaterForWpd instance, matching it exactly against the command names in Resource. Argument
 * problems found here are printed in the same three-line form the updater uses: the command (or
 * UNKNOWN), then ERROR, then the reason. Each branch makes at most one device call, so a run of
 * the program performs at most one device operation.
 */
using System;

namespace ThetaUpdaterForWpd
{
    class Program
    {
        static void Main(string[] args)
        {
            // コマンド未指定
            if (args.Length < 1)
            {
                Console.WriteLine("{0}\n{1}\n{2}", Resource.UNKNOWN, Resource.ERROR, Resource.UNKNWON_COMMAND);
                return;
            }

            // ThetaUpdaterForWpdを初期化
            ThetaUpdaterForWpd updater = new ThetaUpdaterForWpd();

            // Equals is an ordinal, case-sensitive match, so the argument must spell the resource
            // string exactly.
            if (args[0].Equals(Resource.GET))
            {
                updater.GetDeviceInfo();
                return;
            }
            else if (args[0].Equals(Resource.UPDATE))
            {
                // ファーム未指定
                if (args.Length < 2)
                {
                    Console.WriteLine("{0}\n{1}\n{2}", args[0], Resource.ERROR, Resource.FIRM_FILE_NOT_SPECIFIEDS);
                    return;
                }

                updater.UpdateFirm(args[1]);
            }
            else if (args[0].Equals(Resource.REBOOT))
            {

                // rebootModeはデフォルト値0
                if (args.Length < 2 || (2 <= args.Length && args[1] == "9"))
                {
                    updater.rebootTheta("0");
                    return;
                }

                // rebootModeが9以外
                else if (2 <= args.Length && args[1] != "9")
                {
                    updater.rebootTheta(args[1]);
                    return;
                }

                // どちらにも合致しない
                else
                {
                    Console.WriteLine("{0}\n{1}\n{2}", args[0], Resource.ERROR, Resource.COMMAND_EXEC_FAIL);
                    return;
                }
            }
            else if (args[0].Equals(Resource.INITIALIZEDEVICE))
            {
                updater.initilizeDevice();
                return;
            }
            else if (args[0].Equals(Resource.SETADBSTATUS))
            {
                // status引数未指定
                if (args.Length < 2)
                {
                    Console.WriteLine("{0}\n{1}\n{2}", args[0], Resource.ERROR, Resource.STATUS_PARAMETER_NOT_SPECIFIEDS);
                    return;
                }

                // The parse only checks that the value is an unsigned 32-bit number, so "-1" or
                // "abc" is rejected here. The parsed number is then discarded, and the original
                // string is passed on, where setAdbStatus parses it again.
                uint adbStatus = 0;
                if (!uint.TryParse(args[1], out adbStatus))
                {
                    Console.WriteLine("{0}\n{1}\n{2}", args[0], Resource.ERROR, Resource.STATUS_PARAMETER_NOT_ACCEPT);
                    return;
                }

                updater.setAdbStatus(args[1]);
                return;
            }
            else if (args[0].Equals(Resource.GETADBSTATUS))
            {
                int adbStatus = updater.getAdbStatus();
                if (adbStatus < 0)
                {
                    // ここのエラーハンドリングはgetAdbStatus内部で実施
                    return;
                }

                // On success the value follows the OK line that getAdbStatus already printed, as a
                // separate decimal line.
                Console.WriteLine("{0}", adbStatus);
                return;
            }

            else
            {
                // This prints the same output as when no command is given at all.
                Console.WriteLine("{0}\n{1}\n{2}", Resource.UNKNOWN, Resource.ERROR, Resource.UNKNWON_COMMAND);
                return;
            }
        }
    }
}
