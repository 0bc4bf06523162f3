/*
 * Base for ident factories. It holds one compile unit, which must not be null, and derives from it
 * the PLC, the parent block, the ident manager and cross-reference locations.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Impl.Factory
{
    using System;

    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Identifiers.Idents;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    using IIdentManagerExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal;

    internal class IdentFactoryBase
    {
        private readonly ICompileUnit m_CompileUnit;

        public IdentFactoryBase(ICompileUnit compileUnit)
        {
            this.m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
        }

        protected VELVOTROInfo PLC => this.m_CompileUnit.Parent.PLC;

        protected IBlock Block => this.m_CompileUnit.Parent;

        protected IIdentManager GetIdentManager()
        {
            return (IIdentManager)this.m_CompileUnit?.Parent?.IdentManager;
        }

        /// <summary>
        /// The location takes the compile unit's RefID as network id and the caller's uId. For
        /// example, RefID 7 and uId 3 give NetId 7 and UId 3.
        /// </summary>
        protected Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation GetLocation(int uId)
        {
            int networkId = this.m_CompileUnit?.RefID ?? 0;
            return new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation() { NetId = networkId, UId = uId };
        }

        protected ICompileUnit CompileUnit => this.m_CompileUnit;
    }
}
