/*
 * Five ticket check kinds, valued as the numbers the settings code carries.
 */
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
}
