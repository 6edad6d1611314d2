/*
 * Runs Platform.Tweak before anything else, then runs MainForm's message loop until that form
 * closes.
 */
namespace DTicketScannerCE {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// アプリケーションの起動時処理.
    /// </summary>
    static class Program {
        /// <summary>
        /// アプリケーションのメインエントリポイントです.
        /// </summary>
        [MTAThread]
        static void Main() {
            Platform.Tweak();
            Application.Run(new MainForm());
        }
    }
}
