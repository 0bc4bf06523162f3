using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Supplies parsers for syntax checks. Each kind of parser comes in two overloads: one takes an
    /// explicit UID provider and the other does not. GetParser serves graph and list elements and
    /// needs a mnemonic. GetInitValueParser serves initialization values of global and local data
    /// blocks and UDT data tags, and needs no mnemonic.
    /// </summary>
    public interface ISyntaxCheckParserSupplier
    {
        /// <summary>
        /// Gets a parser to that can be used for syntax checks on graph and list elements.
        /// </summary>
        /// <param name="compileUnit">The compile unit for which the parser shall be prepared for.</param>
        /// <param name="mnemonic">The mnemonic.</param>
        IParserInternal GetParser(ICompileUnit compileUnit, Mnemonic mnemonic);

        /// <summary>
        /// Gets a parser to that can be used for syntax checks on graph and list elements.
        /// </summary>
        /// <param name="compileUnit">The compile unit for which the parser shall be prepared for.</param>
        /// <param name="mnemonic">The mnemonic.</param>
        /// <param name="uidProvider">The UID provider.</param>
        IParserInternal GetParser(ICompileUnit compileUnit, Mnemonic mnemonic, IUIdProvider uidProvider);

        /// <summary>
        /// Gets a parser to that can be used for syntax checks initialization values of global and local data blocks and UDT data tag.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        IParserInternal GetInitValueParser(ICompileUnit compileUnit);

        /// <summary>
        /// Gets a parser to that can be used for syntax checks initialization values of global and local data blocks and UDT data tag.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="uidProvider">The UID provider.</param>
        IParserInternal GetInitValueParser(ICompileUnit compileUnit, IUIdProvider uidProvider);
    }
}
