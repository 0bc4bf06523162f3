namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Fixed B-signature kinds of the F-engine model (older model); values as in the safety interface's enum of
    /// this name, which the data type converter maps them to by value.
    /// </summary>
    public enum FailsafeFixedBSignatureType
    {
        First = 0,
        Last = 1,
        Temp = 2,
    }
}
