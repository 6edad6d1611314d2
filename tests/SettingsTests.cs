/*
 * Checks how a typed settings code reaches storage and what SettingsUtil and Settings accept,
 * store, load and delete. Plain and AES-encrypted codes typed into the settings screen must leave
 * the same stored values, checked through a new Settings instance. Other tests cover when the
 * settings screen is needed, the accepted value lists, expiry, defaults after deletion, and a
 * scanner read set off by Space with standard input as the code source.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DTicketScannerCE.Devices.Datalogic;
using Xunit;

namespace DTicketScannerCE.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// Fiscal 10 and check type 100 load as false and PostValidationVerification, and from the
		/// gate list G1,G2 the single gate code is G1.
		/// </summary>
		const string Code = "UNLOCK_1_31122050_1_localhost_manager_10_100_G1,G2";

		public SettingsTests()
		{
			Wedge.InNewFolder();
		}

		static DialogResult TypeIntoSplashScreen(string code)
		{
			SplashScreenForm Splash = new SplashScreenForm(false);
			Assert.True(Splash.IsNeeded);
			DialogResult Result = DialogResult.None;
			// Returning null makes Wedge.Run skip Application.Run, so its timer ticks inside
			// ShowDialog's own loop and types the code there.
			Wedge.Run(() => { Result = Splash.ShowDialog(); Splash.Dispose(); return null; }, () => Wedge.Type(Splash, code));
			return Result;
		}

		static void AssertStored()
		{
			Settings Stored = new Settings();
			Assert.False(Stored.GetLocking());
			Assert.Equal("31122050", Stored.GetDeadLine());
			Assert.Equal("localhost", Stored.GetHostName());
			Assert.Equal("manager", Stored.GetLoginName());
			Assert.False(Stored.GetFiscal());
			Assert.Equal(CheckType.PostValidationVerification, Stored.GetCheckType());
			Assert.Equal("G1", Stored.GetGateCode());
			Assert.Equal("G1,G2", Stored.GetGateCodes());
		}

		[Fact]
		public void PlainCodeTypedIntoSplashScreenIsStored()
		{
			Assert.Equal(DialogResult.OK, TypeIntoSplashScreen(Code));
			AssertStored();
		}

		[Fact]
		public void EncryptedCodeTypedIntoSplashScreenIsStored()
		{
			using (Aes Aes = Aes.Create())
			{
				// La chiave di Security.cs; AES-CBC con PKCS7.
				Aes.Key = Encoding.UTF8.GetBytes("YOUR-16-BYTE-KEY");
				byte[] Plain = Encoding.UTF8.GetBytes(Code);
				// Aes defaults to CBC with PKCS7 padding and a random IV, so the IV travels with
				// the ciphertext.
				byte[] Cipher = Aes.CreateEncryptor().TransformFinalBlock(Plain, 0, Plain.Length);
				// Encrypted form: Base64 ciphertext, a colon, then the Base64 IV.
				Assert.Equal(DialogResult.OK, TypeIntoSplashScreen(Convert.ToBase64String(Cipher) + ":" + Convert.ToBase64String(Aes.IV)));
			}
			AssertStored();
		}

		[Fact]
		public void MemorX3ScannerReadsTheCodeInUscitaAfterSpace()
		{
			TextReader In = Console.In;
			string ScannedCode = null, ScannedMode = null;
			using (Form Owner = new Form())
			{
				MemorX3Scanner Scanner = new MemorX3Scanner(Owner);
				Scanner.Scanned += (code, mode) => { ScannedCode = code; ScannedMode = mode; };
				Scanner.Unlock();
				// The engine's PressTrigger reads one line from Console.In, so this input supplies
				// T123; finally restores the real input for later tests.
				Console.SetIn(new StringReader("T123\n"));
				try
				{
					Wedge.Press(Owner, Keys.Space, ' ');
				}
				finally
				{
					Console.SetIn(In);
				}
				Scanner.Dispose();
			}
			Assert.Equal("T123", ScannedCode);
			Assert.Equal("USCITA", ScannedMode);
		}

		[Fact]
		public void SplashScreenIsNeededOnlyWithoutValidStoredSettings()
		{
			SettingsUtil Util = new SettingsUtil(new Settings());
			SplashScreenForm Splash = new SplashScreenForm(false);
			Assert.True(Splash.IsNeeded);
			Splash.Dispose();

			Util.SetLoginName("manager");
			Splash = new SplashScreenForm(false);
			Assert.False(Splash.IsNeeded);
			Splash.Dispose();

			Util.SetDeadLine("01012020");
			Splash = new SplashScreenForm(false);
			Assert.True(Splash.IsNeeded);
			Label Expired = (Label)typeof(SplashScreenForm).GetField("ExpiredLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Splash);
			// Visible is checked while the dialog is shown, since a control on a form that is not
			// showing reports Visible as false.
			Wedge.Run(() => { Splash.ShowDialog(); Splash.Dispose(); return null; }, () => Assert.True(Expired.Visible));
		}

		[Fact]
		public void ChecksAcceptOnlyTheListedValues()
		{
			SettingsUtil Util = new SettingsUtil(new Settings());
			Assert.True(Util.CheckLocking("LOCK") && Util.CheckLocking("UNLOCK"));
			// Locking values are case sensitive: lock fails where LOCK passes.
			Assert.False(Util.CheckLocking("lock") || Util.CheckLocking(""));
			Assert.True(Util.CheckDeadLine("31122050"));
			// A deadline must be eight digits; seven digits, or a letter in place of one, fail.
			Assert.False(Util.CheckDeadLine("3112205") || Util.CheckDeadLine("3112205a"));
			Assert.True(Util.CheckHost("0", "h") && Util.CheckHost("1", "h"));
			// The host flag must be 0 or 1 and the host name non-empty.
			Assert.False(Util.CheckHost("2", "h") || Util.CheckHost("1", "") || Util.CheckHost("", "h"));
			Assert.True(Util.CheckLoginName("manager"));
			Assert.False(Util.CheckLoginName(""));
			// Fiscal takes only 1 or 10 of those tried, and check type each of the five CheckType
			// values.
			Assert.True(Util.CheckFiscal("1") && Util.CheckFiscal("10"));
			Assert.False(Util.CheckFiscal("100") || Util.CheckFiscal(""));
			foreach (string CheckType in new[] { "1", "10", "100", "200", "500" })
				Assert.True(Util.CheckCheckType(CheckType));
			Assert.False(Util.CheckCheckType("2") || Util.CheckCheckType(""));
		}

		[Fact]
		public void DeadLineExpiresOnTheDayAfter()
		{
			SettingsUtil Util = new SettingsUtil(new Settings());
			Assert.True(Util.IsExpired(DateTime.Now.AddDays(-1).ToString("ddMMyyyy")));
			Assert.False(Util.IsExpired(DateTime.Now.AddDays(1).ToString("ddMMyyyy")));
			// A malformed date throws FormatException instead of returning a result.
			Assert.Throws<FormatException>(() => Util.IsExpired("3112205a"));
		}

		[Fact]
		public void SettingsAreStoredLoadedAndDeleted()
		{
			SettingsUtil Util = new SettingsUtil(new Settings());
			Util.SetHost("0", "listed.example");
			Util.SetHost("1", "");
			Util.SetLocking("LOCK");
			Util.SetFiscal("10");
			Util.SetCheckType("500");
			Util.SetGateCode("G3");
			Settings Loaded = new Settings();
			Assert.Equal("listed.example", Loaded.GetHostName());
			Assert.True(Loaded.GetLocking());
			Assert.False(Loaded.GetFiscal());
			Assert.Equal(CheckType.InfoSeasonTicketOrCard, Loaded.GetCheckType());
			Assert.Equal("G3", Loaded.GetGateCodes());

			// After DeleteAll the instance is empty, yet a new Settings reports default values
			// rather than blanks.
			Loaded.DeleteAll();
			Assert.True(Loaded.IsEmpty());
			Loaded = new Settings();
			Assert.Equal("tickets.example", Loaded.GetHostName());
			Assert.Equal("31122050", Loaded.GetDeadLine());
			Assert.Equal(CheckType.Validation, Loaded.GetCheckType());
		}
	}
}
