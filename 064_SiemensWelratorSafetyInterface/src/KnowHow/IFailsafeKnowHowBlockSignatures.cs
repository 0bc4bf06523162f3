using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Contains the block signatures for failsafe blocks.
    /// </summary>
    public interface IFailsafeKnowHowBlockSignatures
    {
        /// <summary>
        /// The signature of a failsafe block. This signature contains f-ness of the block wiring.
        /// </summary>
        int BlockSignatureWithF { get; }

        /// <summary>
        /// The signature of the given block without f-ness of the block wiring.
        /// </summary>
        int BlockSignatureWithoutF { get;  }
    }
}
