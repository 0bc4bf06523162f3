using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    /// <summary>
    /// Factory encapsulates creation of codegeneration BL objects.
    /// </summary>
    internal interface IFCodeGenerationBlFactory
    {
        /// <summary>
        /// Gets the code generator implementation.
        /// </summary>
        /// <value>
        /// The code generator implementation.
        /// </value>
        ICodeGenerator CodeGeneratorImplementation { get; }

        /// <summary>
        /// Creates the root element.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The root <see cref="IFailsafeCodeElement"/> element.</returns>
        IFailsafeCodeElement CreateRootElement(IFCodeBlock codeBlock);

        /// <summary>
        /// Creates a failsafe code block writer.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The failsafe <see cref="IBlockCodeWriter"/>.</returns>
        IBlockCodeWriter CreateFailsafeBlockCodeWriter(ICodeBlockBase codeBlock);

        /// <summary>
        /// Creates a standard code block writer.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The standard <see cref="IBlockCodeWriter"/>.</returns>
        IBlockCodeWriter CreateStandardBlockCodeWriter(ICodeBlockBase codeBlock);

        /// <summary>
        /// Creates the macro machine.
        /// </summary>
        /// <returns>The <see cref="IMacroMachine"/>.</returns>
        IMacroMachine CreateMacroMachine();

        /// <summary>
        /// Creates a sequence of db value writer.
        /// </summary>
        /// <param name="evtalinbles">The evtalinbles.</param>
        /// <param name="resolverWithCache">(out) resolver with cache.</param>
        /// <returns>A sequence of db value writer <seealso cref="IDbValueWriter"/>.</returns>
        IEnumerable<IDbValueWriter> CreateDbValueWriter(IEnumerable<IBlockEvtalinble> evtalinbles, out IDataMemberResolverWithCache resolverWithCache);

        /// <summary>
        /// Creates a sequence of block interface updater <seealso cref="IBlockInterfaceUpdater"/>.
        /// </summary>
        /// <param name="evtalinbles">The evtalinbles.</param>
        /// <returns>Sequence of block interface updater <seealso cref="IBlockInterfaceUpdater"/>.</returns>
        IEnumerable<IBlockInterfaceUpdater> CreateBlockInterfaceUpdater(IEnumerable<IBlockEvtalinble> evtalinbles);

        /// <summary>
        /// Creates the macro convert.
        /// </summary>
        /// <returns>The <see cref="IMacroConvert"/>.</returns>
        IMacroConvert CreateMacroConvert();

        /// <summary>
        /// Creates the macro sources.
        /// </summary>
        /// <param name="macroStringFactory">The macro string factory.</param>
        /// <returns>A sequence of macro sources <seealso cref="MacroSource"/>.</returns>
        IEnumerable<MacroSource> CreateMacroSources(LocalStringFactory macroStringFactory);

        /// <summary>
        /// Creates the repository that answers GetPropagationMacroInformationFor. Unlike most other
        /// members of this factory it takes no argument, so anything the repository needs has to
        /// come from the factory's own state.
        /// </summary>
        IPropagationMacroInformationRepository CreatePropagationMacroInformationRepository();
    }
}
