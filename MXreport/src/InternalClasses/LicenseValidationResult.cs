/*
 * Lists three outcomes of a license check: verified, license error or database error.
 */
namespace MXreport.InternalClasses {
	public enum LicenseValidationResult {
		LicenseVerified,
		LicenseError,
		DatabaseError
	}
}
