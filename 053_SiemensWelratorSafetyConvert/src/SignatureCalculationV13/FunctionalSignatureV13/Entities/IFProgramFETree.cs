/*
 * Top of the functional element tree for an F program. It enumerates runtime group trees and takes
 * new ones through AddRuntimegroupFETree. It also exposes the overall and system signatures, the
 * system blocks and a container of IO wirings. GetAllBlockFeElements returns the block elements as
 * one sequence.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IFProgramFETree : IEnumerable<IRuntimegroupFETree>, ISystemBlocksOwner
    {
        void AddRuntimegroupFETree(IRuntimegroupFETree runtimegroupFeTree);

        IFSignatureValue OverallSignature { get; }
        IFSignatureValue SystemSignature { get; }

        /// <summary>
        /// Sits beside SystemBlocksHandler from ISystemBlocksOwner: this member is the handler,
        /// while that one is a container element.
        /// </summary>
        ISystemBlocksHandler SystemBlocks { get; }

        /// <summary>
        /// FEtree containing all input and output wirings
        /// </summary>
        IContainerFunctionalElement IoWirings { get; }

        IEnumerable<IBlockFunctionalElement> GetAllBlockFeElements();
    }
}
