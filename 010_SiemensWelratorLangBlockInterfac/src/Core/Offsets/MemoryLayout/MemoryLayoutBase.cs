/*
 * Holds the line, type data and declaration that derived layout classes read, built either from a
 * Member or directly from a first-level line.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.Internals.OffsetNameMaps;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{

    internal abstract class MemoryLayoutBase
    {

        private IDeclaration m_Declaration;

        protected Member Member { get; }

        protected ILine Line { get; }

        protected ITypeDataPrivate TypeData { get; set; }

        /// <summary>
        /// Resolved lazily: when no declaration was supplied or the Member had none, the first read
        /// falls back to Line.Declaration and caches it.
        /// </summary>
        protected IDeclaration Declaration => m_Declaration ?? (m_Declaration = Line.Declaration);

        protected MemoryLayoutBase(Member member)
        {
            m_Declaration = member.Declaration;
            Member = member;
            Line = member.GetLine();
            TypeData = member.TypeDataPrivate;
        }

        /// <summary>
        /// Member stays null on this path, and TypeData comes from the line rather than from a
        /// Member.
        /// </summary>
        protected MemoryLayoutBase(ILine firstLevelMember, IDeclaration decl = null)
        {
            m_Declaration = decl;
            Line = firstLevelMember ?? throw new System.ArgumentNullException(nameof(firstLevelMember));
            TypeData = firstLevelMember.TypeData;
        }

        protected int GetStandardOffset()
        {
            return CalcUtils.GetStandardOffset(Line);
        }

    }

}
