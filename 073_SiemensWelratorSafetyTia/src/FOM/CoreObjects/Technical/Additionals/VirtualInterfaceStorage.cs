/*
 * Records an ordered list of interface members, each paired with a section, for one block, and
 * rejects members that belong to another block. Equality and hashing run over this list in
 * insertion order, so the same pairs added in a different order give unequal storages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class VirtualInterfaceStorage : IVirtualInterfaceStorage
    {
        private readonly IFBlock m_FBlock;
        /// <summary>
        /// Entries keep insertion order and duplicates, because Add appends without looking for an
        /// existing member.
        /// </summary>
        private readonly List<Tuple<IInterfaceMember, Section>> m_InterfaceMap;

        public VirtualInterfaceStorage(IFBlock fBlock)
        {
            m_FBlock = fBlock;
            m_InterfaceMap = new List<Tuple<IInterfaceMember, Section>>();
        }

        public void Add(IInterfaceMember interfaceMember, Section virtualSection)
        {
            if (interfaceMember == null)
                throw new ArgumentNullException("interfaceMember");
            // A member with no block, or with a block that differs from the one given at
            // construction, throws before anything is stored.
            if (!interfaceMember.HasBlock || !m_FBlock.Equals(interfaceMember.Block))
                throw new InvalidOperationException("Associated block does not macth block of interface member.");
            m_InterfaceMap.Add(new Tuple<IInterfaceMember, Section>(interfaceMember, virtualSection));
        }

        public IEnumerable<Tuple<IInterfaceMember, Section>> InterfaceMembers => m_InterfaceMap;

        public bool Equals(IVirtualInterfaceStorage other)
        {
            return other != null && other.InterfaceMembers.SequenceEqual(InterfaceMembers);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IVirtualInterfaceStorage);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (var entry in m_InterfaceMap)
                hash = unchecked(hash * 31 + (entry == null ? 0 : entry.GetHashCode()));
            return hash;
        }
    }
}
