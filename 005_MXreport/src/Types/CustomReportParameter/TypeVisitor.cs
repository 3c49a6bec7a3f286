using System;

namespace MXreport.Types.CustomReportParameter
{
    /// <summary>
    /// Reports the factory type name of a visited parameter; Type stays null until a visit.
    /// </summary>
    public class TypeVisitor : IParameterVisitor
    {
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

        public void Visit(PresencesParameter arg)
        {
            // Both presence kinds report "Presences", which is not either factory type name, so
            // this Type cannot be fed back to the factory.
            Type = "Presences";
        }

        public void Visit(PresencesAgtParameter arg)
        {
            Type = "Presences";
        }
    }
}
