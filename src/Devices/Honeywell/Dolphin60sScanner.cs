/*
 * Turns the keystrokes a scan wedge types into the owner form into whole codes. The constructor
 * hooks the form's KeyDown and KeyPress and starts locked, so nothing is read until Unlock.
 * KeyPress collects printable characters into a shared buffer. KeyDown sets IN or OUT mode on the
 * platform keys and, on Enter, has Read raise Scanned with the buffer and mode. Restore or Dispose
 * unhooks the form.
 */
namespace DTicketScannerCE.Devices.Honeywell {
    using System;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Honeywell Dolphin 60s のスキャナ.
    /// スキャンウェッジがオーナーフォームに入力する文字を、Enterまでで1つのコードとして読み取ります.
    /// </summary>
    public class Dolphin60sScanner : IScanner {
        /// <summary>
        /// コードを読み取ったときのイベント.
        /// </summary>
        public event ScannedEventHandler Scanned;

        /// <summary>
        /// オーナーフォーム.
        /// </summary>
        private System.Windows.Forms.Form Owner_;

        /// <summary>
        /// 読取中のコード.
        /// </summary>
        private StringBuilder Code_;

        /// <summary>
        /// ロック中か.
        /// </summary>
        private Boolean Locked_;

        /// <summary>
        /// Set by the IN and OUT keys before Enter; Read turns it into the string passed with
        /// Scanned.
        /// </summary>
        private Mode Mode_;

        public Dolphin60sScanner(Form owner) {
            this.Code_ = new StringBuilder();
            this.Owner_ = owner;
            this.Setup();
        }

        public void Setup() {
            this.Locked_ = true;

            // KeyPreview lets the form see keys before the focused control, so wedge input is
            // caught whichever control has focus.
            this.Owner_.KeyPreview = true;
            this.Owner_.KeyDown += new KeyEventHandler(Owner_KeyDown);
            this.Owner_.KeyPress += new KeyPressEventHandler(Owner_KeyPress);

            this.Mode_ = Mode.IN;
        }

        public void Restore() {
            // Removing a newly made delegate works because delegates for the same method and
            // instance compare equal.
            this.Owner_.KeyDown -= new KeyEventHandler(Owner_KeyDown);
            this.Owner_.KeyPress -= new KeyPressEventHandler(Owner_KeyPress);
        }

        public void Lock() {
            // Locking drops later keys but leaves Code_ untouched, so characters read before Lock
            // lead the next code.
            this.Locked_ = true;
        }

        public void Unlock() {
            this.Locked_ = false;
        }

        public Boolean IsLocked() {
            return this.Locked_;
        }

        /// <summary>
        /// 現在の IDisposable に使用されているすべてのリソースを解放します.
        /// </summary>
        public void Dispose() {
            this.Restore();
            this.Owner_ = null;
        }

        /// <summary>
        /// 読み取ったコードを通知します.
        /// </summary>
        private void Read() {
            string code = this.Code_.ToString();
            // The buffer is emptied before Scanned is raised, so the next code starts empty even
            // if a handler throws.
            this.Code_.Length = 0;
            string mode = Modes.String(this.Mode_);
            // For example, OUT, then 1, 2, 3 and Enter gives Scanned("123",
            // Modes.String(Mode.OUT)), and the next scan is IN unless OUT is pressed again.
            this.Mode_ = Mode.IN;
            if (this.Scanned != null) {
                this.Scanned(code, mode);
            }
            // メッセージボックスなどが閉じた後も、スキャンウェッジの入力がオーナーフォームに届くようにします.
            if (this.Owner_ != null) {
                this.Owner_.Focus();
            }
        }

        /// <summary>
        /// フォームのキー検知イベントのイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Owner_KeyDown(object sender, KeyEventArgs e) {
            if (this.Locked_ == true) {
                return;
            }
            switch (e.KeyCode) {
                case Platform.OUT_KEY:
                    this.Mode_ = Mode.OUT;
                    e.SuppressKeyPress = true;
                    break;
                case Platform.IN_KEY:
                    this.Mode_ = Mode.IN;
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    this.Read();
                    break;
            }
        }

        /// <summary>
        /// フォームの文字入力イベントのイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Owner_KeyPress(object sender, KeyPressEventArgs e) {
            // Control characters such as backspace or tab are skipped, so the buffer holds only
            // printable input.
            if (this.Locked_ == true || Char.IsControl(e.KeyChar)) {
                return;
            }
            this.Code_.Append(e.KeyChar);
        }
    }
}
