using System;
using System.IO;
using System.Net.Sockets;
using System.Globalization;

namespace DTicketScannerCE
{
	public static class DateUtil
	{
		public static DateTime GetNow()
		{
			DateTime RetVal;
			try
			{
				// Il tentativo di accedere al server Time (via protocollo Daytime) può bloccarsi se il dispositivo non è entro la rete aziendale.
				TcpClient RemoteData = new TcpClient("time.example", 13);
				using (StreamReader Time = new StreamReader(RemoteData.GetStream()))
				{
					string DayTime = Time.ReadToEnd();
					// The 17 characters from index 7 must match the pattern below; a shorter reply
					// throws and falls back to the local clock.
					string CodedTime = DayTime.Substring(7, 17);
					// AssumeUniversal yields local time, like the fallback.
					RetVal = DateTime.ParseExact(CodedTime, "yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
				}
			}
			catch (Exception)
			{
				RetVal = DateTime.Now;
			}
			return RetVal;
		}
	}
}
