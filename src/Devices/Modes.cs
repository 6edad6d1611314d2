/*
 * Maps each Mode value to its fixed display text, INGRESSO for entry and USCITA for exit.
 */
namespace DTicketScannerCE.Devices {
    using System;

    /// <summary>
    /// モードを表す文字列の生成器.
    /// </summary>
    public static class Modes {
        /// <summary>
        /// ENTRY.
        /// </summary>
        private const string IN = "INGRESSO";

        /// <summary>
        /// EXIT.
        /// </summary>
        private const string OUT = "USCITA";

        /// <summary>
        /// モードを表す文字列を取得します.
        /// </summary>
        public static string String(Mode mode) {
            switch (mode) {
                case Mode.IN:
                    return IN;
                case Mode.OUT:
                    return OUT;
                // An out-of-range value, such as an integer cast to Mode, gets the entry text
                // instead of an exception.
                default:
                    // ここには決して到達しないが、規約に従ってdefault節をここで定義する.
                    return IN;
            }
        }
    }
}
