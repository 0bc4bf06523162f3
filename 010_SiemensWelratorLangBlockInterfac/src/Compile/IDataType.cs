namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The OMS+ type information of a member's data type, with the soft data type the block is compiled with
    /// (its comparers and segment lengths go by it).
    /// </summary>
    public interface IDataType : Siemens.Automation.OMSPlus.Managed.IDataType
    {
        SoftDataType Sdt { get; }
    }
}
