using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An instruction part (not a call) of a parsed text ladder network.
    /// </summary>
    public interface IInstructionPart : IPart
    {
        /// <summary>The names of the instance path, outermost first.</summary>
        string[] GetInstanceNames();

        OperandsScope InstanceOperandScope { get; }
    }
}
