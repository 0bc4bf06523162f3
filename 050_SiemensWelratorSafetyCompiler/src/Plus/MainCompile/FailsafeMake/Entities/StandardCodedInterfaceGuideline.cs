/*
 * Guideline for ordinary blocks that lets any data member's section be overridden, after checking
 * that the guideline is not locked. It passes false as the base constructor's fourth argument and
 * imports nothing from member infos.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using CodedInterfaceGuidelineBase = global::Siemens.Welrator.Safety.Compiler.Trees.Coded.CodedInterfaceGuidelineBase;
using IDataMemberResolverInternal = global::Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDataMemberResolverInternal;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Implementierung einer CodedInterfaceGuideline, welche es erlaubt innerhalb eines Make-
    /// Prozesses die ProgrammStorage neu zu organisieren.
    /// </summary>
    internal class StandardCodedInterfaceGuideline : CodedInterfaceGuidelineBase
    {
        public StandardCodedInterfaceGuideline(IDataMemberResolverInternal dataMemberResolverInternal, ICodedTree codedTree, IOfflineBlockBase block)
            : base(dataMemberResolverInternal, codedTree, block, false)
        {
        }

        /// <summary>
        /// There is no block-type check here, unlike in LibraryCodedInterfaceGuideline, so every
        /// call that passes CheckNotLocked applies the override.
        /// </summary>
        public override void OverrideSectionOf(IInterfaceMember dataMember, Section section)
        {
            CheckNotLocked();
            InternalOverrideSectionOf(Unwrap(dataMember), section);
        }
    }
}
