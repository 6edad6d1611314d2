/*
 * Hosts the entry and exit control page and feeds it scanned codes. At construction the settings
 * screen may run first, and cancelling it ends the process; then stored settings are loaded, the
 * scanner is created for this form, and the browser wrapper starts a session with a URL builder
 * made from the settings. Scans reach the page only while logged in, and with the locking setting
 * on, each page load keeps scanner and browser locked from Navigating until DocumentCompleted.
 * Menu items pick a gate, restart the session, reconfigure or reset the device; closing the form
 * disposes the scanner.
 */
namespace DTicketScannerCE {
    using System;
    using System.Windows.Forms;
    using DTicketScannerCE.Devices;

    /// <summary>
    /// メイン画面.
    /// </summary>
    public class MainForm : Form {
        /// <summary>
        /// 設定値.
        /// </summary>
        private Settings Settings_;

        /// <summary>
        /// 入退場管理のページを表示するブラウザ.
        /// </summary>
        private WebBrowser WebBrowser_;

        /// <summary>
        /// チケット読取用のスキャナ.
        /// </summary>
        private IScanner Scanner_;

        /// <summary>
        /// メイン画面を初期化します.
        /// </summary>
        public MainForm() {
            this.InitializeComponent();

            // 必要ならユーザ設定画面を表示し、終了ボタンならアプリケーションを終了します.
            if (ShowSplashScreen(false) == false) {
                // Exit stops the process from inside the constructor, so the form is never shown.
                Environment.Exit(0);
            }
            // Created only after the settings screen closes, so it loads the values that screen
            // stored.
            this.Settings_ = new Settings();

            this.Scanner_ = Platform.CreateScanner(this);
            this.Scanner_.Scanned += new ScannedEventHandler(Scanner_Scanned);
            // The scanner starts unlocked; only a page load with the locking setting on locks it
            // again.
            this.Scanner_.Unlock();

            this.WebBrowser_ = new WebBrowser(this.Browser, this.CreateUrlBuilder());
            this.WebBrowser_.Navigating += new WebBrowser.NavigatingEventHandler(WebBrowser_Navigating);
            this.WebBrowser_.DocumentCompleted += new WebBrowser.DocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            this.WebBrowser_.StartNewSession();
        }

        /// <summary>
        /// ログイン中ならチケットを認証します.
        /// </summary>
        protected void Scanner_Scanned(string code, string mode) {
            // Codes scanned before login are dropped, not queued.
            if (this.WebBrowser_.IsLoggedIn()) {
                this.WebBrowser_.Validate(code, mode);
            }
        }

        /// <summary>
        /// 設定に従い、ページの読込中はスキャナとブラウザをロックします.
        /// </summary>
        protected void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            // Both handlers check the setting, so with locking off neither lock call is made and
            // scanning stays open during loads.
            if (this.Settings_.GetLocking()) {
                this.Scanner_.Lock();
                this.WebBrowser_.Lock();
            }
        }

        /// <summary>
        /// 設定に従い、ページの読込が終わればスキャナとブラウザのロックを解除します.
        /// </summary>
        protected void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            if (this.Settings_.GetLocking()) {
                this.Scanner_.Unlock();
                this.WebBrowser_.Unlock();
            }
        }

        /// <summary>
        /// 「Varco」で、ゲートを選択します.
        /// </summary>
        protected void LocationMenuItem_Click(Object sender, EventArgs e) {
            this.WebBrowser_.ChooseLocation();
        }

        /// <summary>
        /// 「Nuova sessione」で、新しいセッションを開始します.
        /// </summary>
        protected void NewSessionMenuItem_Click(Object sender, EventArgs e) {
            this.WebBrowser_.StartNewSession();
        }

        /// <summary>
        /// 「Configurazione」で、ユーザ設定画面を表示し、新しい設定値でセッションを開始します.
        /// </summary>
        protected void SettingsMenuItem_Click(Object sender, EventArgs e) {
            if (ShowSplashScreen(true)) {
                // A cancelled screen keeps the current Settings and URL builder; the builder is
                // rebuilt after Settings because it reads that field.
                this.Settings_ = new Settings();
                this.WebBrowser_.ChangeUrlBuilder(this.CreateUrlBuilder());
            }
            // ユーザ設定画面を閉じた後、スキャナの入力をメイン画面に戻します.
            this.Focus();
        }

        /// <summary>
        /// 「Ripristino」で、デバイスを工場出荷状態に戻します.
        /// </summary>
        protected void FactoryResetMenuItem_Click(Object sender, EventArgs e) {
            Platform.FactoryReset();
        }

        /// <summary>
        /// 終了時にスキャナをクリーンアップします.
        /// </summary>
        protected void MainForm_Closed(Object sender, EventArgs e) {
            // Returns early once the scanner has been disposed and cleared.
            if (this.Scanner_ == null) {
                return;
            }
            // A new delegate for the same method and target still removes the earlier
            // subscription.
            this.Scanner_.Scanned -= new ScannedEventHandler(Scanner_Scanned);
            this.Scanner_.Dispose();
            this.Scanner_ = null;
        }

        /// <summary>
        /// 必要ならユーザ設定画面を表示します.
        /// </summary>
        /// <returns>設定値が揃っていればtrue、終了ボタンならfalse</returns>
        private static bool ShowSplashScreen(bool forceNewConfig) {
            SplashScreenForm splashScreenForm = new SplashScreenForm(forceNewConfig);
            // With IsNeeded false the screen is never shown and the result counts as OK; startup
            // passes false, so valid stored settings skip it.
            DialogResult result = splashScreenForm.IsNeeded ? splashScreenForm.ShowDialog() : DialogResult.OK;
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            splashScreenForm.Dispose();
            return result == DialogResult.OK;
        }

        /// <summary>
        /// 設定値からURLビルダを作成します.
        /// </summary>
        private UrlBuilder CreateUrlBuilder() {
            return new UrlBuilder(
                this.Settings_.GetHostName(),
                this.Settings_.GetLoginName(),
                this.Settings_.GetFiscal(),
                this.Settings_.GetGateCode(),
                this.Settings_.GetCheckType());
        }

        #region 自動生成されたコード

        /// <summary>
        /// 必要なデザイナ変数です.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.MenuItem LocationMenuItem;
        private System.Windows.Forms.MenuItem NewSessionMenuItem;
        private System.Windows.Forms.MenuItem SettingsMenuItem;
        private System.Windows.Forms.MenuItem FactoryResetMenuItem;
        /// <summary>
        /// Tests find this control by its Name through the form's Controls collection.
        /// </summary>
        private System.Windows.Forms.WebBrowser Browser;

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
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.LocationMenuItem = new System.Windows.Forms.MenuItem();
            this.NewSessionMenuItem = new System.Windows.Forms.MenuItem();
            this.SettingsMenuItem = new System.Windows.Forms.MenuItem();
            this.FactoryResetMenuItem = new System.Windows.Forms.MenuItem();
            this.Browser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            //
            // MainMenu
            //
            this.MainMenu.MenuItems.Add(this.LocationMenuItem);
            this.MainMenu.MenuItems.Add(this.NewSessionMenuItem);
            this.MainMenu.MenuItems.Add(this.SettingsMenuItem);
            this.MainMenu.MenuItems.Add(this.FactoryResetMenuItem);
            //
            // LocationMenuItem
            //
            this.LocationMenuItem.Text = "Varco";
            this.LocationMenuItem.Click += new System.EventHandler(LocationMenuItem_Click);
            //
            // NewSessionMenuItem
            //
            this.NewSessionMenuItem.Text = "Nuova sessione";
            this.NewSessionMenuItem.Click += new System.EventHandler(NewSessionMenuItem_Click);
            //
            // SettingsMenuItem
            //
            this.SettingsMenuItem.Text = "Configurazione";
            this.SettingsMenuItem.Click += new System.EventHandler(SettingsMenuItem_Click);
            //
            // FactoryResetMenuItem
            //
            this.FactoryResetMenuItem.Text = "Ripristino";
            this.FactoryResetMenuItem.Click += new System.EventHandler(FactoryResetMenuItem_Click);
            //
            // Browser
            //
            this.Browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Browser.Location = new System.Drawing.Point(0, 0);
            this.Browser.Name = "Browser";
            this.Browser.Size = new System.Drawing.Size(638, 455);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.Browser);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.Menu = this.MainMenu;
            this.Name = "MainForm";
            this.Text = "DTicket Scanner CE";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closed += new EventHandler(MainForm_Closed);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
