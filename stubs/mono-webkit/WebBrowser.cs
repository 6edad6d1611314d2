// Sostituto del motore del browser (un renderer), che il WebBrowser di Mono non ha in Debian.
// Mono lo carica con MONO_BROWSER_ENGINE=webkit: Go(url) scarica la pagina via HTTP seguendo i
// reindirizzamenti, ne mostra il testo nel controllo e lo scrive, con l'url finale, sullo standard output.
// Non interpreta né HTML né script; gli altri membri non fanno nulla.
using System;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	public class WebBrowser : IWebBrowser, INavigation
	{
		Label Page_;
		string Url_;
		public bool Load(IntPtr handle, int width, int height)
		{
			Page_ = new Label();
			Page_.Dock = DockStyle.Fill;
			Control.FromHandle(handle).Controls.Add(Page_);
			return true;
		}
		public void Go(string url)
		{
			if (LoadStarted != null)
				LoadStarted(this, new LoadStartedEventArgs(url, string.Empty));
			string Text = string.Empty;
			if (url.StartsWith("about:") == false)
			{
				// Un host che non risponde fa uscire l'errore da Navigate.
				HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(url);
				using (HttpWebResponse Response = (HttpWebResponse)Request.GetResponse())
				using (StreamReader Reader = new StreamReader(Response.GetResponseStream()))
				{
					url = Response.ResponseUri.ToString();
					Text = Regex.Replace(Reader.ReadToEnd(), "<[^>]*>", string.Empty).Trim();
				}
			}
			Url_ = url;
			Page_.Text = Text;
			Console.WriteLine(url);
			Console.WriteLine(Text);
			if (LoadCommited != null)
				LoadCommited(this, new LoadCommitedEventArgs(url));
			if (LoadFinished != null)
				LoadFinished(this, new LoadFinishedEventArgs(url));
		}
		public IDocument Document
		{
			get { return Url_ == null ? null : (IDocument)new DocumentProxy(Url_).GetTransparentProxy(); }
		}
		public INavigation Navigation
		{
			get { return this; }
		}

		// Il documento risponde solo con il suo url.
		class DocumentProxy : RealProxy
		{
			string Url_;
			public DocumentProxy(string url)
				: base(typeof(IDocument))
			{
				Url_ = url;
			}
			public override IMessage Invoke(IMessage message)
			{
				IMethodCallMessage Call = (IMethodCallMessage)message;
				// Every IDocument member except the Url getter returns null here, DOM accessors
				// included, whereas a real engine's document answers them from the loaded page.
				return new ReturnMessage(Call.MethodName == "get_Url" ? Url_ : null, null, 0, Call.LogicalCallContext, Call);
			}
		}

		public bool Initialized
		{
			get { return true; }
		}
		public IWindow Window
		{
			get { return null; }
		}
		public bool Offline { get; set; }
		public void Shutdown() { }
		public void FocusIn(FocusOption focus) { }
		public void FocusOut() { }
		public void Activate() { }
		public void Deactivate() { }
		public void Resize(int width, int height) { }
		public void Render(byte[] data) { }
		public void Render(string html) { }
		public void Render(string html, string uri, string contentType) { }
		public void ExecuteScript(string javascript) { }
		public bool CanGoBack
		{
			// No history is kept, so this is always false and HistoryCount stays zero, unlike a
			// real engine, which records pages visited through Go.
			get { return false; }
		}
		public bool CanGoForward
		{
			get { return false; }
		}
		public int HistoryCount
		{
			get { return 0; }
		}
		public bool Back() { return false; }
		public bool Forward() { return false; }
		public void Home() { }
		public void Reload() { }
		public void Reload(ReloadOption option) { }
		public void Stop() { }
		public void Go(int index) { }
		public void Go(int index, bool relative) { }
		public void Go(string url, LoadFlags flags) { }
		public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
		public event EventHandler Focus;
		public event CreateNewWindowEventHandler CreateNewWindow;
		public event AlertEventHandler Alert;
		public event LoadStartedEventHandler LoadStarted;
		public event LoadCommitedEventHandler LoadCommited;
		public event ProgressChangedEventHandler ProgressChanged;
		public event LoadFinishedEventHandler LoadFinished;
		public event StatusChangedEventHandler StatusChanged;
		public event SecurityChangedEventHandler SecurityChanged;
		public event ContextMenuEventHandler ContextMenuShown;
		public event NavigationRequestedEventHandler NavigationRequested;
	}
}
