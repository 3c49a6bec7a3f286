// Stands in for the maker's UI library (Cyronex.UI.TextHelper, Cyronex.UI.PerformanceAnalyzer): text
// layout conversions and a timing log used while drawing.
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI
{
    public static class TextHelper
    {
        public static StringAlignment TranslateAligment(HorizontalAlignment alignment)
        {
            return alignment == HorizontalAlignment.Left ? StringAlignment.Near
                : alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Center;
        }

        public static TextFormatFlags TranslateAligmentToFlag(HorizontalAlignment alignment)
        {
            return alignment == HorizontalAlignment.Left ? TextFormatFlags.Left
                : alignment == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter;
        }

        public static TextFormatFlags TranslateTrimmingToFlag(StringTrimming trimming)
        {
            switch (trimming)
            {
                case StringTrimming.EllipsisCharacter: return TextFormatFlags.EndEllipsis;
                case StringTrimming.EllipsisPath: return TextFormatFlags.PathEllipsis;
                case StringTrimming.EllipsisWord: return TextFormatFlags.WordEllipsis;
                case StringTrimming.Word: return TextFormatFlags.WordBreak;
            }
            return TextFormatFlags.Default;
        }
    }

    /// <summary>Sums the time spent between Start and Finish per name; written to the debug output.</summary>
    public static class PerformanceAnalyzer
    {
        private static readonly Dictionary<string, Stopwatch> watches = new Dictionary<string, Stopwatch>();

        [Conditional("DEBUG")]
        public static void Start(string name)
        {
            lock (watches)
            {
                Stopwatch watch;
                if (!watches.TryGetValue(name, out watch))
                    watches[name] = watch = new Stopwatch();
                watch.Start();
            }
        }

        [Conditional("DEBUG")]
        public static void Finish(string name)
        {
            lock (watches)
            {
                Stopwatch watch;
                if (watches.TryGetValue(name, out watch))
                {
                    watch.Stop();
                    Debug.WriteLine(string.Format("{0}: {1} ms in total", name, watch.ElapsedMilliseconds));
                }
            }
        }
    }
}
