using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface used to transfer CALLI info between STL and WPL. (see bug OS2-44891)
    /// </summary>
    [PublicUse]
    public interface IInstanceToUpdateInfo
    {
        /// <summary>
        /// The refId to identify that this is a point about CALLI in an sclblock.
        /// </summary>
        int InstanceIdentRefId { get; }

        /// <summary>
        /// The refId to identify that this is a point about CALLI in an sclblock.
        /// </summary>
        int InstructionIdentRefId { get; }

        /// <summary>
        /// The edge id of CALLI.
        /// </summary>
        int NetId { get; }

        /// <summary>
        /// The uid  to identify that this is a point about CALLI in an sclblock.
        /// </summary>
        int UId { get; }
    }
}
