using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Cyronex.Utils;
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.Types.CustomReportXmlElements;
using MXreport.UI.TemplateElements;

namespace MXreport.Scheduler
{
    /// <summary>
    /// One report of a task: the template, the conditions of a .zrt template and the parameters of
    /// a custom (.frx) report. Its XML is both stored in the scheduler config and passed to
    /// MXreport.exe as --conditions.
    /// </summary>
    public class ReportConfig
    {
        public ReportConfig(Guid reportId, string reportPath)
        {
            ReportId = reportId;
            ReportPath = reportPath;
        }

        public Guid ReportId { get; private set; }
        public string ReportPath { get; set; }
        public bool IsCustomReport => ReportPath.EndsWith(GlobalConstants.CustomReportTemplateExt, StringComparison.OrdinalIgnoreCase);
        public ReportConditionCollection Conditions { get; } = new ReportConditionCollection();
        public ParameterCollection CustomReportParameters { get; set; } = new ParameterCollection();

        static readonly XmlSerializer paramsSerializer = new XmlSerializer(typeof(ParamsFakeNode));

        public XElement ToXElement()
        {
            var x = new XElement("report", new XAttribute("id", ReportId), new XAttribute("path", ReportPath),
                                 Conditions.Select(c => c.ToXElement()));
            // The parameters are stored as the <Param> entries of a report definition, so the
            // factory rebuilds them on load.
            if (CustomReportParameters.Parameters.Count == 0)
                return x;
            var node = new ParamsFakeNode() { Params = CustomReportParameters.Parameters.Values.Select(ToReportParameter).ToList() };
            var doc = new XDocument();
            using (var writer = doc.CreateWriter())
                paramsSerializer.Serialize(writer, node);
            x.Add(doc.Root);
            return x;
        }

        static ReportParameter ToReportParameter(Parameter p)
        {
            var type = new TypeVisitor();
            var value = new ValueVisitor();
            p.Accept(type);
            p.Accept(value);
            return new ReportParameter() { Name = p.Name, Type = type.Type, Caption = p.Caption, Value = value.Value, Display = p.DisplayUI, AuxiliaryList = p.AuxiliaryList?.Name };
        }

        /// <summary>
        /// Relative date spans of the parameters are resolved against today in tz; the auxiliary
        /// lists may be null where no schema is loaded (the service).
        /// </summary>
        public static ReportConfig FromXElement(XElement x, TimeZoneInfo tz, AuxiliaryLists auxiliaryLists)
        {
            Guid.TryParse(x.SafeAttribute("id"), out Guid id);
            var rc = new ReportConfig(id, x.SafeAttribute("path"));
            rc.Conditions.AddRange(x.Elements("condition").Select(ReportCondition.FromXElement));
            var xParams = x.Element(nameof(ParamsFakeNode));
            if (xParams != null)
            {
                var factory = new ParameterFactory(tz, auxiliaryLists);
                foreach (var p in ((ParamsFakeNode)paramsSerializer.Deserialize(xParams.CreateReader())).Params)
                    rc.CustomReportParameters.Add(factory.Create(p));
            }
            return rc;
        }
    }
}
