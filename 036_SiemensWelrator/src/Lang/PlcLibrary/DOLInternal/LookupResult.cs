using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLInternal
{
    /// <summary>
    /// What a lookup of a library element by its lookup text finds while the system library is
    /// generated: the block, the name it is shown under and its library reference.
    /// </summary>
    public sealed class LookupResult
    {
        public LookupResult(IIECPLObject block, string displayName, LibBlockRef libRef)
        {
            Block = block;
            DisplayName = displayName;
            LibRef = libRef;
        }

        public IIECPLObject Block { get; }

        public string DisplayName { get; }

        public LibBlockRef LibRef { get; }
    }
}
