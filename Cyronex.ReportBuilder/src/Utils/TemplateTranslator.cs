/*
 * Converts a user's extension pattern, such as '100-199, 5*', into one regular expression after
 * checking its characters. Blank input gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyronex.ReportBuilder.Utils
{
    public class TemplateTranslator
    {
        public static string Translate(string sInput)
        {
            if (string.IsNullOrWhiteSpace(sInput))
            {
                return string.Empty;
            }
            CheckSymbols(sInput);
            // Upper-casing turns 'x' into the 'X' wildcard, and removing spaces lets ', ' separate
            // terms.
            List<string> expTextList = sInput.ToUpper().Replace(" ", "").Split(',').ToList<string>();
            Expression e = new Expression();
            e.BuildExpression(expTextList);
            return e.Translate();
        }

        private static void CheckSymbols(string sInput)
        {
            if (!sInput.All(c => "0123456789xX* -,".Contains(c)))
                throw new ETemplateException("Invalid character!");
        }
    }
}
