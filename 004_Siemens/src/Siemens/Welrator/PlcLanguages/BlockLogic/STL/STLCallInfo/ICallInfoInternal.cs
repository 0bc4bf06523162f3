using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// The call info internal of the PLC languages (implemented by CallInfo).
    /// </summary>
    public interface ICallInfoInternal
    {
        void SetBlockInterfaceInfo(IReference[] op, int uID, bool compile, IIdent oldCallee);

        void SetGenericInterface(IReference[] op, int uID);

        void HandlePredefinedAssignment(Mnemonic mnemonic);

        int IDB_UId { get; set; }

        IList<IIdent> LifetimeStarts { get; }

        bool CheckParameterSpecialCallInfo(int num);

        bool BlockInterface_ParameterChanged(IIdent oldCallee, IBlockInterfaceInfo newBlockI);

        void UpdateTemplateCardinality();
    }
}
