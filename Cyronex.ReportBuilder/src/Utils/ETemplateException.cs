/*
 * Exception for invalid extension patterns; only this assembly can create it.
 */
namespace Cyronex.ReportBuilder.Utils
{
    using System;

    public class ETemplateException : ApplicationException
    {
        internal ETemplateException(string msg) : base(msg)
        {
        }
    }
}
