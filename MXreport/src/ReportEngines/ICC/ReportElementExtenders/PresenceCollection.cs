/*
 * List of BasicPresence values that converts to and from a comma-separated string of enum
 * integers, with "*" standing for every presence except Total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyronex.Utils.Logger;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    class PresenceCollection : List<BasicPresence>
    {
        internal static readonly string strAll = "*";

        internal bool IsAll
        {
            get
            {
                // Only the count is compared, not which values are present.
                return Count == 12;
            }
            set
            {
                // Setting false does nothing; setting true replaces the contents.
                if (value == true)
                {
                    Clear();
                    AddRange(Enum.GetValues(typeof(BasicPresence)).Cast<BasicPresence>().Where(p => p != BasicPresence.Total));
                }
            }
        }

        internal bool IsTotalLoggedIn
        {
            get
            {
                foreach (var p in this)
                {
                    if (p == BasicPresence.LoggedOut) return false;
                }
                // Logged in means every presence except LoggedOut and Total: 11 entries, none of
                // them LoggedOut.
                return Count == 11;
            }
            set
            {
                if (value == true)
                {
                    Clear();
                    AddRange(Enum.GetValues(typeof(BasicPresence)).Cast<BasicPresence>()
                        .Where(p => p != BasicPresence.LoggedOut && p != BasicPresence.Total));
                }
            }
        }

        internal void Parse(string csv)
        {
            Clear();
            if(csv == strAll)
            {
                IsAll = true;
                return;
            }
            // "1, 3,,x" adds presences 1 and 3, skips the empty entry and logs x. Integers are
            // cast without checking that they are defined enum values.
            var parts = csv.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                int value;
                if (Int32.TryParse(part.Trim(), out value))
                {
                    this.Add((BasicPresence)value);
                }
                else
                {
                    Logger.Error("Unkown presence: " + part.Trim());
                }
            }
        }

        public override string ToString()
        {
            // The output is either "*" or the integers joined by commas, which Parse accepts back.
            if(IsAll)
            {
                return strAll;
            }
            var arr = this.Select(x => ((int)x).ToString()).ToArray();
            return String.Join(",", arr);
        }
    }
}
