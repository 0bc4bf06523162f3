namespace Siemens.Welrator.Safety.Interface.DataContracts;

public enum GlobalContextGroupIdentifierType
{
    /// <summary>
    /// Implicit values, so changing the order renumbers them.
    /// </summary>
    PlainRelatedLabelName,
    CorrectionLabelName,
    JumpBSignatureCorrection,
}
