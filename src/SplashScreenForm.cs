/*
 * Shows a full-screen prompt for a configuration barcode and reports through IsNeeded whether the
 * prompt is needed at all. The constructor builds Settings and SettingsUtil, lays out the
 * controls, takes a platform scanner and unlocks it, then sets IsNeeded from the stored deadline
 * and contents. ParseSettings accepts or rejects each read as a whole. Only a valid read is
 * written by StoreSettings, and it closes the dialog with OK; the X button closes it with Cancel.
 * The scanner is released when the form closes or is disposed.
 */
namespace DTicketScannerCE {
    using System;
    using System.Windows.Forms;
    using System.Threading;
    using DTicketScannerCE.Devices;

    /// <summary>
    /// ユーザ設定画面.
    /// </summary>
    public class SplashScreenForm : Form {
        /// <summary>
        /// 設定値有効性検証結果.
        /// </summary>
        private enum SettingsValidationOutcome {
            /// <summary>
            /// 有効.
            /// </summary>
            Valid,

            /// <summary>
            /// 有効期限切れ.
            /// </summary>
            Expired,

            /// <summary>
            /// 無効.
            /// </summary>
            BadData
        }

        /// <summary>
        /// 設定値.
        /// </summary>
        Settings Settings_;

        /// <summary>
        /// 設定値ユーティリティ.
        /// </summary>
        private SettingsUtil SettingsUtil_;

        /// <summary>
        /// ユーザ設定操作用のスキャナで、プラットフォームはデバイスと接続できるよう様々なハックをしている.
        /// webform上がりなのでDispose差し忘れ無いよう、注意.
        /// </summary>
        IScanner Scanner_;

        /// <summary>
        /// ユーザ設定画面を表示する必要があるか.
        /// </summary>
        private bool IsNeeded_;

        /// <summary>
        /// ユーザ設定画面を表示する必要があるか.
        /// </summary>
        public bool IsNeeded {
            get {
                return this.IsNeeded_;
            }
        }

        /// <summary>
        /// ユーザ設定画面を初期化します.
        /// </summary>
        public SplashScreenForm(bool forceNewConfig) {
            this.Settings_ = new Settings();
            this.SettingsUtil_ = new SettingsUtil(this.Settings_);

            // The controls must exist before InitializeSettingsUI sets their text and visibility.
            this.InitializeComponent();
            this.InitializeScanner();
            this.IsNeeded_ = this.InitializeSettingsUI(forceNewConfig);
        }

        /// <summary>
        /// 現在の IDisposable に使用されているすべてのリソースを解放します.
        /// </summary>
        public new void Dispose() {
            // Hides Form.Dispose instead of overriding it, so this runs only when called through a
            // SplashScreenForm reference. The null check in ReleaseScanner makes a second release
            // harmless.
            this.ReleaseScanner();
            base.Dispose();
        }

        /// <summary>
        /// 終了ボタン操作時の動作を設定します.
        /// </summary>
        protected void QuitButton_Click(Object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// QRコードスキャン時の動作を設定します.
        /// </summary>
        protected void Scanner_Scanned(string code, string mode) {
            string[] settingsArray;
            var outcome = this.ParseSettings(code, out settingsArray);

            // Bad data and expiry each show an Italian error box and leave the form open for
            // another scan, with nothing stored.
            if (outcome == SettingsValidationOutcome.BadData) {
                MessageBox.Show("Dati non validi.", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            if (outcome == SettingsValidationOutcome.Expired) {
                MessageBox.Show("Configurazione scaduta.", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            StoreSettings(settingsArray);
            // Setting DialogResult closes a form shown with ShowDialog.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 終了時に設定値とスキャナをクリーンアップします.
        /// </summary>
        protected void SplashScreenForm_Closed(Object sender, EventArgs e) {
            SplashScreenForm_Closed(null);
        }

        /// <summary>
        /// 終了時に設定値とスキャナをクリーンアップします.
        /// </summary>
        protected void SplashScreenForm_Closed(Object state) {
            // A non-null state is cast to a Timer and disposed, so this overload can serve as a
            // timer callback; the Closed event passes null.
            if (state != null) {
                System.Threading.Timer timer = (System.Threading.Timer)state;
                timer.Dispose();
            }
            this.ReleaseScanner();
        }

        private void InitializeScanner() {
            this.Scanner_ = Platform.CreateScanner(this);
            this.Scanner_.Scanned += new ScannedEventHandler(Scanner_Scanned);
            this.Scanner_.Unlock();
        }

        private void ReleaseScanner() {
            // Returns early once the scanner is released, so Closed and Dispose can both call it.
            if (this.Scanner_ == null) {
                return;
            }
            this.Scanner_.Scanned -= new ScannedEventHandler(Scanner_Scanned);
            this.Scanner_.Dispose();
            this.Scanner_ = null;
        }

        private bool InitializeSettingsUI(bool forceNewSettings) {
            this.ScanSettingLabel.Text = "Scansiona nuove impostazioni tramite il tasto 'Scan'";
            // Forcing new settings hides the expiry warning and always asks for a scan. Otherwise
            // the stored deadline is checked before emptiness, and either one asks for a scan;
            // only unexpired, non-empty settings skip the form.
            if (forceNewSettings) {
                this.ExpiredLabel.Visible = false;
                return true;
            }
            if (this.SettingsUtil_.IsExpired(Settings_.GetDeadLine())) {
                this.ExpiredLabel.Visible = true;
                return true;
            }
            if (Settings_.IsEmpty()) {
                this.ExpiredLabel.Visible = false;
                return true;
            }
            return false;
        }

        private SettingsValidationOutcome ParseSettings(string settings, out string[] settingsArray) {
            settingsArray = new String[0];

            // An empty read is rejected before any other step.
            if (settings.Length == 0) {
                return SettingsValidationOutcome.BadData;
            }

            // A colon marks the read for Security.Decrypt, and the returned text is checked
            // instead of the raw read.
            if (settings.IndexOf(":") != -1) {
                settings = Security.Decrypt(settings);
            }
            if (settings.IndexOf("_") == -1) {
                return SettingsValidationOutcome.BadData;
            }

            string[] settingsArray_ = settings.Split('_');
            // Fields by index: 0 locking, 2 deadline, 3 host flag, 4 host name, 5 login name, 6
            // fiscal, 7 check type, and an optional 8 gate code. Index 1 is neither checked nor
            // stored, and fields past 8 are ignored.
            if (settingsArray_.Length < 8) {
                return SettingsValidationOutcome.BadData;
            }

            // The && chain stops at the first failing check.
            var allChecksSucceeded = this.SettingsUtil_.CheckLocking(settingsArray_[0]) &&
                this.SettingsUtil_.CheckDeadLine(settingsArray_[2]) &&
                this.SettingsUtil_.CheckHost(settingsArray_[3], settingsArray_[4]) &&
                this.SettingsUtil_.CheckLoginName(settingsArray_[5]) &&
                this.SettingsUtil_.CheckFiscal(settingsArray_[6]) &&
                this.SettingsUtil_.CheckCheckType(settingsArray_[7]);

            if (!allChecksSucceeded) {
                return SettingsValidationOutcome.BadData;
            }

            // Expiry is tested only after the deadline has passed the shape test, so a malformed
            // string gives BadData and an out-of-date one gives Expired.
            if (SettingsUtil_.IsExpired(settingsArray_[2])) {
                return SettingsValidationOutcome.Expired;
            }

            // ここまで来れば、settingsArray_の内容は正しい書式になっている.
            settingsArray = settingsArray_;
            return SettingsValidationOutcome.Valid;
        }

        private void StoreSettings(String[] settingsArray) {
            // Clearing first keeps settings missing from the new string from surviving, such as a
            // gate code when only eight fields are given.
            this.Settings_.DeleteAll();

            for (int i = 0; i < settingsArray.Length; i++) {
                switch (i) {
                    case 0:
                        this.SettingsUtil_.SetLocking(settingsArray[i]);
                        break;
                    case 2:
                        this.SettingsUtil_.SetDeadLine(settingsArray[i]);
                        break;
                    case 3:
                        // Index 3 also consumes index 4 as the host name. ParseSettings guarantees
                        // that index exists because it requires at least eight fields, which is
                        // why there is no case 4.
                        this.SettingsUtil_.SetHost(settingsArray[i], settingsArray[i + 1]);
                        break;
                    case 5:
                        this.SettingsUtil_.SetLoginName(settingsArray[i]);
                        break;
                    case 6:
                        this.SettingsUtil_.SetFiscal(settingsArray[i]);
                        break;
                    case 7:
                        this.SettingsUtil_.SetCheckType(settingsArray[i]);
                        break;
                    case 8:
                        this.SettingsUtil_.SetGateCode(settingsArray[i]);
                        break;
                }
            }
        }

        #region 自動生成されたコード

        /// <summary>
        /// 必要なデザイナ変数です.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel TitlePanel;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Button QuitButton;
        private System.Windows.Forms.Label ScanSettingLabel;
        private System.Windows.Forms.Label ExpiredLabel;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです.
        /// このメソッドの内容をコード エディタで変更しないでください.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreenForm));
            this.TitlePanel = new System.Windows.Forms.Panel();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.QuitButton = new System.Windows.Forms.Button();
            this.ScanSettingLabel = new System.Windows.Forms.Label();
            this.ExpiredLabel = new System.Windows.Forms.Label();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            //
            // TitlePanel
            //
            this.TitlePanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.TitlePanel.Controls.Add(this.TitleLabel);
            this.TitlePanel.Controls.Add(this.QuitButton);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(638, 24);
            //
            // TitleLabel
            //
            this.TitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                    | System.Windows.Forms.AnchorStyles.Left)
                                    | System.Windows.Forms.AnchorStyles.Right)));
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.TitleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.TitleLabel.Location = new System.Drawing.Point(3, 4);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(608, 18);
            this.TitleLabel.Text = "Configurazione DTicket Scanner CE";
            this.TitleLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // QuitButton
            //
            this.QuitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.QuitButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.QuitButton.Location = new System.Drawing.Point(617, 2);
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Size = new System.Drawing.Size(20, 20);
            this.QuitButton.TabIndex = 0;
            this.QuitButton.TabStop = false;
            this.QuitButton.Text = "X";
            this.QuitButton.Click += new System.EventHandler(QuitButton_Click);
            //
            // ScanSettingLabel
            //
            this.ScanSettingLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ScanSettingLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.ScanSettingLabel.Location = new System.Drawing.Point(0, 24);
            this.ScanSettingLabel.Name = "ScanSettingLabel";
            this.ScanSettingLabel.Size = new System.Drawing.Size(638, 150);
            this.ScanSettingLabel.Text = "Scansiona nuove impostazioni\r\ntramite il tasto \"Scan\"";
            this.ScanSettingLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // ExpiredLabel
            //
            this.ExpiredLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ExpiredLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.ExpiredLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.ExpiredLabel.Location = new System.Drawing.Point(0, 355);
            this.ExpiredLabel.Name = "ExpiredLabel";
            this.ExpiredLabel.Size = new System.Drawing.Size(638, 100);
            this.ExpiredLabel.Text = "Attenzione\r\nLa tua configurazione è scaduta";
            this.ExpiredLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.ExpiredLabel.Visible = false;
            //
            // SplashScreenForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(224)), ((System.Byte)(255)));
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.ExpiredLabel);
            this.Controls.Add(this.ScanSettingLabel);
            this.Controls.Add(this.TitlePanel);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SplashScreenForm";
            this.Text = "DTicket Scanner CE";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closed += new EventHandler(SplashScreenForm_Closed);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


    }
}
