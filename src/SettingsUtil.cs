/*
 * Checks and stores the fields of a configuration string one at a time. Each Check method accepts
 * or rejects a raw field, and the matching Set method turns the same text into a typed call on the
 * wrapped Settings object. SplashScreenForm runs every Check before any Set, so the Set methods
 * silently skip values they do not recognise instead of reporting them. A null field throws rather
 * than failing a check. IsExpired parses a ddMMyyyy deadline and compares it with DateUtil.GetNow.
 */
using System;
using System.Globalization;

namespace DTicketScannerCE
{
    /// <summary>
    /// プロパティからの値の読込や書込などのユーティリティ.
    /// </summary>
    public class SettingsUtil
    {
        /// <summary>
        /// 設定値.
        /// </summary>
        private Settings Settings_;

        /// <summary>
		/// 設定値ユーティリティを初期化します.
        /// </summary>
        /// <param name="settings">設定値ユーティリティ</param>
        public SettingsUtil(Settings settings)
        {
            // Every Set method writes through this shared Settings instance; the class holds no
            // other state.
            this.Settings_ = settings;
        }

        /// <summary>
        /// 設定値の有効期限切れを判定.
        /// </summary>
        /// <param name="dateString">期限</param>
        /// <returns>判定結果.</returns>
        public bool IsExpired(String dateString)
        {
            const String DateFormat = "ddMMyyyy";

            // ParseExact throws FormatException if the text is not a real ddMMyyyy date, for
            // example one with day 32; the parsed result is midnight at the start of that day.
            DateTime deadLine = DateTime.ParseExact(
                dateString, DateFormat, CultureInfo.InvariantCulture);

            // The strict less-than means a deadline counts as expired from just after its own
            // midnight, so the last usable day is the day before it.
            return deadLine < DateUtil.GetNow();
        }
        /// <summary>
        /// ロックのチェック.
        /// </summary>
        /// <param name="locking">ロック</param>
        /// <returns>判定結果</returns>
        public bool CheckLocking(String locking)
        {
            bool result = false;
            // The length test is also covered by the switch, since an empty string matches no
            // case; only the exact upper-case words LOCK and UNLOCK pass.
            if (locking.Length > 0)
            {
                switch (locking)
                {
                    case "LOCK":
                    case "UNLOCK":
                        result = true;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 有効期限のチェック.
        /// </summary>
        /// <param name="deadline">期限</param>
        /// <returns>判定結果</returns>
        public bool CheckDeadLine(String deadline)
        {
            bool result = false;
            // Only the shape is checked here, eight ASCII digits; whether they form a real date is
            // left to IsExpired.
            if (deadline.Length == 8 && IsDigitsOnly(deadline))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// kHostに指定された値によるチェック.
        /// </summary>
        /// <param name="manualHost">使用するカスタムホスト名（0 着席しているホスト名、1 カスタムホスト名）</param>
        /// <param name="hostName">ホスト名</param>
        /// <returns>判定結果</returns>
        public bool CheckHost(String manualHost, String hostName)
        {
            bool result = false;

            // Both flags 0 and 1 need a non-empty host name; any other flag, or an empty name,
            // fails.
            if (manualHost.Length > 0)
            {
                switch (manualHost)
                {
                    case "0":
                    case "1"://カスタムHost
                        if (hostName.Length > 0)
                        {
                            result = true;
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// kLoginNameに指定された値によるチェック.
        /// </summary>
        /// <param name="loginName">ログインユーザー名</param>
        /// <returns>判定結果</returns>
        public bool CheckLoginName(String loginName)
        {
            bool result = false;
            // Any non-empty name passes, including one made only of spaces.
            if (loginName.Length > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// kFiscalに指定された値によるチェック.
        /// </summary>
        /// <param name="fiscal">モード（フィスカリあり　1、なし　10） </param>
        /// <returns>判定結果</returns>
        public bool CheckFiscal(String fiscal)
        {
            bool result = false;
            if (fiscal.Length > 0)
            {
                // Codes 1 and 10 are the only accepted values, the same pair UrlBuilder sends for
                // fiscal true and false.
                switch (fiscal)
                {
                    case "1":
                    case "10":
                        result = true;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// kCheckTypeに指定された値によるチェック.
        /// </summary>
        /// <param name="checkType">判定モード（オンライン：1、オフライン（期間 × 人数チェック）10、オフライン（期間のみ）100、
        ///                                   オフライン（ドリンク）200、オフライン（期間の入場回数）500）</param>
        /// <returns>判定結果</returns>
        public bool CheckCheckType(String checkType)
        {
            bool result = false;
            if (checkType.Length > 0)
            {
                // The five accepted codes are exactly the ones SetCheckType maps to CheckType
                // values.
                switch (checkType)
                {
                    case "1":
                    case "10":
                    case "100":
                    case "200":
                    case "500":
                        result = true;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// ロック情報をプロパティに設定.
        /// </summary>
        /// <param name="locking">ロック情報</param>
        public void SetLocking(String locking)
        {
            // Text other than LOCK or UNLOCK leaves the stored locking untouched.
            if (locking.Length > 0)
            {
                switch (locking)
                {
                    case "LOCK":
                        Settings_.SetLocking(true);
                        break;
                    case "UNLOCK":
                        Settings_.SetLocking(false);
                        break;
                }
            }
        }

        /// <summary>
        /// 有効期限をプロパティに設定.
        /// </summary>
        /// <param name="deadline">有効期限</param>
        public void SetDeadLine(String deadline)
        {
            // Repeats the CheckDeadLine shape test, so a malformed value is never stored.
            if (deadline.Length == 8 && IsDigitsOnly(deadline))
            {
                this.Settings_.SetDeadLine(deadline);
            }
        }

        /// <summary>
        /// ホスト名をプロパティに設定.
        /// </summary>
        /// <param name="usesCustomHostName">カスタムホスト名設定フラグ</param>
        /// <param name="hostName">ホスト名</param>
        public void SetHost(String usesCustomHostName, String hostName)
        {
            // An empty host name leaves both host settings unchanged.
            if (hostName.Length == 0)
            {
                return;
            }

            // Only the exact text 1 selects the custom host name. A flag of 0, or anything else,
            // clears the custom flag and stores the name as the listed host.
            if (usesCustomHostName == "1")
            {
                this.Settings_.SetUsesCustomHostName(true);
                this.Settings_.SetCustomHostName(hostName);
                return;
            }

            this.Settings_.SetUsesCustomHostName(false);
            this.Settings_.SetListedHostName(hostName);
        }

        /// <summary>
        /// ログインユーザー名をプロパティに設定.
        /// </summary>
        /// <param name="loginName">ログインユーザー名</param>
        public void SetLoginName(String loginName)
        {
            if (loginName.Length > 0)
            {
                this.Settings_.SetLoginName(loginName);
            }
        }

        /// <summary>
        /// フィスカリをプロパティに設定.
        /// </summary>
        /// <param name="fiscal">フィスカリ情報</param>
        public void SetFiscal(String fiscal)
        {
            if (fiscal.Length > 0)
            {
                switch (fiscal)
                {
                    case "1":
                        this.Settings_.SetFiscal(true);
                        break;
                    case "10":
                        this.Settings_.SetFiscal(false);
                        break;
                }
            }
        }

        /// <summary>
        /// 判定モードをプロパティに設定.
        /// </summary>
        /// <param name="checkType">判定モード</param>
        public void SetCheckType(String checkType)
        {
            // Each accepted code maps to one CheckType: 1 Validation, 10
            // PreValidationVerification, 100 PostValidationVerification, 200 DrinkValidation, 500
            // InfoSeasonTicketOrCard. Any other text changes nothing.
            if (checkType.Length > 0)
            {
                switch (checkType)
                {
                    case "1":
                        this.Settings_.SetCheckType(CheckType.Validation);
                        break;
                    case "10":
                        this.Settings_.SetCheckType(CheckType.PreValidationVerification);
                        break;
                    case "100":
                        this.Settings_.SetCheckType(CheckType.PostValidationVerification);
                        break;
                    case "200":
                        this.Settings_.SetCheckType(CheckType.DrinkValidation);
                        break;
                    case "500":
                        this.Settings_.SetCheckType(CheckType.InfoSeasonTicketOrCard);
                        break;
                }
            }
        }

        /// <summary>
        /// ゲートコードをプロパティに設定.
        /// </summary>
        /// <param name="gateCode">ゲートコード</param>
        public void SetGateCode(String gateCode)
        {
            // A comma marks a list: the whole text goes to SetGateCodes and the first entry
            // becomes the current gate code, so "A1,B2" stores the list "A1,B2" and the code "A1".
            // Without a comma, only the single code is set.
            if (gateCode.IndexOf(",") != -1)
            {
                this.Settings_.SetGateCodes(gateCode);
                this.Settings_.SetGateCode(gateCode.Split(',')[0]);
                return;
            }

            this.Settings_.SetGateCode(gateCode);
        }

        /// <summary>
        /// 文字列のフォーマットチェック.
        /// </summary>
        /// <param name="str">文字列</param>
        /// <returns>判定結果</returns>
        private bool IsDigitsOnly(String str)
        {
            foreach (char c in str)
            {
                // Only ASCII 0 to 9 pass, so full-width and other Unicode digits are rejected; an
                // empty string returns true.
                if (c < '0' || '9' < c)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
