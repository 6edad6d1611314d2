/*
 * Implements IScanner without any hardware. Every control method does nothing, IsLocked always
 * reports false, and Dispose just calls Restore.
 */
using System;

namespace DTicketScannerCE.Devices.Ixrodex
{
	public class TestScanner : IScanner
	{
		public event ScannedEventHandler Scanned;
		public TestScanner()
		{
		}
		public void Setup()
		{
		}
		public void Scan()
		{
		}
		public void Restore()
		{
		}
		public void Lock()
		{
		}
		public void Unlock()
		{
		}
		public bool IsLocked()
		{
			return false;
		}
		public void Dispose()
		{
			Restore();
		}
		/// <summary>
		/// When it runs, raises Scanned with the fixed code "test" and the string form of Mode.IN,
		/// but only if a handler is attached.
		/// </summary>
		void Laser_ScannedEvent(object sender)
		{
			// Solo per prova.
			if (Scanned != null)
				Scanned("test", Modes.String(Mode.IN));
		}
	}
}
