/*
 * Describes an operand by its instance identifiers and field name, plus the inherited debug text.
 * The identifier sequence is stored as the reference passed in, so a lazily evaluated or later
 * changed source is enumerated again by each reader.
 */
using System.Collections.Generic;
using IOperandDescriptionData = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IOperandDescriptionData;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.Components
{
    internal class OperandDescriptionData : DebugInfoData, IOperandDescriptionData
    {
        public OperandDescriptionData(IEnumerable<uint> instanceIdentifiers, 
                                      string fieldName,
                                      string debugInfo = ""): base(debugInfo)
        {
            InstanceIdentifiers = instanceIdentifiers;
            FieldName = fieldName;
        }

        public IEnumerable<uint> InstanceIdentifiers { get; }

        public string FieldName { get; }

    }
}
