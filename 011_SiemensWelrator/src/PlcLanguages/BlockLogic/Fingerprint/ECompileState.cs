namespace Siemens.Welrator.PlcLanguages.Fingerprint
{
    /// <summary>
    /// The state of an object's fingerprint data, as its fingerprint attribute set keeps it (ValidState, a byte):
    /// CREATED once the fingerprints were computed; a new object's state is 0.
    /// </summary>
    public enum ECompileState : byte
    {
        CREATED = 1
    }
}
