/*
 * Abstract base for report parameters: a Name set only at construction, a mutable Caption, a
 * DisplayUI flag and an optional AuxiliaryList. Each subclass must supply IsValid, Accept and
 * ToString. The shorter constructors chain down to the four-argument one, filling omitted values
 * with an empty caption, false and null.
 */
using MXreport.UI.TemplateElements;

namespace MXreport.Types.CustomReportParameter
{
    public abstract class Parameter
    {
        // Don't want it changed after creation
        public string Name { get; private set; }

        public string Caption { get; set; }

        public bool DisplayUI {get; set;}

        public AuxiliaryList AuxiliaryList {get; set; }

        public abstract bool IsValid();

        /// <summary>
        /// Double dispatch: each subclass calls visitor.Visit(this) so that the overload for its
        /// own type runs.
        /// </summary>
        public abstract void Accept(IParameterVisitor visitor);

        public abstract override string ToString();

        public Parameter(string name, string caption, bool displayUI, AuxiliaryList auxiliaryList)
        {
            Name = name;
            Caption = caption;
            DisplayUI = displayUI;
            AuxiliaryList = auxiliaryList;
        }

        public Parameter(string name, string caption, bool displayUI) 
            : this(name, caption, displayUI, null)
        {
        }
        
        public Parameter(string name, string caption)
            : this(name, caption, false)
        {
        }

        public Parameter(string name)
            : this(name, string.Empty)
        {
        }
    }
}
