namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's block print data: the printed start value signature.
    /// </summary>
    public interface IFBlockPrintData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string PrintData { get; set; }
    }
}
