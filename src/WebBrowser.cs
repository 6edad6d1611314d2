/*
 * Wraps a Windows Forms WebBrowser control and drives it with addresses produced by a UrlBuilder.
 * The IsBusy_ flag serialises navigations: Navigate first waits for it to clear while pumping the
 * message loop, and it is cleared when DocumentCompleted fires or when navigation throws.
 * Navigating and DocumentCompleted from the control are forwarded to this class's own events.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace DTicketScannerCE
{
	public class WebBrowser
	{
		System.Windows.Forms.WebBrowser Browser_;
		UrlBuilder UrlBuilder_;
		bool IsBusy_;
		/// <summary>
		/// Chains to the private constructor so that IsBusy_ starts false before the control is
		/// configured and its handlers are attached.
		/// </summary>
		public WebBrowser(System.Windows.Forms.WebBrowser browser, UrlBuilder urlBuilder)
			: this()
		{
			Browser_ = browser;
			UrlBuilder_ = urlBuilder;
			Browser_.Url = new Uri("about:blank");
			Browser_.ScriptErrorsSuppressed = true;
			Browser_.Navigating += new WebBrowserNavigatingEventHandler(Browser_Navigating);
			Browser_.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(Browser_DocumentCompleted);
			Browser_.Visible = true;
		}
		public void StartNewSession()
		{
			// Tronca le precedenti diatribe col cliente in memoria e cookie.
			// Di fatto cattura e cancella (option 42) i cookie della sessione mentre la sessione appartiene al thread che deve essere avviato (IE per CE).
			Wininet.InternetSetOption(IntPtr.Zero, 42, IntPtr.Zero, 0);
			// Avvia una pagina d'accesso. Senza la precedente precauzione, potrebbe entrare nella pagina di selezione varco.
			Navigate(UrlBuilder_.BuildLoginUrl());
		}
		/// <summary>
		/// Swapping the builder restarts the session, so the next page shown is the login page of
		/// the new builder.
		/// </summary>
		public void ChangeUrlBuilder(UrlBuilder newUrlBuilder)
		{
			UrlBuilder_ = newUrlBuilder;
			StartNewSession();
		}
		public void ChooseLocation()
		{
			Navigate(UrlBuilder_.BuildLocationChoiceUrl());
		}
		public void Validate(string code, string mode)
		{
			Navigate(UrlBuilder_.BuildValidateUrl(code, mode));
		}
		/// <summary>
		/// The login state is inferred only from whether the current address is recognised as the
		/// login address.
		/// </summary>
		public bool IsLoggedIn()
		{
			return UrlBuilder_.IsLoginUrl(GetUrl()) == false;
		}
		public void Lock()
		{
		}
		public void Unlock()
		{
		}
		public delegate void DocumentCompletedEventHandler(object sender, WebBrowserDocumentCompletedEventArgs e);
		public event NavigatingEventHandler Navigating;
		public delegate void NavigatingEventHandler(object sender, WebBrowserNavigatingEventArgs e);
		public event DocumentCompletedEventHandler DocumentCompleted;
		WebBrowser()
		{
			IsBusy_ = false;
		}
		string GetUrl()
		{
			return Browser_.Url == null ? string.Empty : Browser_.Url.ToString();
		}
		/// <summary>
		/// If building the Uri or starting navigation throws, IsBusy_ is reset. Otherwise every
		/// later Navigate would loop forever in WaitWhileBusy.
		/// </summary>
		void Navigate(string url)
		{
			WaitWhileBusy();
			IsBusy_ = true;
			try
			{
				Browser_.Navigate(new Uri(url));
			}
			catch
			{
				IsBusy_ = false;
				MessageBox.Show("Impossibile accedere all'url del controllo accessi. Si consiglia di verificare e correggere il nome di host tramite la scheda di configurazione.");
			}
		}
		void ShowMessage(string message)
		{
			// Going through Navigate makes it wait for any pending page before the document text
			// is replaced.
			Navigate("about:blank");
			Browser_.DocumentText = BuildMessagePage(message);
		}
		/// <summary>
		/// Polls every 100 ms. Application.DoEvents lets the control raise DocumentCompleted on the
		/// UI thread, and that is what ends the loop.
		/// </summary>
		void WaitWhileBusy()
		{
			while (IsBusy_)
			{
				Thread.Sleep(100);
				Application.DoEvents();
			}
		}
		string BuildMessagePage(string message)
		{
			const string MessagePage =
@"
<html>
  <head>
    <title>Messaggio</title>
  </head>
  <body style=""margin:0px;padding:0px;"" scroll=""no"">
    <table width=""100%"" height=""100%"" cellspacing=""0"" cellpadding=""0"">
      <tr>
        <td align=""center"" valign=""center""><b>{0}<b></td>
      </tr>
    </table>
  </body>
</html>";
			return string.Format(MessagePage, message);
		}
		void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			if (Navigating != null)
				Navigating(sender, e);
		}
		/// <summary>
		/// Clearing IsBusy_ here is what releases a Navigate call waiting in WaitWhileBusy.
		/// </summary>
		void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (DocumentCompleted != null)
				DocumentCompleted(sender, e);
			IsBusy_ = false;
		}
	}
}
