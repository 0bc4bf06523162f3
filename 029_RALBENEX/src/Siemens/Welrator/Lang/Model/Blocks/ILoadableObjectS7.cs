using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The attributes of a classic (S7) loadable object: the loadable binary of a block with the
    /// block type and number its header states.
    /// </summary>
    public interface ILoadableObjectS7 : IAttributeSet
    {
        CoreBlob BinaryData { get; set; }

        int BlockType { get; set; }

        int BlockNumber { get; set; }
    }
}
