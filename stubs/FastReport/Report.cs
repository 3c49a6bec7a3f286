// Stand-in for the FastReport report engine: the report (load/save of the .frx layout, data,
// parameters, preparation into PreparedPages of text cells).
//
// The .frx subset read by Load (and written by Save):
//   <Report>                                  root; attributes set report properties by name
//     <Styles><Style Name=".." Font="Arial, 10pt, style=Bold" TextColor="Red" FillColor=".." Border.Lines="All" Border.Color=".."/></Styles>
//     <Dictionary><Parameter Name=".." Value=".."/></Dictionary>   (other Dictionary entries are ignored: data comes from RegisterData)
//     <ReportPage Name=".." PaperWidth/PaperHeight/*Margin (mm) Landscape=..>
//       bands: <ReportTitleBand>, <PageHeaderBand>, <DataBand DataSource="table name"> (a nested <DataBand> is a detail band),
//              <GroupHeaderBand Condition="[t.c]"><DataBand ../></GroupHeaderBand>, <ReportSummaryBand>, <PageFooterBand>
//       objects in bands: <TextObject Name= Text= Left= Top= Width= Height= Style= HorzAlign= Font=..>, <CheckBoxObject>,
//              <SubreportObject ReportPage="page name">, <MSChartObject DataSource=..>,
//              <TableObject><TableColumn Width= AutoSize=/>..<TableRow Height=><TableCell Text= ColSpan= RowSpan=/>..</TableRow></TableObject>
// Every element is the class of that name; every attribute sets the property of that name (dotted names set
// properties of Border/Hyperlink), converted from its invariant string. Other elements and attributes are skipped.
// Texts may hold expressions: [table.Column] (the current row of a registered table), [Parameter], [Page#],
// [TotalPages#], [Date].
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using FastReport.Data;
using FastReport.Engine;
using FastReport.Format;
using FastReport.Preview;

namespace FastReport
{
    /// <summary>One row of printed text cells; IsData marks rows printed by data bands.</summary>
    public class PreparedRow
    {
        public string[] Cells { get; set; }
        public bool IsData { get; set; }
        internal float Height { get; set; }
        internal BandBase Band { get; set; }
    }

    public class PreparedPage
    {
        public List<PreparedRow> Rows { get; } = new List<PreparedRow>();
    }

    public class Report : Base, IParent, IDisposable
    {
        static readonly Regex Expression = new Regex(@"\[([^\[\]]+)\]");
        internal const string TotalPagesMark = "\u0001TotalPages\u0001";

        readonly Dictionary<string, DataSourceBase> dataSources = new Dictionary<string, DataSourceBase>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        PreviewControl preview;

        public Report() { Engine = new ReportEngine(this); }

        public string FileName { get; set; }
        public List<ReportPage> Pages => ChildObjects.OfType<ReportPage>().ToList();
        public List<Style> Styles { get; } = new List<Style>();
        public ReportEngine Engine { get; }
        /// <summary>The printed report: pages of text rows, in order.</summary>
        public List<PreparedPage> PreparedPages { get; } = new List<PreparedPage>();

        /// <summary>The preview control that shows this report (its Report becomes this one).</summary>
        public PreviewControl Preview
        {
            get => preview;
            set
            {
                preview = value;
                if (value != null)
                    value.Report = this;
            }
        }

        public void Load(string fileName)
        {
            using (Stream stream = File.OpenRead(fileName))
                Load(stream);
            FileName = fileName;
        }

        /// <summary>Replaces the layout, styles, parameters and data sources by those of the .frx XML.</summary>
        public void Load(Stream stream)
        {
            ChildObjects.Clear();
            Styles.Clear();
            parameters.Clear();
            dataSources.Clear();
            XElement root = XDocument.Load(stream).Root;
            var references = new List<Action>();
            SetProperties(this, root, references);
            foreach (XElement e in root.Elements())
                if (e.Name == "Styles")
                    Styles.AddRange(e.Elements("Style").Select(s => SetProperties(new Style(), s, references)));
                else if (e.Name == "Dictionary")
                    foreach (XElement p in e.Elements("Parameter"))
                        parameters[(string)p.Attribute("Name")] = (string)p.Attribute("Value");
                else
                    LoadObject(this, e, references);
            references.ForEach(resolve => resolve());
            foreach (ReportComponentBase obj in AllObjects.OfType<ReportComponentBase>().Where(o => o.Style != null))
                obj.ApplyStyle(Styles.FirstOrDefault(s => s.Name == obj.Style));
        }

        void LoadObject(Base parent, XElement e, List<Action> references)
        {
            Type type = typeof(Report).Assembly.GetTypes().FirstOrDefault(t => t.Name == e.Name.LocalName && typeof(Base).IsAssignableFrom(t));
            if (type == null)
                return;
            Base obj = SetProperties((Base)Activator.CreateInstance(type), e, references);
            parent.AddChild(obj);
            foreach (XElement child in e.Elements())
                LoadObject(obj, child, references);
        }

        T SetProperties<T>(T obj, XElement e, List<Action> references)
        {
            foreach (XAttribute a in e.Attributes())
            {
                object target = obj;
                string[] names = a.Name.LocalName.Split('.');
                for (int i = 0; i < names.Length - 1 && target != null; i++)
                    target = target.GetType().GetProperty(names[i])?.GetValue(target);
                PropertyInfo p = target?.GetType().GetProperty(names.Last());
                if (p == null || p.GetSetMethod() == null)
                    continue;
                if (p.PropertyType == typeof(DataSourceBase))
                    target.GetType().GetProperty("DataSourceName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, a.Value);
                else if (typeof(Base).IsAssignableFrom(p.PropertyType))
                    references.Add(() => p.SetValue(target, FindObject(a.Value)));
                else
                    p.SetValue(target, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(a.Value));
            }
            return obj;
        }

        /// <summary>Writes the layout (as it is now, built parts included) in the format Load reads.</summary>
        public void Save(string fileName)
        {
            XElement root = SaveObject(this);
            root.AddFirst(new XElement("Styles", Styles.Select(s => WriteProperties(new XElement("Style"), s, new Style(), ""))),
                new XElement("Dictionary", parameters.Select(p => new XElement("Parameter", new XAttribute("Name", p.Key), new XAttribute("Value", p.Value?.ToString() ?? "")))));
            root.Save(fileName);
        }

        static XElement SaveObject(Base obj)
        {
            XElement e = WriteProperties(new XElement(obj.GetType().Name), obj, Activator.CreateInstance(obj.GetType()), "");
            foreach (Base child in obj.Children)
                e.Add(SaveObject(child));
            return e;
        }

        static XElement WriteProperties(XElement e, object obj, object defaults, string prefix)
        {
            foreach (PropertyInfo p in obj.GetType().GetProperties().Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0))
            {
                object value = p.GetValue(obj);
                TypeConverter converter = TypeDescriptor.GetConverter(p.PropertyType);
                if (value is Border || value is Hyperlink)
                    WriteProperties(e, value, p.GetValue(defaults), prefix + p.Name + ".");
                else if (value is Base b)
                    e.SetAttributeValue(prefix + p.Name, b.Name);
                else if (value is DataSourceBase ds)
                    e.SetAttributeValue(prefix + p.Name, ds.Name);
                else if (value != null && !Equals(value, p.GetValue(defaults)) && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                    e.SetAttributeValue(prefix + p.Name, converter.ConvertToInvariantString(value));
            }
            return e;
        }

        /// <summary>Makes each table of the data set a data source named after the table (replacing the data of one of that name).</summary>
        public void RegisterData(DataSet data)
        {
            foreach (DataTable table in data.Tables)
                RegisterData(table, table.TableName);
        }

        public void RegisterData(DataTable table, string name)
        {
            if (dataSources.TryGetValue(name, out DataSourceBase ds))
                ds.Table = table;
            else
                dataSources[name] = new DataSourceBase(table);
        }

        /// <summary>The data source of that name, or null.</summary>
        public DataSourceBase GetDataSource(string name) => dataSources.TryGetValue(name, out DataSourceBase ds) ? ds : null;

        public void SetParameterValue(string name, object value) => parameters[name] = value;

        /// <summary>Replaces the [expressions] of a text by their values (formatted by format, if given); unknown ones stay as they are.</summary>
        internal string Evaluate(string text, FormatBase format) => text == null ? "" : Expression.Replace(text, m =>
        {
            string expr = m.Groups[1].Value;
            int dot = expr.IndexOf('.');
            object value;
            if (dot > 0 && dataSources.TryGetValue(expr.Substring(0, dot), out DataSourceBase ds) && ds.Table.Columns.Contains(expr.Substring(dot + 1)))
                value = ds.HasMoreRows ? ds[expr.Substring(dot + 1)] : null;
            else if (!parameters.TryGetValue(expr, out value))
                switch (expr)
                {
                    case "Page#": value = PreparedPages.Count; break;
                    case "TotalPages#": value = TotalPagesMark; break;
                    case "Date": value = DateTime.Now; break;
                    default: return m.Value;
                }
            return format != null ? format.FormatValue(value) : value is DBNull ? "" : Convert.ToString(value);
        });

        /// <summary>Prints the report into PreparedPages.</summary>
        public bool Prepare()
        {
            Engine.Run();
            return true;
        }

        /// <summary>Shows the prepared report in Preview, or else in a window of its own.</summary>
        public void ShowPrepared()
        {
            if (Preview != null)
            {
                Preview.ShowPrepared();
                return;
            }
            var form = new System.Windows.Forms.Form { Text = FileName, Width = 1000, Height = 700 };
            var control = new PreviewControl { Dock = System.Windows.Forms.DockStyle.Fill, Report = this };
            form.Controls.Add(control);
            control.ShowPrepared();
            form.ShowDialog();
            form.Dispose();
        }

        public void Dispose()
        {
            dataSources.Clear();
            PreparedPages.Clear();
        }
    }
}
