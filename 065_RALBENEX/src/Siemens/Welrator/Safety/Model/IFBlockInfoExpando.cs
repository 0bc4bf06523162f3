namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of an F-block's information object (FBlockInfo): named values such as the
    /// functional signature's compensation data.
    /// </summary>
    public interface IFBlockInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
