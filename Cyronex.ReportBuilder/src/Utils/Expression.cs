/*
 * Turns a list of pattern pieces into one regular expression. Each piece becomes a TTerm subclass,
 * and Translate wraps every term's pattern in parentheses and joins them with '|', so a number
 * that matches any piece matches the whole.
 */
namespace Cyronex.ReportBuilder.Utils
{
    using System.Collections.Generic;

    internal class Expression
    {
        private List<TTerm> terms = new List<TTerm>();

        public void BuildExpression(List<string> termTexts)
        {
            terms.Clear();
            for (int i = 0; i < termTexts.Count; i++)
            {
                AddTermForText(termTexts[i]);
            }
        }

        private void AddTermForText(string sTermText)
        {
            // Wildcards are checked before '-', so '1X-5' becomes a TTemplate and is rejected
            // there; plain numbers become TAthom.
            if (sTermText.Contains("*") || sTermText.Contains("X"))
                terms.Add(new TTemplate(sTermText));
            else if (sTermText.Contains("-"))
                terms.Add(new TRange(sTermText));
            else
                terms.Add(new TAthom(sTermText));
        }

        public string Translate()
        {
            string result = string.Empty;
            for (int i = 0; i < terms.Count; i++)
            {
                if (string.IsNullOrEmpty(result))
                    result = string.Format("({0})", terms[i].Translate());
                else
                    result = string.Format("{0}|({1})", result, terms[i].Translate());
            }

            // With no terms, the result accepts any all-digit string, including the empty one.
            if (string.IsNullOrEmpty(result))
                result = "^[0-9]*$";
            return result;
        }
    }
}
