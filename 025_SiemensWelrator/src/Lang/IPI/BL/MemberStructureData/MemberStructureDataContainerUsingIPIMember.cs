/*
 * Exposes the children of an IPI parent member as a collection of member structure data. Each
 * child IpiMember is wrapped when needed through MemberStructureDataUsingIPIMember.Create with the
 * shared view elements, so this class keeps no list of wrappers. Contains and IndexOf unwrap their
 * argument back to its IpiMember and pass the query to the parent's Children.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockInterface.IPIHelperClasses;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.BL.MemberStructureData
{
    internal sealed class MemberStructureDataContainerUsingIPIMember : MemberStructureDataContainerUsingIPIMemberBase
    {
        public MemberStructureDataContainerUsingIPIMember(IpiMemberBase parent, MsdViewElements viewElements)
            : base(parent, viewElements)
        {
        }

        public override int Count
        {
            get { return IpiParent.Children.ChildrenCount; }
        }

        public override IEnumerator<IMemberStructureData> GetEnumerator()
        {
            // The enumeration runs lazily through yield and builds new wrappers on each pass,
            // reusing the same view elements for every child.
            foreach (IpiMember ipiMember in IpiParent)
            {
                yield return MemberStructureDataUsingIPIMember.Create(ipiMember, MsdViewElements);
            }
        }

        /// <summary>
        /// Liefert den direkten Sohn gemaess der angegebenen accessPathPart.
        /// Falls ein solcher Sohn nicht existiert, wird null zurueckgeliefert.
        /// </summary>
        public override IMemberStructureData FindByAccessPathPart(AccessPathPart newPathPart)
        {
            foreach (IpiMember ipiMember in IpiParent.Children)
            {
                // Names are compared ignoring case under the invariant culture, and the first
                // match in child order wins; a path part named "Motor" finds a child named
                // "MOTOR".
                if (ipiMember.Name.Equals(newPathPart.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return MemberStructureDataUsingIPIMember.Create(ipiMember, MsdViewElements);
                }
            }

            return null;
        }

        public override bool Contains(IMemberStructureData member)
        {
            // The argument must be a MemberStructureDataUsingIPIMember: any other implementation
            // throws InvalidCastException, and null throws NullReferenceException.
            IpiMember ipiMember = ((MemberStructureDataUsingIPIMember)member).Member;
            return IpiParent.Children.Contains(ipiMember);
        }

        public override int IndexOf(IMemberStructureData member)
        {
            IpiMember ipiMember = ((MemberStructureDataUsingIPIMember) member).Member;
            return IpiParent.Children.IndexOf(ipiMember);
        }
    }
}
