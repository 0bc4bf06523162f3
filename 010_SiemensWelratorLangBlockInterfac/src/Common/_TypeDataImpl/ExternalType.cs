using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>
    /// A block used as the type of a member (a user data type, a function block, a library type): the block,
    /// the name the type is written with and, for a library type, its library reference.
    /// </summary>
    internal sealed class ExternalType
    {
        public ExternalType(IIECPLObject block, string name, LibBlockRef libRef)
        {
            Block = block;
            Name = name ?? block?.Name;
            LibRef = libRef;
        }

        public ExternalType(ICoreObject block, string name, LibBlockRef libRef)
            : this(block.GetIECPLObject(), name, libRef)
        {
        }

        /// <summary>The block's business logic.</summary>
        public IIECPLObject Block { get; }

        /// <summary>The type's name: as written, else the block's name.</summary>
        public string Name { get; }

        /// <summary>The library reference of a library type; null for a type of the project.</summary>
        public LibBlockRef LibRef { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
