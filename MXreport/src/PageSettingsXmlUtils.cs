using System.Drawing.Printing;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport
{
    /// <summary>
    /// &lt;PaperSize Name="A4" Width="827" Height="1169" RawKind="9"/&gt;, sizes in hundredths of
    /// an inch. A missing or empty element reads as null (the template then uses the defaults).
    /// </summary>
    public static class PaperSizeXmlUtils
    {
        public static PaperSize FromXElement(XElement x)
        {
            if (x == null || x.Attribute("Width") == null)
                return null;
            return new PaperSize(x.SafeAttribute("Name"), (int)x.Attribute("Width"), (int)x.Attribute("Height"))
            {
                RawKind = (int?)x.Attribute("RawKind") ?? 0
            };
        }

        public static XElement ToXElement(PaperSize p)
        {
            var x = new XElement("PaperSize");
            if (p != null)
                x.Add(new XAttribute("Name", p.PaperName), new XAttribute("Width", p.Width),
                    new XAttribute("Height", p.Height), new XAttribute("RawKind", p.RawKind));
            return x;
        }
    }

    /// <summary>
    /// &lt;Margins Left="50" Right="50" Top="50" Bottom="50"/&gt; in hundredths of an inch; a
    /// missing or empty element reads as null.
    /// </summary>
    public static class MarginsXmlUtils
    {
        public static Margins FromXElement(XElement x)
        {
            if (x == null || x.Attribute("Left") == null)
                return null;
            return new Margins((int)x.Attribute("Left"), (int)x.Attribute("Right"), (int)x.Attribute("Top"), (int)x.Attribute("Bottom"));
        }

        public static XElement ToXElement(Margins m)
        {
            var x = new XElement("Margins");
            if (m != null)
                x.Add(new XAttribute("Left", m.Left), new XAttribute("Right", m.Right),
                    new XAttribute("Top", m.Top), new XAttribute("Bottom", m.Bottom));
            return x;
        }
    }
}
