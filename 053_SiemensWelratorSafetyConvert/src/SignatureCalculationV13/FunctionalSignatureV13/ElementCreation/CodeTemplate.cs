/*
 * Holds a code template read by the XML serializer and lets other templates be merged into it.
 * Integrate looks up a named group below the top groups through FindGroup and GetGroupByName, then
 * appends the other template's top groups to that group. Equality compares the name and the top
 * groups in order. Clone copies the groups deeply through LogicGroup.Clone, so a cloned template
 * can be bound and integrated into without touching the one it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// A named code template: its top groups. Other templates are integrated into one of its groups by name.
    /// </summary>
    public class CodeTemplate : IExpectationVisitable, ICloneable
    {
        public CodeTemplate()
        {
            Groups = new List<LogicGroup>();
        }

        [XmlArrayItem(IsNullable = false)]
        public List<LogicGroup> Groups { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Appends the groups of the given template to the group named like the target group; searched depth first, from
        /// the last group on when reverseSearch is set.
        /// </summary>
        public void Integrate(CodeTemplate template, TargetGroup targetGroup, bool reverseSearch)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            var group = FindGroup(targetGroup, reverseSearch);
            if (group == null)
            {
                throw new FunctionalSignatureException(string.Format("Targetgroup '{0}' was not found in template {1}", targetGroup, template.Name));
            }

            // The given template's group objects are appended themselves, not cloned, so both
            // templates share them afterwards.
            group.Children.AddRange(template.Groups.Select(t => t));
        }

        public void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        private LogicGroup FindGroup(TargetGroup targetGroup, bool reverseSearch)
        {
            string targetGroupName = targetGroup.ToString();
            // Reverses a copy, because calling Reverse on the List itself would reorder Groups in
            // place; turning the array into a sequence selects the LINQ Reverse.
            var groupSearchOrder = reverseSearch ? Groups.ToArray().AsEnumerable().Reverse() : Groups;
            foreach (var group in groupSearchOrder)
            {
                LogicGroup foundGroup;
                // Each top group is only searched below itself; its own name is never compared
                // with the target.
                if (GetGroupByName(group, targetGroupName, reverseSearch, out foundGroup))
                {
                    return foundGroup;
                }
            }

            return null;
        }

        private bool GetGroupByName(LogicGroup parentGroup, string name, bool reverseSearch, out LogicGroup foundGroup)
        {
            foundGroup = null;
            var childGroupCandidates = parentGroup.Children.OfType<LogicGroup>().ToArray();
            childGroupCandidates = (reverseSearch ? childGroupCandidates.AsEnumerable().Reverse() : childGroupCandidates).ToArray();
            // Direct children are checked before any grandchild, so with children [A containing X,
            // X] the second X wins even though A comes first; with reverseSearch each level is
            // scanned from its last child.
            foreach (var childGroup in childGroupCandidates)
            {
                if (childGroup.Name == name)
                {
                    foundGroup = childGroup;
                    return true;
                }
            }

            // Only when no direct child matches does the search descend into each child in turn,
            // returning the first hit.
            foreach (var childGroup in childGroupCandidates)
            {
                if (GetGroupByName(childGroup, name, reverseSearch, out foundGroup))
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode() * 521 ^ Groups.Aggregate(0, (i, t) => (i * t.GetHashCode()) ^ 131);
        }

        public override bool Equals(object obj)
        {
            var template = obj as CodeTemplate;
            if (template == null)
            {
                return false;
            }
            return template.Name == Name && CompareGroups(template);
        }

        private bool CompareGroups(CodeTemplate other)
        {
            if (other.Groups.Count != Groups.Count)
            {
                return false;
            }
            for (var i = 0; i < Groups.Count; i++)
            {
                if (!other.Groups[i].Equals(Groups[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public object Clone()
        {
            return new CodeTemplate { Name = Name, Groups = Groups.Select(t => (LogicGroup)t.Clone()).ToList() };
        }
    }
}
