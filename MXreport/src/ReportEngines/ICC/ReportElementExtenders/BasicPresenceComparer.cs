namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    /// <summary>
    /// BasicPresence EnumComparer implementation.
    /// Clients see BasicPresences in certain order.
    /// </summary>
    internal class BasicPresenceComparer : System.Collections.Generic.IComparer<BasicPresence>
    {
        /// <summary>
        /// Priority is indexed by the presence's numeric value; any value beyond the table throws
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly int[] priority;

        /// <summary>
        /// constructor
        /// </summary>
        public BasicPresenceComparer()
        {
            priority = new int[] { 
                -10,
                  0,
                  0,
                  0,
                  0,
                  0,
                  0,
                  0,
                  1,
                  2,
                  0,
                 11,
            };
        }

        /// <summary>
        /// Compares two presences by their display priority.
        /// </summary>
        /// <param name="x">object1</param>
        /// <param name="y">object2</param>
        /// <returns>comparison result of their priorities</returns>
        public int Compare(BasicPresence x, BasicPresence y)
        {
            // Equal priorities compare as equal, so presences sharing priority 0 keep no fixed
            // order between them.
            return priority[(int)x].CompareTo(priority[(int)y]);
        }
    }
}
