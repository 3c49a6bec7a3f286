using System;
using System.Linq;

namespace MXreport {
    /// <summary>
    /// Simple exception to throw from client code. Indicates General MXreport Exception.
    /// </summary>
    class MXreportGeneralException : Exception {
        /// <summary>
        /// The message is passed unchanged to the base exception and becomes its Message.
        /// </summary>
        public MXreportGeneralException( string message ) : base( message ) { }
    }
}
