namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's fail-safe block information: the stored, serialized block identity (as the
    /// current model's IFBlockInfoExtension.FBlockIdentity holds it).
    /// </summary>
    public interface IFailsafePlusBlockInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        ArrayOfUnsignedBytes FBlockIdentity { get; set; }
    }
}
