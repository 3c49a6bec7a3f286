/*
 * An internal enum of template match kinds, plus string constants: a digits-only regex, a
 * single-character regex and three template tokens.
 */
namespace Cyronex.ReportBuilder.Utils
{
	internal enum TTemplateKind
	{
		Start,
		End,
		Anywhere,
		Strict
	};

	internal static class TTConstants
	{
		public const string rexpAnyDigits = "^[0-9]*$";
		public const string rexpOneSynbol = ".";
		public const string tmplStar = "*";
		public const string tmplDash = "-";
		public const string tmplUnderscore = "X";

	}
}
