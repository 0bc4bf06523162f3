using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// A named group of an expected code template: nested groups and operations. The group a template is integrated with
    /// can regard a cover, a channel and a qualifier conversion, which the identifier context takes over while the group's
    /// elements are created (IdentifierContext.UpdateWith/ResetFrom).
    /// </summary>
    [XmlRoot(nameof(LogicGroup))]
    public class LogicGroup : GroupChild, IExpectationVisitable, ICloneable
    {
        public LogicGroup()
        {
            Children = new List<GroupChild>();
            // Matches the DefaultValue attribute, so invariant is left out of the XML and restored
            // when the XML is read back.
            GroupFEType = GroupFEType.invariant;
        }

        [XmlElement(nameof(LogicGroup), Type = typeof(LogicGroup))]
        [XmlElement(nameof(Operation), Type = typeof(Operation))]
        public List<GroupChild> Children { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [DefaultValue(GroupFEType.invariant)]
        [XmlAttribute]
        public GroupFEType GroupFEType { get; set; }

        [XmlIgnore]
        public bool HasCover => RegardingCover != null;

        [XmlIgnore]
        public ICoverBlockInfoAccessor RegardingCover { get; private set; }

        [XmlIgnore]
        public bool HasChannel => RegardingChannel != null;

        [XmlIgnore]
        public IDiverseFChannel RegardingChannel { get; private set; }

        [XmlIgnore]
        public bool HasQConvertInfo => RegardingQConvertInfo != null;

        [XmlIgnore]
        public QConvertInfo RegardingQConvertInfo { get; private set; }

        public void SetCover(ICoverBlockInfoAccessor cover)
        {
            RegardingCover = cover;
        }

        public void SetChannel(IDiverseFChannel channel)
        {
            RegardingChannel = channel;
        }

        public void SetQConvertInfo(QConvertInfo qConvertInfo)
        {
            RegardingQConvertInfo = qConvertInfo;
        }

        public void RemoveChild(GroupChild child)
        {
            Children.Remove(child);
        }

        public override void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        /// <summary>
        /// The cover, channel and qualifier conversion a group regards are not copied: a clone of a
        /// template starts unbound.
        /// </summary>
        public object Clone()
        {
            return new LogicGroup
            {
                Children = CloneChildren(),
                Name = Name,
                GroupFEType = GroupFEType
            };
        }

        private List<GroupChild> CloneChildren()
        {
            var clonedGroups = new List<GroupChild>();
            foreach (var child in Children)
            {
                if (child is ICloneable cloneable)
                {
                    clonedGroups.Add((GroupChild)cloneable.Clone());
                }
                else
                {
                    clonedGroups.Add(child);
                }
            }
            return clonedGroups;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode() * 523 ^
                   GroupFEType.GetHashCode() * 59 ^
                   Children.Aggregate(0, (i, t) => i ^ t.GetHashCode() * 463);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LogicGroup other))
            {
                return false;
            }

            return other.Name == Name && other.GroupFEType == GroupFEType && ChildrenEquals(other);
        }

        private bool ChildrenEquals(LogicGroup other)
        {
            if (Children.Count != other.Children.Count)
            {
                return false;
            }

            for (int i = 0; i < Children.Count; i++)
            {
                if (!other.Children[i].Equals(Children[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
