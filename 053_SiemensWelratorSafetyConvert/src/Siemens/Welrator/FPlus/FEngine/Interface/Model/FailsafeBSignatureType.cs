namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// B-signature kinds of the F-engine model (older model); values as in the safety interface's enum of this name.
    /// </summary>
    public enum FailsafeBSignatureType
    {
        InterfaceItem = 0,
        Instance = 1,
        MultiInstance = 2,
        NotExistingPlainVariable = 3,
        Array = 4,
        IfStructure = 5,
        PropagationExpectation = 6,
    }
}
