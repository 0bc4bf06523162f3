/*
 * Declares two lookups that each return a byte array PDU for an F-module, the second for CRC2
 * calculation.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal interface IPduCalculation
    {
        /// <summary>
        /// Gets initialized module Pdu.
        /// </summary>
        byte[] GetInitializedPduFor(IFModule fModule);
        
        byte[] GetInitializedPduForCrc2CalcFor(IFModule fModule);
    }
}
