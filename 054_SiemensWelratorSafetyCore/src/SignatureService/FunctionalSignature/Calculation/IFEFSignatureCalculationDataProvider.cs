using System;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// An interface for calculating the functional signature for functional elements,
    /// which (may) requires data from program file blocks and compiler generated data e.g.:
    /// - Jump/Label
    /// - Macro
    /// <br/>(cpu, fob, rtg have its own interfaces)
    /// </summary>
    internal interface IFEFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Operation type value of the functional element.
        /// </summary>
        uint OpType { get; }

        [Obsolete("FOR3 related only")]
        uint NegationValue { get; }

        /// <summary>
        /// value from IMacro.MacroId
        /// </summary>
        [Obsolete("FOR4 related only")]
        uint PositionID { get; }

        /// <summary>
        /// value from IMacro.FirstUsagePosition
        /// </summary>
        [Obsolete("FOR4 related only")]
        uint GetFirstUsagePosition();

        /// <summary>
        ///  Macros only: Get the Number of 1st global file reference to the macro within the fb signature. This is for identification of the same generated safety macros with different file references UNSAFEMXR-75368 
        /// Value should be set iif it is a plus as the FOR4 / FOR3 macro-pos is always zero. 
        /// </summary>
        [Obsolete("only intended for plus / when implemented")]
        uint GetGlobalReferencePosition(); 

        /// <summary>
        /// optionally to FOR3
        /// </summary>
        bool HasCompensationValue(FSignatureType signatureType);

        /// <summary>
        /// optionally to FOR3
        /// </summary>
        /// <returns></returns>
        IFSignatureValue GetCompensationValue(FSignatureType signatureType);
    }
}
