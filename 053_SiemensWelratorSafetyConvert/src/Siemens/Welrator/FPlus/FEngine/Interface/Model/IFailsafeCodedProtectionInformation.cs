namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's coded protection information: what the protection belongs to.
    /// </summary>
    public interface IFailsafeCodedProtectionInformation : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        CodedProtectionInformationBelonging Belonging { get; set; }
    }
}
