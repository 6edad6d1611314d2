// Sostituto dell'utilità del dispositivo Honeywell (HSM.Embedded.Utility), che qui non c'è:
// il ripristino alle impostazioni di fabbrica è del dispositivo, quindi si limita a dirlo.
using System;

namespace HSM.Embedded.Utility
{
	public static class UtilMethods
	{
		public static void FactoryReset()
		{
			Console.WriteLine("Ripristino del dispositivo alle impostazioni di fabbrica.");
		}
	}
}
