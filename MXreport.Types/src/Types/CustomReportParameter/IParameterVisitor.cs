/*
 * Visitor over report parameter kinds with one Visit overload each; adding a kind means adding an
 * overload here and in every implementer, such as ValueVisitor.
 */
namespace MXreport.Types.CustomReportParameter
{
    public interface IParameterVisitor
    {
        void Visit(DateSpanParameter dataSpan);
        void Visit(TimeSpanParameter timeSpan);
        void Visit(TimeStampParameter timeStamp);
        void Visit(StringParameter stringParameter);
        void Visit(UserListParameter usersListParameter);
        void Visit(ExtensionParameter extensionParameter);
        void Visit(PresencesParameter arg);
        void Visit(PresencesAgtParameter arg);
    }
}
