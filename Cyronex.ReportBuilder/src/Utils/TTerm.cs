/*
 * Turns single extension-pattern terms into regular-expression fragments. TAthom matches one
 * literal number, TTemplate handles a leading or trailing '*' and 'X' wildcards, and TRange
 * expands a 'low-high' span into alternations of digit classes. Each subclass checks its text in
 * its constructor and throws ETemplateException through CheckForError. Expression creates these
 * terms and joins their Translate results.
 */
namespace Cyronex.ReportBuilder.Utils
{
    using System;

    internal class TTerm
    {
        private string rawText = string.Empty;

        public string RawText
        {
            get { return rawText; }
            set { rawText = value; }
        }

        public TTerm(string sText)
        {
            RawText = sText;
        }

        public virtual string Translate() { return ""; }

        /// <summary>
        /// Subclass constructors chain these checks, so the first condition that holds decides the
        /// message.
        /// </summary>
        public void CheckForError(bool errorCondition, string sError)
        {
            if (errorCondition)
                throw new ETemplateException(sError);
        }
    }

    internal class TAthom : TTerm
    {
        internal TAthom(string sText)
            : base(sText)
        {
        }

        /// <summary>
        /// For example, '205' gives '^205$'.
        /// </summary>
        public override string Translate()
        {
            return string.Format("^{0}$", RawText);
        }

    }

    internal class TTemplate : TTerm
    {
        private string cleanText = string.Empty;
        private TTemplateKind templateKind;

        public string CleanText
        {
            get { return cleanText; }
            set { cleanText = value; }
        }

        public TTemplateKind TemplateKind
        {
            get { return templateKind; }
            set { templateKind = value; }
        }

        internal TTemplate(string sText)
            : base(sText)
        {
            // IndexOf returns -1 when there is no '*', so indexStar is 0 then and the text falls
            // through to Strict; a value of 1 means the first star is at position 0.
            int indexStar = RawText.IndexOf("*") + 1;
            int rawTextLength = RawText.Length;
            if (indexStar == 1) //* on first place.
            {
                TemplateKind = TTemplateKind.End;
                CleanText = RawText.Substring(1, rawTextLength - 1);
                // For example, '*12*' first becomes End with '12*'; the remaining star is in the
                // last place, so it becomes Anywhere with '12'.
                if (CleanText.Length > 0 && CleanText.IndexOf("*") == CleanText.Length - 1) // Don't cut when there is '*' on first and last position.
                {
                    TemplateKind = TTemplateKind.Anywhere;
                    CleanText = CleanText.Substring(0, CleanText.Length - 1);
                }
            }
            else if (indexStar == rawTextLength) // *on last place.
            {
                TemplateKind = TTemplateKind.Start;
                CleanText = RawText.Substring(0, RawText.Length - 1);
            }
            else // * in the middle or no * at all => exact extension number.
            {
                // For example, '1X3' is kept as is. A middle star, as in '1*3', also lands here
                // and is then rejected by the check below.
                TemplateKind = TTemplateKind.Strict;
                CleanText = RawText;
            }

            // Any star left after the ends are stripped, as in '1*3' or '*1*2', makes the template
            // invalid, and so does any '-'.
            CheckForError(CleanText.Contains("*"), string.Format("Template {0} is invalid. Template can not contain {1} in the middle", RawText, "*"));
            CheckForError(CleanText.Contains("-"), string.Format("Template {0} is invalid. Template can not contain {1} character", RawText, "-"));
        }

        public override string Translate()
        {
            string result = string.Empty;
            // 'X' becomes '.', which matches any single character. The TemplateTranslator
            // upper-cases its input, so a lower 'x' also ends up here. Results: Start '12*' gives
            // '^12', End '*12' gives '12$', Anywhere '*12*' gives '12', and Strict '1X3' gives
            // '^1.3$'.
            string cleanTranslatedText = CleanText.Replace("X", ".");
            switch (TemplateKind)
            {
                case TTemplateKind.Start:
                    result = "^" + cleanTranslatedText;
                    break;
                case TTemplateKind.End:
                    result = cleanTranslatedText + "$";
                    break;
                case TTemplateKind.Anywhere:
                    result = cleanTranslatedText;
                    break;
                case TTemplateKind.Strict:
                    result = string.Format("^{0}$", cleanTranslatedText);
                    break;
            }

            return result;
        }
    }

    internal class TRange : TTerm
    {
        private string rangeStart = string.Empty;
        private string rangeEnd = string.Empty;

        internal TRange(string sText)
            : base(sText)
        {
            long numEnd = 0;
            long numStart = 0;
            // Only the first '-' splits the text. For '1-2-3', rangeEnd is '2-3', and the parse
            // below fails.
            int minusPosition = RawText.IndexOf("-");

            rangeStart = RawText.Substring(0, minusPosition).Trim();
            rangeEnd = RawText.Substring(minusPosition + 1, RawText.Length - minusPosition - 1).Trim();

            // Both sides must parse as int; an empty side, as in '-5', also fails here and gets
            // the illegal-characters message.
            try
            {
                numStart = int.Parse(rangeStart);
                numEnd = int.Parse(rangeEnd);
            }
            catch
            {
                throw new ETemplateException(string.Format("Range {0} contains illegal characters or extension is too long.", RawText));
            }

            CheckForError(numStart > numEnd, string.Format("Range {0} is invalid. Starting extension must be lower than ending extension.", RawText));
            CheckForError(rangeStart.Length == 0, string.Format("Range {0} is invalid.", RawText));
            // Equal lengths let Translate walk both ends position by position; for example, '9-10'
            // is rejected here.
            CheckForError(rangeStart.Length != rangeEnd.Length, string.Format("Range {0} is invalid. Starting and ending extensions must have the same length.", RawText));
            CheckForError(rangeStart.Contains("-") || rangeEnd.Contains("-"), string.Format("Range {0} is invalid. It can not contain more than one \"{1}\".", RawText, "-"));
        }

        /// <summary>
        /// Copies the shared leading digits literally and hands the rest on. For example, '100-199'
        /// shares '1', leaves '00' to '99', and gives '^(1(0[0-9]|[1-8][0-9]|9[0-9]))$'. Equal ends
        /// such as '5-5' give '^(5)$'.
        /// </summary>
        public override string Translate()
        {
            string result = string.Empty;
            int i = 0;
            int length = rangeStart.Length;

            while (i < length && rangeStart[i] == rangeEnd[i])
            {
                result += rangeStart[i];
                i++;
            }

            if (i < length)
            {
                result += string.Format("({0})", TranslateNonMatchingRange(rangeStart.Substring(i, length - i), rangeEnd.Substring(i, length - i)));
            }
            result = string.Format("^({0})$", result);
            return result;
        }

        /// <summary>
        /// Adds a separator only after an existing branch, so the first branch never starts with
        /// '|'.
        /// </summary>
        private void AddPipe(ref string strToAdd)
        {
            if (!string.IsNullOrEmpty(strToAdd))
                strToAdd = strToAdd + "|";
        }

        /// <summary>
        /// part1 and part2 have equal length, and their first digits differ. The branches fall into
        /// three groups: from part1 up to the end of its leading-digit block, whole blocks for the
        /// leading digits in between, and from part2's leading digit up to part2. For example,
        /// '123' to '456' gives '12[3-9]|1[3-9][0-9]|[2-3][0-9]{2}|4[0-4][0-9]|45[0-6]', and '20'
        /// to '35' gives '2[0-9]|3[0-5]'.
        /// </summary>
        private string TranslateNonMatchingRange(string part1, string part2)
        {
            string result = string.Empty;
            string digitPattern;
            int n = part1.Length;
            int actualNum = 0;
            int otherNum = 0;

            // Walks part1 from its last digit leftwards. At step i, the digits above part1's digit
            // are covered, followed by i free trailing digits.
            for (int i = 0; i < n - 1; i++) // lat part.
            {
                if (i == 0)
                {
                    // When the last digit is 9, no [9-9] class is built; part1 itself is the
                    // branch, so '19' gives '19'.
                    if (int.Parse(part1[n - 1].ToString()) < 9) //don't cut when last character is '9'.
                    {
                        result = string.Format("{0}[{1}-9]", part1.Substring(0, n - 1), part1[n - 1]);
                    }
                    else
                    {
                        result = part1;
                    }
                }
                else
                {
                    actualNum = int.Parse(part1[n - i - 1].ToString());
                    // A 9 leaves no higher digit, so no branch is added; an 8 uses the single
                    // digit '9' instead of a class.
                    if (actualNum != 9)
                    {
                        if (actualNum == 8)
                            digitPattern = "9";
                        else
                            digitPattern = string.Format("[{0}-9]", actualNum + 1);

                        AddPipe(ref result);
                        result = string.Format("{0}{1}{2}[0-9]{{{3}}}", result, part1.Substring(0, n - i - 1), digitPattern, i);
                    }
                }
            }

            // Full blocks go only to leading digits strictly between the two first digits.
            // Adjacent ones, such as 2 and 3, add nothing here.
            if (n > 1)
            {
                actualNum = int.Parse(part1[0].ToString());
                otherNum = int.Parse(part2[0].ToString());
                if (actualNum + 1 == otherNum - 1)
                {
                    AddPipe(ref result);
                    result = string.Format("{0}{1}[0-9]{{{2}}}", result, actualNum + 1, n - 1);
                }
                else if (actualNum + 1 < otherNum - 1)
                {
                    AddPipe(ref result);
                    result = string.Format("{0}[{1}-{2}][0-9]{{{3}}}", result, actualNum + 1, otherNum - 1, n - 1);
                }
            }
            else
            {
                // One-digit parts become a single class, so '3' and '7' give '[3-7]'; both loops
                // are empty then.
                result = string.Format("[{0}-{1}]", part1, part2);
            }

            // Walks part2 from its second digit rightwards. Each nonzero digit adds a branch with
            // part2's prefix, a smaller digit and free trailing digits. The final position allows
            // 0 up to part2's last digit, and a trailing 0 gives part2 itself.
            for (int i = 0; i < n - 1; i++) // high part.
            {
                if (i == n - 2)
                {
                    AddPipe(ref result);
                    if (int.Parse(part2[n - 1].ToString()) > 0)// don't cut when last character is '0'.
                    {
                        result = string.Format("{0}{1}[0-{2}]", result, part2.Substring(0, n - 1), part2[n - 1].ToString());
                    }
                    else
                    {
                        result = string.Format("{0}{1}", result, part2);
                    }
                }
                else
                {
                    actualNum = int.Parse(part2[i + 1].ToString());
                    if (actualNum != 0)
                    {
                        if (actualNum == 1)
                        {
                            digitPattern = "0";
                        }
                        else
                        {
                            digitPattern = string.Format("[0-{0}]", actualNum - 1);
                        }

                        AddPipe(ref result);
                        result = string.Format("{0}{1}{2}[0-9]{{{3}}}", result, part2.Substring(0, i + 1), digitPattern, n - (i + 1) - 1);
                    }
                }
            }

            // '{1}' means a single repetition, so it is removed; for example, '[0-9]{1}' becomes
            // '[0-9]'.
            result = result.Replace("{1}", ""); // a bit of clean up.
            return result;
        }
    }
}
