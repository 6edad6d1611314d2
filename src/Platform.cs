/*
 * Fixes the build to one device. It holds constants for the device id, name, keys and log
 * directory, a factory that builds a Dolphin60sScanner for a given form, a factory-reset call into
 * the HSM utility library, and a registry change under the Internet Settings zones.
 */
namespace DTicketScannerCE {
    using System;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using DTicketScannerCE.Devices;
    using DTicketScannerCE.Devices.Datalogic;
    using DTicketScannerCE.Devices.Honeywell;

    /// <summary>
    /// プラットフォーム
    /// </summary>
    public static class Platform {
        /// <summary>
        /// スプラッシュ画面の更新がスキャナ起動の足かせになる問題の暫定対応 フラグ.
        /// </summary>
        public const Boolean Use_SplashScreenForm_Closed_Hack = false;

        /// <summary>
        /// 読込中メッセージを表示するか.
        /// </summary>
        public const Boolean SHOW_LOADING_MESSAGE = false;

        /// <summary>
        /// スキャナをロックすると読めないバーコード（ログアウト領収書）で使用するボタン.
        /// </summary>
        public const Keys IN_KEY = Keys.Print;

        /// <summary>
        /// スキャナをロックすると読めないバーコード（ログアウト領収書）で使用するボタン.
        /// </summary>
        public const Keys OUT_KEY = Keys.Space;

        /// <summary>
        /// デバイスID.
        /// </summary>
        public const string DEVICE_ID = "HONEYWELL_DOLPHIN_60S";

        /// <summary>
        /// デバイス名.
        /// </summary>
        public const string DEVICE_NAME = "Honeywell Dolphin 60s";

        /// <summary>
        /// デバイス上のログの置き場所.
        /// </summary>
        public const String SAFE_DIRECTORY = "\\IPSM";

        /// <summary>
        /// プラットフォームに合ったスキャナのインスタンスを作成します.
        /// </summary>
        public static IScanner CreateScanner(Form form ) {
            // The caller owns the returned scanner; SplashScreenForm disposes it in
            // ReleaseScanner.
            return new Dolphin60sScanner(form);
        }

        /// <summary>
        /// デバイスの工場出荷状態への変更.
        /// </summary>
        public static void FactoryReset() {
            HSM.Embedded.Utility.UtilMethods.FactoryReset();
        }

        /// <summary>
        /// IEのセキュリティを緩めます.
        /// </summary>
        public static void Tweak() {
            // @see http://support.microsoft.com/kb/182569/ja
            // @see http://msdn.microsoft.com/library/cc272336
            using (RegistryKey subkey = Registry.LocalMachine.OpenSubKey(
                @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3", true)) {
                // Deleting with throwOnMissingValue false makes a missing value harmless; SetValue
                // then writes it as a DWORD of 0, whatever type it had before.
                subkey.DeleteValue("1601", false);
                subkey.SetValue("1601", 0, RegistryValueKind.DWord);
            }
        }
    }
}
