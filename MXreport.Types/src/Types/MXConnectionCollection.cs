/*
 * Holds the saved connections and converts them to and from a "connections" element with one
 * "item" child per connection.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace MXreport.Types
{
    public class MXConnectionCollection : List<MXConnection>
    {
        public static MXConnectionCollection FromXElement(XElement xConnections)
        {
            MXConnectionCollection list = new MXConnectionCollection();

            // A null element yields an empty collection, and only direct "item" children are read.
            if (xConnections != null)
            {
                foreach (XElement xConn in xConnections.Elements("item"))
                    list.Add(MXConnection.FromXElement(xConn));
            }

            return list;
        }


        public XElement ToXElement()
        {
            XElement xConnections = new XElement("connections");

            // Each ToXElement call reads ConnectionId, so any connection still without an id gets
            // one as it is saved.
            foreach (MXConnection conn in this)
                xConnections.Add(conn.ToXElement());

            return xConnections;
        }
    }
}
