namespace DTicketScannerCE {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// メイン画面.
    /// </summary>
    public class MainForm : Form {
        /// <summary>
        /// メイン画面を初期化します.
        /// </summary>
        public MainForm() {
            this.InitializeComponent();

            // 必要ならユーザ設定画面を表示し、終了ボタンならアプリケーションを終了します.
            SplashScreenForm splashScreenForm = new SplashScreenForm(false);
            DialogResult result = splashScreenForm.IsNeeded ? splashScreenForm.ShowDialog() : DialogResult.OK;
            splashScreenForm.Dispose();
            if (result != DialogResult.OK) {
                Application.Exit();
                return;
            }
        }

        #region 自動生成されたコード

        /// <summary>
        /// 必要なデザイナ変数です.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.Name = "MainForm";
            this.Text = "DTicket Scanner CE";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
