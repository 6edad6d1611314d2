// Sostituto dell'SDK dello scanner del Datalogic Memor X3 (datalogic.datacapture), un dispositivo
// che qui non c'è: solo i membri che MemorX3Scanner chiama. Il laser legge una riga dallo standard input.
using System;

namespace datalogic.datacapture
{
	public class ScannerEngine : IDisposable
	{
		public delegate void LaserEventHandler(ScannerEngine sender);
		public event LaserEventHandler GoodReadEvent;
		public int ScanTimeout;
		public bool ScannerEnabled;
		public string BarcodeDataAsText;
		public void Init()
		{
		}
		public void DeInit()
		{
		}
		public void EnableKeyboarEmulation(bool enable)
		{
		}
		public void PressTrigger()
		{
			// Legge ciò che il laser leggerebbe; a fine input non legge nulla.
			string Code = Console.In.ReadLine();
			if (Code == null)
				return;
			BarcodeDataAsText = Code;
			if (GoodReadEvent != null)
				GoodReadEvent(this);
		}
		public void ReleaseTrigger()
		{
		}
		public void Dispose()
		{
		}
	}

	public class Imager : ScannerEngine
	{
	}
}
