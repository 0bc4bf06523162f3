/*
 * Represents an XML-serializable template as a list of top-level LogicGroups that a visitor walks,
 * and lets another template's groups be grafted under a named nested group. Integrate relies on
 * FindGroup and GetGroupByName to locate the target. Equality and hashing compare the name and the
 * groups in order, and Clone copies the group tree through each LogicGroup's own Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	public class CodeTemplate : IExpectationVisitable, ICloneable
	{
		public CodeTemplate()
		{
			this.Groups = new List<LogicGroup>();
		}
		
		[XmlArrayItem(IsNullable = false)]
		public List<LogicGroup> Groups { get; set; }
		
		[XmlAttribute]
		public string Name { get; set; }

		public void Integrate(CodeTemplate template, TargetGroup targetGroup, bool reverseSearch)
		{
			if (template == null)
			{
				throw new ArgumentNullException("template");
			}

			// The search matches only children of the top-level groups, never a top-level group
			// itself; with reverseSearch the last matching group is found instead of the first.
			var group = FindGroup(targetGroup, reverseSearch);
			if (group == null)
			{
				throw new FunctionalSignatureException(string.Format("Targetgroup '{0}' was not found in template {1}", targetGroup, template.Name));
			}

			// The other template's top-level groups are appended as the same objects, not clones,
			// so later changes to them show in both templates.
			group.Children.AddRange(template.Groups.Select(t => t));
		}

		void IExpectationVisitable.Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
		{
			visitor.Visit(this, data);
		}

		private LogicGroup FindGroup(TargetGroup targetGroup, bool reverseSearch)
		{
			string targetGroupName = targetGroup.ToString();
			var groupSearchOrder = reverseSearch ? Groups.ToArray().AsEnumerable().Reverse() : Groups;
			foreach (var group in groupSearchOrder)
			{
				LogicGroup foundGroup;
				if (this.GetGroupByName(group, targetGroupName, reverseSearch, out foundGroup))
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
			// Direct children are checked before any grandchild, and the reversal applies at every
			// level: if top groups A and B each hold a child named X, a forward search returns A's
			// X and a reverse search returns B's X.
			childGroupCandidates = (reverseSearch ? childGroupCandidates.AsEnumerable().Reverse() : childGroupCandidates).ToArray();
			foreach (var childGroup in childGroupCandidates)
			{
				if (childGroup.Name == name)
				{
					foundGroup = childGroup;
					return true;
				}
			}

			foreach (var childGroup in childGroupCandidates)
			{
				if (this.GetGroupByName(childGroup, name, reverseSearch, out foundGroup))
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
			if (other.Groups.Count != this.Groups.Count)
			{
				return false;
			}
			for (var i = 0; i < this.Groups.Count; i++)
			{
				if (!other.Groups[i].Equals(this.Groups[i]))
				{
					return false;
				}
			}
			return true;
		}

		public object Clone()
		{
			return new CodeTemplate { Name = this.Name, Groups = this.Groups.Select(t => (LogicGroup)t.Clone()).ToList()};
		}
	}
}
