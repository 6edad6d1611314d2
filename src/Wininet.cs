/*
 * P/Invoke declaration for the WinINet call that sets an option on an internet handle.
 */
using System;
using System.Runtime.InteropServices;

namespace DTicketScannerCE
{
	public static class Wininet
	{
		[DllImport("wininet.dll", SetLastError = true)]
		public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);
	}
}
