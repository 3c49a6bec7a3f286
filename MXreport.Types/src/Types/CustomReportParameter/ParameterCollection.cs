using System.Collections.Generic;

namespace MXreport.Types.CustomReportParameter
{
    /// <summary>
    /// The parameters of a custom report, by name.
    /// </summary>
    public class ParameterCollection
    {
        public Dictionary<string, Parameter> Parameters { get; } = new Dictionary<string, Parameter>();

        public bool Has(string name) => Parameters.ContainsKey(name);

        public void Add(Parameter parameter) => Parameters.Add(parameter.Name, parameter);

        /// <summary>
        /// Takes every parameter of the other collection, replacing the one of the same name.
        /// </summary>
        public void Merge(ParameterCollection other)
        {
            foreach (var p in other.Parameters.Values)
                Parameters[p.Name] = p;
        }
    }
}
