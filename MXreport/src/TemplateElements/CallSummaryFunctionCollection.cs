/*
 * Holds the summary functions a template loads from XML, plus the collection that resolves them. A
 * CallSummaryFunction pairs a CallSummaryFunctionEnum with an evaluator, which is rebuilt whenever
 * Func is set, and passes Init and Fini through to that evaluator. The collection first needs
 * SetObjectRefs, which turns each function's RequiredElements names into Element references from
 * the report type. After that, GetFunctionsByEnum, Find and Create look functions up by enum
 * value; Create hands out clones so each caller works with its own evaluator state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyronex.Utils;
using Logger = Cyronex.Utils.Logger;
using System.Reflection;
using System.Xml.Serialization;


namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CallSummaryFunction: ICloneable
    {
        private CallSummaryFunctionEnum func;
        /// <summary>
        /// Filled by SetObjectRefs from XmlRequiredElements, never by serialization.
        /// </summary>
        [XmlIgnore]
        public List<Element> RequiredElements = new List<Element>();

        [XmlElement("RequiredElements")]
        public String XmlRequiredElements;

        public CallSummaryFunction() { }
        /// <summary>
        /// MemberwiseClone shares the RequiredElements list with the original; the clone gets its own evaluator.
        /// </summary>
        public object Clone()
        {
            CallSummaryFunction c = (CallSummaryFunction)MemberwiseClone();
            // The evaluator is rebuilt from func only when the original has one; a null evaluator
            // stays null in the clone.
            c.evaluator = this.evaluator == null ? null : CallSummaryEvalCreator.Create(this.func);
            return c;
        }

        private CallSummaryEvaluatorBase evaluator;
        [XmlAttribute("Name")]
        public CallSummaryFunctionEnum Func
        {
            get { return this.func; }
            // Setting Func, including when XML deserialization reads the Name attribute, replaces
            // the evaluator and discards its state; for None the evaluator becomes null.
            set { this.func = value; this.evaluator = CallSummaryEvalCreator.Create(value); }
        }

        [XmlAttribute]
        public string DisplayName { get; set; }

        /// <summary>
        /// Both calls need an evaluator, so Func must hold a value the creator knows; Fini passes
        /// value and count straight through.
        /// </summary>
        public void Init() { evaluator.Init(); }
        public bool Fini(ref object value, int count) { return evaluator.Fini(ref value, count); }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Obsolete]
    public class CallSummaryFunctionCollection : List<CallSummaryFunction>
    {
        #region fields & process
        /// <summary>
        /// Kept so that collections filtered by GetFunctionsByEnum carry the same report type.
        /// </summary>
        private ReportTemplateType reportType;

        public void SetObjectRefs(ReportTemplateType rt)
        {
            this.reportType = rt;

            foreach (CallSummaryFunction f in this)
            {
                if (!String.IsNullOrEmpty(f.XmlRequiredElements))
                {
                    // Names may be separated by spaces or commas, and each token is trimmed before
                    // the lookup.
                    string[] requiredColumnNames = f.XmlRequiredElements.Split(new char[] { ' ', ','});
                    foreach (string rcn in requiredColumnNames)
                    {
                        Element o = rt.FindElementByName(rcn.Trim());
                        // A name that does not resolve is logged, asserts in debug builds and is
                        // skipped, so the remaining names still load.
                        if (o == null)
                        {
                            Logger.Logger.Error("Cannot find element with name: " + rcn);
                            System.Diagnostics.Debug.Assert(false);
                        }
                        else
                        {
                            // Resolved elements are added to this function's RequiredElements
                            // list.
                            ListUtils.Add(f.RequiredElements, o);
                        }
                    }
                }
            }
        }

        public CallSummaryFunctionCollection GetFunctionsByEnum(CallSummaryFunctionEnum funcs)
        {
            CallSummaryFunctionCollection col = new CallSummaryFunctionCollection();
            col.reportType = this.reportType;

            // Treats funcs as a bit set: each defined value except None whose bits are all present
            // in funcs is looked up, in the order Enum.GetValues returns them. E.g.
            // FirstFound|DurationSum yields those two entries; if one is missing, Find throws.
            foreach (CallSummaryFunctionEnum func in Enum.GetValues(typeof(CallSummaryFunctionEnum)))
            {
                if (func != CallSummaryFunctionEnum.None && (func & funcs) == func)
                    col.Add(this.Find(func));
            }

            return col;
        }

        /// <summary>
        /// Clones the collection's entry so the caller can Init and Eval without touching the
        /// shared template, while RequiredElements stays shared. Find returns null for None, so
        /// func must name a real function here.
        /// </summary>
        public CallSummaryFunction Create(CallSummaryFunctionEnum func) { return (CallSummaryFunction)this.Find(func).Clone(); }
        public CallSummaryFunction Find(CallSummaryFunctionEnum func)
        {
            if (func == CallSummaryFunctionEnum.None)
                return null;

            // Exactly one match is expected; zero or several matches are logged and assert in
            // debug builds.
            IEnumerable<CallSummaryFunction> res = this.Where(x => x.Func == func);
            if (res.Count() == 0)
            {
                Logger.Logger.Error("Cannot find function: " + func.ToString());
            }
            else if (res.Count() > 1)
            {
                Logger.Logger.Error("Too many functions found: " + func.ToString());
            }

            System.Diagnostics.Debug.Assert(res.Count() == 1);

            // First throws when nothing matched; with several matches, the first in list order is
            // returned.
            return res.First();
        }

        #endregion

    }

}
