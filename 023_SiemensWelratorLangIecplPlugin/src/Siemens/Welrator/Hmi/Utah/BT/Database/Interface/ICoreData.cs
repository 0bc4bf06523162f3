namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>
    /// A record the IEC plug-in hands to the HMI: a tag table with its tags or a data block with its members.
    /// </summary>
    public interface ICoreData
    {
    }
}
