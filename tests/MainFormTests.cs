/*
 * Drives the main form end to end against the ticket server, typing into forms as the scanner's
 * keyboard input would. Each test starts in a fresh folder, types a settings code into the
 * settings screen the constructor opens, then runs its steps one timer tick apart while the forms
 * are live and checks the URL the browser shows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DTicketScannerCE.Devices;
using Microsoft.Win32;
using Xunit;

namespace DTicketScannerCE.Tests
{
	// Con il server dei biglietti sostituito in ascolto su 127.0.0.1 porta 80 (.ci/run lo avvia).
	public class MainFormTests
	{
		/// <summary>
		/// Fields are joined by underscores; the URLs below show its login name, fiscal and check
		/// type values of 1 and gate G1.
		/// </summary>
		const string Code = "UNLOCK_1_31122050_1_localhost_manager_1_1_G1";
		MainForm Main;

		public MainFormTests()
		{
			// A new working folder holds no stored settings, so the constructor opens the settings
			// screen.
			Wedge.InNewFolder();
		}

		// Come Program: il form principale, e nel suo schermo delle impostazioni il codice digitato.
		void Start(string code, params Action[] steps)
		{
			List<Action> Steps = new List<Action>();
			// Wedge.Run starts its timer before building MainForm, so this step fires inside the
			// modal settings screen the constructor is showing.
			Steps.Add(() => Wedge.Type(Wedge.Open<SplashScreenForm>(), code));
			Steps.AddRange(steps);
			Wedge.Run(() => Main = new MainForm(), Steps.ToArray());
		}
		System.Windows.Forms.WebBrowser Browser()
		{
			return (System.Windows.Forms.WebBrowser)Main.Controls["Browser"];
		}
		string Page()
		{
			return Browser().Url.ToString();
		}
		object Field(string name)
		{
			return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Main);
		}
		void Click(string text)
		{
			foreach (MenuItem Item in Main.Menu.MenuItems)
				if (Item.Text == text)
					Item.PerformClick();
		}

		[Fact]
		public void SettingsCodeOpensTheLoginPageThenTheLocationPage()
		{
			Start(Code, () =>
			{
				// Il server risponde alla pagina di accesso con quella del varco, aggiungendo Action.
				Assert.StartsWith("http://localhost/ca/index_mobile.aspx?ConfigLoginName=manager&ConfigFiscality=1&ConfigCheckType=1&ConfigGateCode=G1&DeviceId=", Page());
				Assert.EndsWith("&Action=SelectLocation", Page());
				Assert.True(((WebBrowser)Field("WebBrowser_")).IsLoggedIn());
			});
		}

		[Fact]
		public void TicketIsValidatedInIngressoAndAfterSpaceInUscita()
		{
			Start(Code,
				() => Wedge.Type(Main, "T100"),
				() =>
				{
					Assert.Contains("&Action=Execute&Data=T100&Mode=INGRESSO&", Page());
					// Space makes the next code go out in USCITA mode instead of INGRESSO.
					Wedge.Press(Main, Keys.Space, ' ');
					Wedge.Type(Main, "T200");
				},
				() => Assert.Contains("&Action=Execute&Data=T200&Mode=USCITA&", Page()));
		}

		[Fact]
		public void MenuChoosesTheLocationAndStartsANewSession()
		{
			Start(Code,
				() => Click("Varco"),
				() =>
				{
					Assert.Contains("&ConfigGateCode=G1&Action=SelectLocation&DeviceId=", Page());
					Click("Nuova sessione");
				},
				() => Assert.EndsWith("&Action=SelectLocation", Page()));
		}

		[Fact]
		public void ConfigurazioneMovesTheSessionToTheNewGate()
		{
			Start(Code,
				// Lo schermo delle impostazioni è modale: il passo seguente vi digita mentre è aperto.
				() => Main.BeginInvoke(new MethodInvoker(() => Click("Configurazione"))),
				() => Wedge.Type(Wedge.Open<SplashScreenForm>(), Code.Replace("G1", "G2")),
				() =>
				{
					Assert.Contains("&ConfigGateCode=G2&DeviceId=", Page());
					Assert.EndsWith("&Action=SelectLocation", Page());
					Wedge.Type(Main, "T300");
				},
				() => Assert.Contains("&ConfigGateCode=G2&Action=Execute&Data=T300&Mode=INGRESSO&", Page()));
		}

		[Theory]
		[InlineData("LOCK", true)]
		[InlineData("UNLOCK", false)]
		public void LockCodeLocksTheScannerWhileAPageLoads(string locking, bool lockedWhileLoading)
		{
			List<bool> Locked = new List<bool>();
			Start(Code.Replace("UNLOCK", locking),
				() =>
				{
					IScanner Scanner = (IScanner)Field("Scanner_");
					// Each handler records the scanner's state once per event of the T400 page
					// load, so the list must hold exactly two entries.
					Browser().Navigating += (sender, e) => Locked.Add(Scanner.IsLocked());
					Browser().DocumentCompleted += (sender, e) => Locked.Add(Scanner.IsLocked());
					Wedge.Type(Main, "T400");
				},
				() => Assert.Equal(new[] { lockedWhileLoading, false }, Locked));
		}

		[Fact]
		public void TweakWritesTheZoneValueAlsoWhereItIsMissing()
		{
			const string Zone = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
			using (RegistryKey Key = Registry.LocalMachine.CreateSubKey(Zone))
				Key.DeleteValue("1601", false);
			Platform.Tweak();
			using (RegistryKey Key = Registry.LocalMachine.OpenSubKey(Zone))
				Assert.Equal(0, Key.GetValue("1601"));
		}

		[Fact]
		public void IsLoginUrlOnlyOnTheLoginPage()
		{
			UrlBuilder Builder = new UrlBuilder("localhost", "manager", true, "G1", CheckType.Validation);
			// An extra query parameter after the login URL still counts as the login page.
			Assert.True(Builder.IsLoginUrl(new Uri(Builder.BuildLoginUrl() + "&refreshToken=1").ToString()));
			Assert.False(Builder.IsLoginUrl(new Uri(Builder.BuildLocationChoiceUrl()).ToString()));
		}
	}
}
