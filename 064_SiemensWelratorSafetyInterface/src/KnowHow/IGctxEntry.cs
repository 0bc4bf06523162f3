using System;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{   
    /// <summary>
    /// The information of one GCTX entry.
    /// </summary>
    public interface IGctxEntry : ICloneable
    {
        /// <summary>
        /// Provides the GCTX_MemoryArrayIndex 
        /// </summary>
        int GCTX_MemoryArrayIndex { get; set; }

        /// <summary>
        /// Provides the GCTX_BlockMemoryArrayIndex
        /// </summary>
        int GCTX_BlockMemoryArrayIndex { get; set; }

        /// <summary>
        /// Provides the GCTX_AdditionalSignature
        /// </summary>
        GCTX_AdditionalSignature GCTX_AdditionalSignature { get; set; }

        /// <summary>
        /// Provides the GCTX_CallNumber
        /// </summary>
        int GCTX_CallNumber { get; set; }

		/// <summary>
		/// This value is important for the monitoring values during execution and must be set in safe mode even if "GCTX_CallNumber"
		/// isn't. 
		/// It is the call number of the fub of the callable, not of callers that call it (case in which "GCTX_CallNumber" is relevant). It is
		/// used to keep track of the fub call numbers at runtime.
		/// </summary>
		int GCTX_LocalCallNumberOfCallable { get; set; } 

        /// <summary>
        /// Gets the memory info for this GCTX.
        /// </summary>
        IMemberInfo MemberInfo { get; set; }
    }
}
