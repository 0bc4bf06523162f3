/*
 * Derives a call-box usage from a block's interface info and an optional instance ident. The
 * checks run in a fixed order, so earlier rules win.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage
{
    internal static class CallBoxUsageFactory
    {
        /// <summary>
        /// Get 'CallBoxUsage' depends on call box info.
        /// </summary>
        /// <param name="blockInterfaceInfo">The used Block</param>
        /// <param name="instance">The instance if the block
        /// is a multi instance</param>
        /// <returns>'CallBoxUsage'</returns>
        public static CallBoxUsage GetCallBoxUsage(IBlockInterfaceInfoInternal blockInterfaceInfo, IIdent instance)
        {
            // Without block info the usage cannot be determined.
            if (blockInterfaceInfo == null)
            {
                return CallBoxUsage.Undef;
            }

            BlockClass blockClass = blockInterfaceInfo.BlockType;

            if (blockClass == BlockClass.Undef)
            {
                return CallBoxUsage.Undef;
            }
            // STL functions and function blocks yield FunctionCall even when an instance is given,
            // because this check precedes the instance check.
            if (blockClass == BlockClass.STL_Function || blockClass == BlockClass.STL_FunctionBlock)
            {
                return CallBoxUsage.FunctionCall;
            }
            if (instance != null)
            {
                // The ident info comes from the instance's own ident manager, cast to
                // IIdentManager; if IsParaStatAccess holds for the instance the result is
                // LocalCall, otherwise GlobalCall.
                if (((IIdentManager)instance.IdentManager).WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo().IsParaStatAccess(instance))
                {
                    return CallBoxUsage.LocalCall;
                }
                return CallBoxUsage.GlobalCall;
            }
            // With no instance, every other defined block class yields GlobalCall.
            return CallBoxUsage.GlobalCall;
        }
    }
}
