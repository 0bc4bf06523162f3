/*
 * Holds the compile unit shared by the ident factories and derives from it the PLC, the parent
 * block, the ident manager and cross-reference locations. The constructor rejects a null compile
 * unit.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl.Factory
{
    internal class IdentFactoryBase
    {
        private readonly ICompileUnit m_CompileUnit;

        public IdentFactoryBase(ICompileUnit compileUnit)
        {
            this.m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
        }

        protected VELVOTROInfo PLC
        {
            get
            {
                return this.m_CompileUnit.Parent.PLC;
            }
        }

        protected IBlock Block
        {
            get
            {
                return this.m_CompileUnit.Parent;
            }
        }

        protected IIdentManager GetIdentManager()
        {
            return (IIdentManager)this.m_CompileUnit?.Parent?.IdentManager;
        }

        protected CrossRefLocation GetLocation(int uId)
        {
            // The net id is the compile unit's RefID, so RefID 7 with uId 3 gives NetId 7 and UId
            // 3. The fallback 0 would apply only if the unit were null.
            int netId = this.m_CompileUnit?.RefID ?? 0;
            return new CrossRefLocation
            {
                NetId = netId,
                UId = uId
            };
        }

        protected ICompileUnit CompileUnit
        {
            get
            {
                return this.m_CompileUnit;
            }
        }
    }
}
