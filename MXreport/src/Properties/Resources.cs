using System.Drawing;

namespace MXreport.Properties
{
    /// <summary>
    /// The program's images. The art is not in the repository: each one is a blank (transparent)
    /// 16x16 placeholder, a new Bitmap per call as a generated resource class returns.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// A new bitmap on every call, so the caller owns it and two reads never share an object.
        /// </summary>
        static Bitmap Blank() { return new Bitmap(16, 16); }

        /// <summary>
        /// All images are the same blank 16x16 bitmap; none can be told from another by its pixels.
        /// </summary>
        internal static Bitmap Call => Blank();
        internal static Bitmap Clock => Blank();
        internal static Bitmap ConditionsBreakGroup => Blank();
        internal static Bitmap ConditionsGroup => Blank();
        internal static Bitmap ConditionsGrouping => Blank();
        internal static Bitmap ConditionsSubgroup => Blank();
        internal static Bitmap DbError => Blank();
        internal static Bitmap Delete => Blank();
        internal static Bitmap Edit => Blank();
        internal static Bitmap Export => Blank();
        internal static Bitmap Import => Blank();
        internal static Bitmap Inbound_Call_Answered => Blank();
        internal static Bitmap Inbound_Call_Unanswered => Blank();
        internal static Bitmap Information => Blank();
        internal static Bitmap Internal_Call_Answered => Blank();
        internal static Bitmap Internal_Call_Unanswered => Blank();
        internal static Bitmap Locked => Blank();
        internal static Bitmap Minus => Blank();
        internal static Bitmap New => Blank();
        internal static Bitmap Open => Blank();
        internal static Bitmap Outbound_Call_Answered => Blank();
        internal static Bitmap Outbound_Call_Unanswered => Blank();
        internal static Bitmap Pencil => Blank();
        internal static Bitmap Plus => Blank();
        internal static Bitmap Preview => Blank();
        internal static Bitmap Refresh => Blank();
        internal static Bitmap Rename => Blank();
        internal static Bitmap ReportClone => Blank();
        internal static Bitmap Run => Blank();
        internal static Bitmap Save => Blank();
        internal static Bitmap Subtotal => Blank();
        internal static Bitmap Tick => Blank();
        internal static Bitmap Warning => Blank();
    }
}
