/*
 * Wraps an Imager barcode engine behind IScanner. The engine starts disabled and with keyboard
 * emulation off, so reads reach callers only through GoodReadEvent, which forwards the decoded
 * text and a mode string to Scanned subscribers. The owner form's key events drive the trigger:
 * pressing Space while the scanner is enabled marks the next read as OUT and fires the trigger,
 * and every read resets the mode to IN. Setup runs from the constructor and Restore undoes it.
 * Dispose calls Restore before disposing the engine.
 */
namespace DTicketScannerCE.Devices.Datalogic {
    using System;
    using System.Windows.Forms;
    using datalogic.datacapture;

    public class MemorX3Scanner : IScanner {
        /// <summary>
        /// Scanned event定義デリゲート.
        /// </summary>
        private event ScannedEventHandler Scanned_;

        public event ScannedEventHandler Scanned {
            // Synchronized add and remove lock on this instance, so subscribers added from
            // different threads do not lose updates to the backing delegate.
            [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.Scanned_ += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.Scanned_ -= value;
            }

        }

        /// <summary>
        /// オーナーフォーム.
        /// </summary>
        private System.Windows.Forms.Form Owner_;

        /// <summary>
        /// スキャナ.
        /// </summary>
        private Imager Scanner_;

        /// <summary>
        /// Mode reported with the next read: IN by default, set to OUT by Space, and reset after
        /// each read.
        /// </summary>
        private Mode Mode_;

        public MemorX3Scanner(Form owner) {
            this.Scanner_ = new Imager();
            this.Owner_ = owner;
            this.Setup();
        }

        public void Setup() {
            this.Scanner_.Init();
            this.Scanner_.GoodReadEvent += new ScannerEngine.LaserEventHandler(Laser_GoodReadEvent);
            this.Scanner_.ScanTimeout = 5000; // ms
            // With emulation off, the decoded text is not typed into the focused control; it
            // reaches callers only through Scanned.
            this.Scanner_.EnableKeyboarEmulation(false);
            // Starts locked, so Unlock must be called before any read is accepted.
            this.Scanner_.ScannerEnabled = false;

            // KeyPreview lets the form see Space and Right even when a child control has focus.
            this.Owner_.KeyPreview = true;
            this.Owner_.KeyDown += new KeyEventHandler(Owner_KeyDown);
            this.Owner_.KeyUp += new KeyEventHandler(Owner_KeyUp);

            this.Mode_ = Mode.IN;
        }

        /// <summary>
        /// Leaves the engine enabled with keyboard emulation back on before DeInit. Removing with a
        /// new delegate works because delegates to the same method and target compare equal.
        /// </summary>
        public void Restore() {
            this.Scanner_.GoodReadEvent -= new ScannerEngine.LaserEventHandler(Laser_GoodReadEvent);
            this.Scanner_.ScannerEnabled = true;
            this.Scanner_.EnableKeyboarEmulation(true);
            this.Scanner_.DeInit();

            this.Owner_.KeyDown -= new KeyEventHandler(Owner_KeyDown);
            this.Owner_.KeyUp -= new KeyEventHandler(Owner_KeyUp);
        }

        public void Lock() {
            if (this.Scanner_.ScannerEnabled == true) {
                this.Scanner_.ScannerEnabled = false;
            }
        }

        public void Unlock() {
            if (this.Scanner_.ScannerEnabled == false) {
                this.Scanner_.ScannerEnabled = true;
            }
        }

        public Boolean IsLocked() {
            return (this.Scanner_.ScannerEnabled == false);
        }

        /// <summary>
        /// 現在の IDisposable に使用されているすべてのリソースを解放します.
        /// </summary>
        public void Dispose() {
            this.Restore();
            this.Scanner_.Dispose();
            this.Scanner_ = null;
            this.Owner_ = null;
        }

        private void Laser_GoodReadEvent(ScannerEngine sender) {
            // The mode is read before it is reset, so a Space-triggered read reports OUT once and
            // the reads after it report IN.
            string mode = Modes.String(this.Mode_);
            this.Mode_ = Mode.IN;
            if (this.Scanned_ != null) {
                this.Scanned_(this.Scanner_.BarcodeDataAsText, mode);
            }
        }

        /// <summary>
        /// フォームのキー検知イベントのイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Owner_KeyDown(object sender, KeyEventArgs e)
        {
            // While the scanner is locked, Space neither starts a scan nor changes the mode.
            if (this.Scanner_.ScannerEnabled == false)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Space:
                   
                    Mode_ = Mode.OUT;
                    this.Scanner_.PressTrigger();
                    break;
             
            }
        }

        /// <summary>
        /// フォームのキー検知イベントのイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Owner_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Only key-up of Right releases the trigger.
                case Keys.Right:
                    this.Scanner_.ReleaseTrigger();
                    break;
            }
        }
    }
}
