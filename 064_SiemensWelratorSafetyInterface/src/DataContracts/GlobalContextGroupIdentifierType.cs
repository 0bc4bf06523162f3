namespace Siemens.Welrator.Safety.Interface.DataContracts;

public enum GlobalContextGroupIdentifierType
{
    /// <summary>
    /// Implicit values, so changing the order renumbers them.
    /// </summary>
    PlainRelatedLabelName,
    CorrectionLabelName,
    JumpBSignatureCorrection,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    CorrectionLabel = 3,
    JumpBSignatureCorrectionValue = 4,
    NetworkIdentifier = 5,
    PlainJumpLabelDistance = 6,
    PlainLabel = 7,
    PlainLabelName = 8,
}
