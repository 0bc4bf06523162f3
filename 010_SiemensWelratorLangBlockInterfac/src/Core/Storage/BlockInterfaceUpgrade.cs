/*
 * Assigns a chosen local id to one member of a block interface while keeping local ids unique. The
 * member must belong to the interface view given to the constructor. Any other line that already
 * holds that id is moved to a fresh one. The declaration's interface timestamps are updated once
 * the transaction has closed.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using System;
    using Siemens.Welrator.Lang.BlockInterface.Services;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class BlockInterfaceUpgrade : IBlockInterfaceUpgrade
    {

        private readonly IDeclaration m_Declaration;
        private readonly IMemberRoot m_View;

        public BlockInterfaceUpgrade(IDeclaration decl, IMemberRoot view)
        {
            if (decl == null) throw new ArgumentNullException("decl");
            if (view == null) throw new ArgumentNullException("view");
            m_Declaration = decl;
            m_View = view;
        }

        void IBlockInterfaceUpgrade.SetLocalId(IMember member, uint localId)
        {
            if (member == null) throw new ArgumentNullException("member");
            // Members from another view are rejected before any line is touched.
            if (!member.MemberView.Equals(m_View))
            {
                throw new ArgumentException("member is not part of this interface", "member");
            }
            using (m_Declaration.Transaction())
            {
                var line = member.GetLine();
                // This runs before the assignment, so if the member's own line already carries
                // this id, it is first moved to a fresh id and then set back on the next line.
                CheckLidForUsage(m_Declaration.RootPart, localId);
                line.LocalId = localId;
                line.ContainingPart.SetDirty(true);
            }
            m_Declaration.UpdateTimeStamps(Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.TimestampVersionInterface | Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.TimestampMemberInterfaceData);
        }

        private static void CheckLidForUsage(IXmlStructuralPartBase parent, uint localId)
        {
            foreach (var itr in parent.LineCollection)
            {
                // Only children parts that are section parts are searched, and the recursion
                // visits them before the owning line itself is compared.
                if (itr.ChildrenPart is XmlSectionPart)
                {
                    CheckLidForUsage(itr.ChildrenPart, localId);
                }

                if (itr.LocalId == localId)
                {
                    itr.LocalId = parent.GetNextLocalId();
                    itr.ContainingPart.SetDirty(true);
                    return;
                }
            }
        }
    }
}
