/*
 * P/Invoke declarations for the multimedia timer calls that request and then release a minimum
 * timer resolution in milliseconds.
 */
using System;
using System.Runtime.InteropServices;

namespace DTicketScannerCE
{
	public static class Mmtimer
	{
		[DllImport("mmtimer.dll", SetLastError = true)]
		public static extern UInt32 timeBeginPeriod(UInt32 uPeriod);

		[DllImport("mmtimer.dll", SetLastError = true)]
		public static extern UInt32 timeEndPeriod(UInt32 uPeriod);
	}
}
