using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.File.Model
{
    /// <summary>
    /// The attribute set of the address of an IPI instance: the number of its data block and the
    /// operand range it lies in.
    /// </summary>
    public interface IIPITagAddress : IAttributeSet
    {
        int DBNumber { get; set; }
        int OperandRange { get; set; }
    }
}
