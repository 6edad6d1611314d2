/*
 * Two scan directions, IN and OUT, with values 10 and 20.
 */
namespace DTicketScannerCE.Devices
{
	public enum Mode
	{
		IN = 10,
		OUT = 20
	}
}
