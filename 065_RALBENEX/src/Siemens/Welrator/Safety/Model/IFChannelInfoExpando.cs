namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of an F-channel's information object (FChannelInfo): named values an older version
    /// kept there, such as the channel's link to its analog Q convert schema that 053's conversion moves.
    /// </summary>
    public interface IFChannelInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
