using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>Helpers of the IO functions of the link.</summary>
    internal static class IoFuncHelper
    {
        /// <summary>The roles an object plays in an action of the IO functions.</summary>
        internal static class ActionRoles
        {
            /// <summary>The object is the interface of the master the system data are requested for.</summary>
            public const ActionObjectRoles MasterInterface = ActionObjectRoles.MasterInterface;
        }
    }
}
