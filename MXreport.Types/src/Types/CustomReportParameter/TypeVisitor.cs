/*
 * Maps each concrete report parameter class to its type string from ParameterFactory.Constants.
 * Each Visit overload takes one parameter class and stores the matching constant in Type without
 * reading its argument, so the result depends only on which overload is chosen.
 */
using System;

namespace MXreport.Types.CustomReportParameter
{
    /// <summary>
    /// Reports the factory type name of a visited parameter; Type stays null until a visit.
    /// </summary>
    public class TypeVisitor : IParameterVisitor
    {
        /// <summary>
        /// Each Visit call overwrites this, so a reused visitor reports only the most recently
        /// visited parameter.
        /// </summary>
        public string Type { get; private set; }

        public TypeVisitor()
        {
            Type = null;
        }

        public void Visit(DateSpanParameter dataSpan)
        {
            Type = ParameterFactory.Constants.DateSpan.Type;
        }

        public void Visit(TimeSpanParameter timeSpan)
        {
            Type = ParameterFactory.Constants.TimeSpan.Type;
        }

        public void Visit(TimeStampParameter timeStamp)
        {
            Type = ParameterFactory.Constants.TimeStamp.Type;
        }

        public void Visit(StringParameter stringParameter)
        {
            Type = ParameterFactory.Constants.String.Type;
        }

        public void Visit(UserListParameter userListParameter)
        {
            Type = ParameterFactory.Constants.UserList.Type;
        }

        public void Visit(ExtensionParameter extensionParameter)
        {
            Type = ParameterFactory.Constants.Extension.Type;
        }

        /// <summary>
        /// The constant names differ from the class names here: this overload reports the
        /// PresencesList type, and the one below reports PresencesAgtList.
        /// </summary>
        public void Visit(PresencesParameter arg)
        {
            Type = ParameterFactory.Constants.PresencesList.Type;
        }

        public void Visit(PresencesAgtParameter arg)
        {
            Type = ParameterFactory.Constants.PresencesAgtList.Type;
        }
    }
}
