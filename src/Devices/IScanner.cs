/*
 * Contract for a lockable scanner that reports each read code together with a mode string.
 */
using System;

namespace DTicketScannerCE.Devices
{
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
