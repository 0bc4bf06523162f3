/*
 * A compile-interface member whose children are added by hand rather than derived from a source.
 * Two constructors make a nameless root for a block or a UDT, and the third wraps an existing F
 * data member under a parent. Children are kept in a dictionary keyed by name.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal class EditableInterfaceMember : CompileInterfaceMemberBase, ICompileInterfaceMemberEdit
    {
        /// <summary>
        /// Keyed by each child's Name, so names must be unique and non-null. The enumeration order
        /// of Values need not match the order in which children were added.
        /// </summary>
        private readonly IDictionary<string, ICompileInterfaceMember> m_Children = new Dictionary<string, ICompileInterfaceMember>();

        public EditableInterfaceMember(IDataMemberResolver dataMemberResolver, IOfflineBlockBase block)
            : base(dataMemberResolver, null, string.Empty, null, default(Section), block, null, null, null, null, DataMemberContext.None, false, null, false, true)
        {
        }

        public EditableInterfaceMember(IDataMemberResolver dataMemberResolver, IUdt udt)
            : base(dataMemberResolver, null, string.Empty, null, default(Section), null, udt, null, null, null, DataMemberContext.None, false, null, false, true)
        {
        }

        public EditableInterfaceMember(IDataMemberResolver dataMemberResolver, ICompileInterfaceMember parent, IFDataMember dataMember)
            : base(dataMemberResolver, parent, dataMember)
        {
        }

        public override IEnumerable<ICompileInterfaceMember> Children
        {
            get
            {
                return m_Children.Values.AsEnumerable();
            }
        }

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            ICompileInterfaceMember value;
            m_Children.TryGetValue(childName, out value);
            return value;
        }

        public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            // Array access is not supported here; this always returns null.
            return null;
        }

        public void Add(ICompileInterfaceMember member)
        {
            // The inherited check runs first. Dictionary.Add then throws ArgumentException if a
            // child with the same name is already present.
            CheckChildMember(member);
            m_Children.Add(member.Name, member);
        }
    }
}
