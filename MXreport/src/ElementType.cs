/*
 * Describes one kind of report element as XML-serializable data: its names, display formats, the
 * operators it offers, a name/value dictionary and the aggregate functions it allows.
 * GetSupportedAggregateList combines the Aggregates flags with the Dictionary entries to build a
 * list of concrete aggregate functions.
 */
using MXreport.TemplateElements;
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace MXreport
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ElementType : ICloneable
    {
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same Operators and
        /// Dictionary list objects with the original.
        /// </summary>
        public object Clone() { return this.MemberwiseClone(); }

        [XmlAttribute]
        public string DisplayName;

        private string name;
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            // Copies the name into DisplayName only when DisplayName is exactly empty; a null
            // DisplayName stays null, and a DisplayName assigned later replaces the copy.
            set 
            {
                name = value;
                if (DisplayName == string.Empty)
                    DisplayName = name;
            }
        } 
        
        [XmlAttribute("GenOperatorsFromDictionary")]
        public bool GenOperatorsFromDictionary { get; set; }

        [XmlAttribute]
        public MXreport.DisplayFormats.DisplayFormat SupportedFormats { get; set; }

        [XmlAttribute]
        public MXreport.DisplayFormats.DisplayFormat DefaultFormat { get; set; }

        [XmlArray]
        [XmlArrayItem("Operator")]
        public ElementTypeOperatorCollection Operators = new ElementTypeOperatorCollection();

        private AggregateFunctions aggregates = AggregateFunctions.Label | AggregateFunctions.Count;
        [XmlAttribute("Aggregates")]
        public AggregateFunctions Aggregates
        {
            get { return this.aggregates; }
            // Count and Label are ORed into every assigned value, so, like the default, Aggregates
            // always includes both.
            set { this.aggregates = value | AggregateFunctions.Count | AggregateFunctions.Label; }
        }

        [XmlArray("Dictionary"), XmlArrayItem("Item")]
        public ElementTypeDictionary Dictionary = new ElementTypeDictionary();

        public AggregateFunctionCollection GetSupportedAggregateList()
        {
            AggregateFunctionCollection list = new AggregateFunctionCollection();

            foreach (AggregateFunctions func in Enum.GetValues(typeof(AggregateFunctions)))
            {
                // Picks each enum member whose bits are all present in Aggregates, in the order
                // Enum.GetValues returns; with Sum assigned, the stored value becomes
                // Sum|Count|Label and all three pass.
                if ((func & Aggregates) == func)
                {
                    if (func == AggregateFunctions.Dictionary || func == AggregateFunctions.DictionaryPrc)
                    {
                        // The Dictionary and DictionaryPrc flags add one entry per dictionary
                        // item, carrying its name and value, and add nothing when the Dictionary
                        // is empty.
                        foreach (ElementTypeDictionaryItem item in this.Dictionary)
                            list.Add(new AggregateFunction(func, item.Name, item.Value));
                    }
                    else
                        list.Add(new AggregateFunction(func));
                }
            }

            return list;
        }


    }
}
