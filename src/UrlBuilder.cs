/*
 * Builds the web addresses the app opens on the host: login, location choice, validation of a
 * scanned code, logout and a test address. All of them use the same five configuration values
 * fixed at construction. Each address gets the platform device id and then a fresh random Guid
 * appended, so repeated calls return different strings. IsLoginUrl compares an address with a
 * newly built login address after stripping those varying tails.
 */
using System;

namespace DTicketScannerCE
{
    /// <summary>
    /// URLビルダ.
    /// </summary>
    public class UrlBuilder
    {
        #region プロパティ

        /// <summary>
        /// ホスト名.
        /// </summary>
        readonly String HostName_;

        /// <summary>
        /// ログイン名.
        /// </summary>
        readonly String LoginName_;

        /// <summary>
        /// フィスカリ.
        /// </summary>
        readonly Int32 Fiscality_;

        /// <summary>
        /// CheckType.
        /// </summary>
        readonly String CheckType_;

        /// <summary>
        /// ゲートコード（カンマ区切り）.
        /// </summary>
        readonly String GateCode_;

        #endregion

        /// <summary>
        /// URLビルダを初期化します.
        /// </summary>
        /// <param name="hostName">ホスト名</param>
        /// <param name="loginName">ログイン名</param>
        /// <param name="fiscal">フィスカリ</param>
        /// <param name="gateCode">ゲートコード</param>
        /// <param name="checkType">CheckType</param>
        public UrlBuilder(
            String hostName,
            String loginName,
            bool fiscal,
            String gateCode,
            CheckType checkType)
            : this()
        {
            this.HostName_ = hostName;
            this.LoginName_ = loginName;

            if (fiscal == true)
            {
                // The fiscal flag becomes the numeric code 1 or 10, the same codes SettingsUtil
                // accepts for it.
                this.Fiscality_ = 1;
            }
            else
            {
                this.Fiscality_ = 10;
            }
            this.GateCode_ = gateCode;
            // The check type is sent as the enum's integer value, not its name.
            this.CheckType_ = ((int)checkType).ToString();
        }

        /// <summary>
        /// Login用のURLを取得.
        /// </summary>
        /// <returns>Login用URL</returns>
        public String BuildLoginUrl()
        {
            const String uriFormat = "http://{0}/ca/login_mobile.aspx?ConfigLoginName={1}&ConfigFiscality={2}&ConfigCheckType={3}&ConfigGateCode={4}";

            // String.Format inserts the values verbatim with no URL escaping, so a gate code list
            // such as A1,B2 appears with its comma.
            String url = String.Format(
                uriFormat, this.HostName_, this.LoginName_, this.Fiscality_, this.CheckType_, this.GateCode_);

            return AddGuid(AddDeviceId(url));
        }

        /// <summary>
        /// Location選択用のURLを取得.
        /// </summary>
        /// <returns>Location選択用URL</returns>
        public String BuildLocationChoiceUrl()
        {
            const String uriFormat = "http://{0}/ca/index_mobile.aspx?ConfigLoginName={1}&ConfigFiscality={2}&ConfigCheckType={3}&ConfigGateCode={4}&Action=SelectLocation";

            String url = String.Format(
                uriFormat, this.HostName_, this.LoginName_, this.Fiscality_, this.CheckType_, this.GateCode_);

            return AddGuid(AddDeviceId(url));
        }

        /// <summary>
        /// 認証用のURLを取得.
        /// </summary>
        /// <param name="code">認証データ</param>
        /// <param name="mode">判定種類</param>
        /// <returns>認証用URL</returns>
        public String BuildValidateUrl(String code, String mode)
        {
            const String uriFormat = "http://{0}/ca/index_mobile.aspx?ConfigLoginName={1}&ConfigFiscality={2}&ConfigCheckType={3}&ConfigGateCode={4}&Action=Execute&Data={5}&Mode={6}";

            String url = String.Format(
                uriFormat, this.HostName_, this.LoginName_, this.Fiscality_, this.CheckType_, this.GateCode_,
                           code, mode);

            // Code and mode come before DeviceId and Guid, so those two always end the address.
            return AddGuid(AddDeviceId(url));
        }

        /// <summary>
        /// ログアウト用のURLを取得.
        /// </summary>
        /// <returns>ログアウト用URL</returns>
        public String BuildLogoutUrl()
        {
            const String uriFormat = "http://{0}/ca/logout.aspx?ConfigLoginName={1}&ConfigFiscality={2}&ConfigCheckType={3}&ConfigGateCode={4}";

            String url = string.Format(
                uriFormat, this.HostName_, this.LoginName_, this.Fiscality_, this.CheckType_, this.GateCode_);

            return AddGuid(AddDeviceId(url));
        }

        /// <summary>
        /// テスト用URLを取得.
        /// </summary>
        /// <param name="code"></param>
        /// <returns>テスト用URL</returns>
        public String BuildTestUrl(String code)
        {
            String url = String.Format(
                "http://test.scanner-service.example/DTicketScannerCE/validate_1.asp?code={0}", code);
            return AddGuid(AddDeviceId(url));
        }

        /// <summary>
        /// ログイン用のURLかを判定.
        /// </summary>
        /// <param name="url"></param>
        /// <returns>判定結果</returns>
        public bool IsLoginUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            // Both sides are lowercased and cut at the last refreshToken marker, then at the last
            // Guid marker, which drops everything from each marker on. For example, an address
            // ending in &DeviceId=X&Guid=g&refreshToken=t is cut to end at &DeviceId=X, matching a
            // fresh login address cut the same way.
            return RemoveParameter(RemoveRefreshToken(url.ToLower()), "&Guid=") ==
                   RemoveParameter(RemoveRefreshToken(BuildLoginUrl()).ToLower(), "&Guid=");
        }
        #region private

        private string AddDeviceId(string url)
        {
            // Appended with an ampersand, so the input must already carry a query string, which
            // every format here does.
            return string.Format("{0}&DeviceId={1}", url, Platform.DEVICE_ID);
        }

        private string AddGuid(string url)
        {
            // A new Guid is generated on each call.
            return string.Format("{0}&Guid={1}", url, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// URLからリフレッシュトークンを除去.
        /// </summary>
        /// <param name="url">リフレッシュトークンが存在するURL</param>
        /// <returns>除去後のURL</returns>
        private string RemoveRefreshToken(string url)
        {
            return RemoveParameter(url, "&refreshToken=");
        }

        /// <summary>
        /// URLからパラメータ以降を除去.
        /// </summary>
        /// <param name="url">パラメータが存在するURL</param>
        /// <param name="parameter">除去するパラメータ</param>
        /// <returns>除去後のURL</returns>
        private string RemoveParameter(string url, string parameter)
        {
            // LastIndexOf with an ignore-case comparison finds the marker in any case, and
            // Substring drops the marker and everything after it, not only that one parameter.
            int index = url.LastIndexOf(parameter, StringComparison.InvariantCultureIgnoreCase);
            if (index < 0)
            {
                // Without the marker, the address is returned unchanged.
                return url;
            } 
            return url.Substring(0, index);
        }

        // Do not use the no-argument constructor.
        private UrlBuilder() { }

        #endregion
    }
}
