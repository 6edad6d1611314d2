using System;
using System.Runtime.InteropServices;
using DTicketScannerCE.Devices;
using DTicketScannerCE.Devices.Ixrodex;

namespace DTicketScannerCE
{
	public enum CheckType
	{
		Validation = 1,
		PreValidationVerification = 10,
		PostValidationVerification = 100,
		DrinkValidation = 200,
		InfoSeasonTicketOrCard = 500
	}

	public static class Mmtimer
	{
		[DllImport("mmtimer.dll", SetLastError = true)]
		public static extern UInt32 timeBeginPeriod(UInt32 uPeriod);

		[DllImport("mmtimer.dll", SetLastError = true)]
		public static extern UInt32 timeEndPeriod(UInt32 uPeriod);
	}

	public static class Wininet
	{
		[DllImport("wininet.dll", SetLastError = true)]
		public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);
	}
}

namespace DTicketScannerCE.Devices
{
	public enum Mode
	{
		IN = 10,
		OUT = 20
	}

	public interface IScanner : IDisposable
	{
		event ScannedEventHandler Scanned;
		void Setup();
		void Restore();
		void Lock();
		void Unlock();
		bool IsLocked();
	}
	public delegate void ScannedEventHandler(string code, string mode);
}
