namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The expando attributes of a block, set and read by name through IGenericAttributeSet (the meta
    /// model declares this set without generated attributes).
    /// </summary>
    public interface IExpandoInformationData : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
