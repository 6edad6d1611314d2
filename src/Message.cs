namespace DTicketScannerCE {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// ログ出力などを担うユーティリティ.
    /// </summary>
    public static class Message {
        /// <summary>
        /// [デバッグ用] デバッグメッセージ出力（何も出力しない）.
        /// </summary>
        /// <param name="format">出力メッセージフォーマット</param>
        /// <param name="args">出力メッセージ引数</param>
        public static void WriteDebug(string format, params Object[] args) {
        }

        /// <summary>
        /// [デバッグ用] デバッグメッセージ出力（何も出力しない）.
        /// </summary>
        public static void WriteDebug(Object arg0) {
        }

        /// <summary>
        /// デバッグメッセージを出力.
        /// </summary>
        /// <param name="format">出力メッセージフォーマット</param>
        /// <param name="args">出力メッセージ引数</param>
        public static void WriteConsole(string format, params Object[] args) {
            Console.WriteLine(format, args);
        }

        /// <summary>
        /// コンソールに引数を出力.
        /// </summary>
        /// <param name="arg0">出力するオブジェクト</param>
        public static void WriteConsole(Object arg0) {
            Console.WriteLine(arg0);
        }

        /// <summary>
        /// 表示するウィンドウに出力.
        /// </summary>
        /// <param name="format">出力メッセージフォーマット</param>
        /// <param name="args">出力メッセージ引数</param>
        public static void WriteWindow(string format, params Object[] args) {
            MessageBox.Show(String.Format(format, args));
        }

        /// <summary>
        /// メッセージボックスに表示
        /// </summary>
        /// <param name="arg0">出力メッセージ</param>
        public static void WriteWindow(string arg0) {
            MessageBox.Show(arg0);
        }
    }
}
