// Several files name the nested namespaces as CustomReportParameter.X / CustomReportXmlElements.X with only
// `using MXreport.Types;` in scope, which C# does not resolve; these aliases make those names work.
global using CustomReportParameter = MXreport.Types.CustomReportParameter;
global using CustomReportXmlElements = MXreport.Types.CustomReportXmlElements;
