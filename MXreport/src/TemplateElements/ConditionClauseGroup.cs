/*
 * Models the tree of report filter conditions, where each group holds clauses, a logical operator
 * that joins it to the previous sibling, and child groups. The parent and siblings links are not
 * serialized. After XmlSerializer loading, SetObjectRefs must therefore walk the tree to restore
 * them, while FromXElement rebuilds the tree from LINQ to XML and wires the links as it goes. One
 * collection type serves both as the root list and as each group's Children. It offers depth-first
 * clause searches, clause removal, and CleanUp, which prunes empty groups and normalizes the
 * operators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cyronex.Utils;
using System.Xml.Serialization;
using System.Xml.Linq;
using Logger = Cyronex.Utils.Logger;
using MXreport.ValueEditors;
using System.Reflection;

namespace MXreport.TemplateElements
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ConditionClauseGroup
    {
        public ConditionClauseGroup() { }
        public ConditionClauseGroup(string name) { Name = name; }
        /// <summary>
        /// Goes through the Parent setter, so the new group is appended to parent's Children.
        /// </summary>
        public ConditionClauseGroup(ConditionClauseGroup parent) { Parent = parent; }

        [XmlArray("Clauses"), XmlArrayItem("Clause")]
        public ConditionClauseCollection Clauses = new ConditionClauseCollection();

        [XmlAttribute("LogicalOperator")]
        public ConditionLogicalOperator LogicalOperator;

        [XmlArray("ChildGroups"), XmlArrayItem("Group")]
        public ConditionClauseGroupCollection Children = new ConditionClauseGroupCollection();


        [XmlAttribute]
        public string Name { get; set; }

        // To denote unchangeable Group A
        [XmlIgnore]
        public bool IsReadOnly { get { return Name == "A"; } }


        #region Links/Interdependency stuff
        private ConditionClauseGroup parent;
        [XmlIgnore]
        public ConditionClauseGroup Parent
        {
            get { return parent; }
            set {
                // Clearing only detaches this group from the old parent's Children; the parent and
                // siblings fields keep their old values.
                if (value == null)
                {
                    if (parent != null)
                        parent.Children.Remove(this);
                }
                else
                {
                    // Appends this group to the new parent's Children, removes it from the list it
                    // was in before, and points siblings at the new list.
                    value.Children.Add(this);
                    parent = value;
                    if (Siblings != null)
                        Siblings.Remove(this);
                    siblings = parent.Children;
                }
            }
        }

        [XmlIgnore]
        public int Ident { get { int ident = 0; if (Parent != null) ident = Parent.Ident + 1; return ident; } }

        private ConditionClauseGroupCollection siblings;
        [XmlIgnore]
        public ConditionClauseGroupCollection Siblings { get { return siblings; } }

        [XmlIgnore]
        public int Index { get { if (Siblings != null) return Siblings.IndexOf(this); return 0; } }

        /// <summary>
        /// Sets the fields directly rather than through Parent, so no list is modified; each child
        /// is told that this group's Children is its siblings list.
        /// </summary>
        public void SetObjectRefs(ConditionClauseGroup parent, ReportTemplateType rt, ConditionClauseGroupCollection list)
        {
            Logger.Logger.Log();
            siblings = list;
            this.parent = parent;

            foreach (ConditionClause clause in Clauses)
                clause.SetObjectRefs(this, rt);

            foreach (ConditionClauseGroup group in Children)
                group.SetObjectRefs(this, rt, Children);
        }

        #endregion

        #region Serialization

        public static ConditionClauseGroup FromXElement(XElement xGroup, ReportTemplate rt, ConditionClauseGroup parent)
        {
            ConditionClauseGroup grp = new ConditionClauseGroup();

            grp.Name = xGroup.SafeAttribute("Name");
            grp.LogicalOperator = xGroup.SafeAttributeEnum<ConditionLogicalOperator>("LogicalOperator");

            XElement xClauses = xGroup.Element("Clauses");
            if (xClauses != null)
                grp.Clauses = ConditionClauseCollection.FromXElement(xClauses, rt, grp);

            XElement xChildGroups = xGroup.Element("ChildGroups");
            if (xChildGroups != null)
            {
                // Each child's Parent setter ran while grp still held its initial Children list,
                // adding the child there and pointing siblings at it; that list is replaced here,
                // so siblings are re-pointed at the returned collection.
                grp.Children = ConditionClauseGroupCollection.FromXElement(xChildGroups, rt, grp);
                foreach (ConditionClauseGroup child in grp.Children)
                    child.siblings = grp.Children;
            }

            // With a parent, this also appends grp to that parent's current Children list; with a
            // null parent nothing is linked.
            grp.Parent = parent;
            return grp;
        }

        public XElement ToXElement()
        {
            XElement xGroup = new XElement("Group",
                new XAttribute("Name", Name == null ? "" : Name),
                new XAttribute("LogicalOperator", LogicalOperator));

            xGroup.Add(Clauses.ToXElement());
            // Written under ChildGroups, the name FromXElement reads back.
            xGroup.Add(Children.ToXElement("ChildGroups"));

            return xGroup;
        }
        #endregion
    }

    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ConditionClauseGroupCollection : List<ConditionClauseGroup>
    {
        #region Serialization
        /// <summary>
        /// Every group in the list receives the same parent.
        /// </summary>
        public static ConditionClauseGroupCollection FromXElement(XElement xConditions, ReportTemplate rt, ConditionClauseGroup parent)
        {
            ConditionClauseGroupCollection col = new ConditionClauseGroupCollection();

            foreach (XElement xGroup in xConditions.Elements("Group"))
                col.Add(ConditionClauseGroup.FromXElement(xGroup, rt, parent));

            return col;
        }

        public XElement ToXElement() { return ToXElement("Conditions"); }
        public XElement ToXElement(string xname)
        {
            XElement xConditions = new XElement(xname);
            foreach (ConditionClauseGroup group in this) xConditions.Add(group.ToXElement());
            return xConditions;
        }
        #endregion

        #region Inspection functions
        /// <summary>
        /// A lazy depth-first walk that takes groups in list order and, within each group, yields
        /// its clauses before those of its child groups. A null predicate matches nothing.
        /// </summary>
        public IEnumerable<ConditionClause> FindAllConditionsRecurs(Predicate<ConditionClause> predicate)
        {
            foreach (ConditionClauseGroup cg in this)
            {
                // Find conditions at this level.
                foreach (ConditionClause c in cg.Clauses)
                    if (predicate != null && predicate(c))
                        yield return c;

                // Find conditions in all sub levels.
                IEnumerable<ConditionClause> res = cg.Children.FindAllConditionsRecurs(predicate);
                if (res != null)
                    foreach (ConditionClause c in res)
                        yield return c;
            }
        }

        public ConditionClause FindConditionRecurs(Predicate<ConditionClause> predicate)
        {
            // Returns the first match in that walk order, or null.
            return FindAllConditionsRecurs(predicate).FirstOrDefault();
        }

        public ConditionClause GetGlobalDateFrameClause()
        {
            return FindConditionRecurs(cc => cc.Element.IsGlobalDateSpan);
        }

        public ConditionClause GetGlobalTimeFrameClause()
        {
            return FindConditionRecurs(cc => cc.Element.IsGlobalTimeFrame);
        }

        public ConditionClauseGroup GetFirstGroupWithClause()
        {
            // Pre-order search: a group with clauses is returned before its children are searched.
            // Read-only group A is passed over, but its children are still searched.
            foreach (ConditionClauseGroup group in this)
            {
                if (group.Clauses.Count > 0 && !group.IsReadOnly)
                    return group;

                ConditionClauseGroup gr2 = group.Children.GetFirstGroupWithClause();
                if (gr2 != null)
                    return gr2;
            }

            return null;
        }
        #endregion

        public void GetGlobalDateSpan(out DateTime beginDate,
                                      out DateTime endDate)
        {
            // Assumes a clause with a global date span exists; unlike GetGlobalTimeFrame, there is
            // no fallback when the search returns null.
            GetGlobalDateFrameClause().GetGlobalDateFrame(out beginDate, out endDate);
        }

        public void GetGlobalTimeFrame(out DateTime startTime,
                                               out DateTime endTime)
        {
            ConditionClause cc = GetGlobalTimeFrameClause();
            if (cc == null)
            {
                // The fallback spans one full day, from midnight on 1 January of year 1 to
                // midnight the next day, and a warning is logged.
                startTime = new DateTime(1, 1, 1, 0, 0, 0);
                endTime = new DateTime(1, 1, 2, 0, 0, 0);
                Logger.Logger.Warning("Global Time Frame not found");
            }
            else
                cc.GetGlobalTimeFrame(out startTime, out endTime);
        }

        public bool RemoveClause(ConditionClause cc)
        {
            bool ret = false;

            foreach (ConditionClauseGroup ccg in this)
            {
                // Every group at every level is visited, and each Clauses list loses at most its
                // first occurrence of cc; true means some list changed.
                ret |= ccg.Clauses.Remove(cc);
                ret |= ccg.Children.RemoveClause(cc);
            }

            return ret;
        }

        public void CleanUp()
        {
            // Walks backward so that removing an item does not shift the ones not yet visited;
            // children are cleaned first, so a group emptied that way counts as empty.
            for (int i = this.Count - 1; i >= 0; --i)
            {
                ConditionClauseGroup ccg = this[i];
                ccg.Children.CleanUp();

                if (ccg.Children.Count == 0 && ccg.Clauses.Count == 0)
                    this.Remove(ccg);

                // A group left with one child and no clauses hands that child to its own parent:
                // the setter appends the child to the parent's Children and removes it from this
                // group's list.
                if (ccg.Children.Count == 1 && ccg.Clauses.Count == 0 && ccg.Parent != null)
                    ccg.Children[0].Parent = ccg.Parent;
            }

            // This second pass runs after all removals, so Index reflects the final order.
            foreach (ConditionClauseGroup ccg in this)
            {
                ccg.Children.CleanUp();

                // The first item gets loNone and any later item without an operator gets loAND;
                // the item right after a read-only first group also gets loNone. E.g. [A, G1 with
                // AND, G2 with none] ends as A none, G1 none, G2 AND.
                if (ccg.LogicalOperator == ConditionLogicalOperator.loNone && ccg.Index != 0)
                    ccg.LogicalOperator = ConditionLogicalOperator.loAND;

                if (ccg.LogicalOperator != ConditionLogicalOperator.loNone && ccg.Index == 0)
                    ccg.LogicalOperator = ConditionLogicalOperator.loNone;

                if (ccg.LogicalOperator != ConditionLogicalOperator.loNone && ccg.Index == 1 && this[0].IsReadOnly)
                    ccg.LogicalOperator = ConditionLogicalOperator.loNone;

                // Clauses in each group follow the same rule by their own Index: the first gets
                // none, and later ones without an operator get AND.
                foreach (ConditionClause cc in ccg.Clauses)
                {
                    if (cc.LogicalOperator == ConditionLogicalOperator.loNone && cc.Index != 0)
                        cc.LogicalOperator = ConditionLogicalOperator.loAND;

                    if (cc.LogicalOperator != ConditionLogicalOperator.loNone && cc.Index == 0)
                        cc.LogicalOperator = ConditionLogicalOperator.loNone;
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Lists only the clauses of groups one level below the top-level groups, each followed
            // by its values on separate lines.
            foreach (ConditionClauseGroup ccg in this)
                foreach (ConditionClauseGroup ccg2 in ccg.Children)
                    foreach (ConditionClause cc in ccg2.Clauses)
                    {
                        sb.AppendLine("Clause:");
                        sb.AppendLine("[" + cc.ToString() + "]");
                        sb.AppendLine("Values: " + cc.Values.ToString());
                        foreach (string v in cc.Values)
                            sb.AppendLine("[" + v + "]");
                    }

            return sb.ToString();
        }
    }
}
