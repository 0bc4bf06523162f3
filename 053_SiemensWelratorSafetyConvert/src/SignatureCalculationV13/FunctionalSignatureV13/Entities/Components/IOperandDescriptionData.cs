/*
 * Describes an operand for debugging through its field name and the instance identifiers that
 * belong to it.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IOperandDescriptionData : IDebugInfoData
    {
        IEnumerable<uint> InstanceIdentifiers { get; }
        string FieldName { get; }
    }
}
