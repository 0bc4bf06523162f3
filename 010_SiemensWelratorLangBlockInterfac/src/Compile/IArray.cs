using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The OMS+ type information of an array: its dimensions and the padding of its elements.
    /// </summary>
    public interface IArray : IDataType
    {
        ArrayDimension[] Dimensions { get; }

        IPadding Padding { get; }
    }
}
