using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory
{
    /// <summary>
    /// Factory for creating a BrivobexCodeElement..
    /// </summary>
    internal interface IBrivobexCodeElementFactory
    {
        /// <summary>
        /// The builder returned here has a CreateRootElement that takes no input, so the root
        /// statement given at this point decides the tree it produces. CreateRootElement and both
        /// block code writer methods below take the same arguments as the methods of the same names
        /// on IFCodeGenerationBlFactory.
        /// </summary>
        ICodeElementTreeBuilder CreateStatementTreeBuilder(IFailsafeBrivobexStatementAdapter iecplRoot);

        /// <summary>
        /// Creates an sclstatement which extract the failsafe and iecpl statement adapter.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The <see cref="IBrivobexStatementAdapter"/>.</returns>
        IBrivobexStatementAdapter CreateBrivobexStatementExtractor(IFCodeBlock codeBlock);

        /// <summary>
        /// Creates a new instance of <see cref="IFailsafeCodeOperand"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="ident">The ident.</param>
        /// <returns>The new instance of <see cref="IFailsafeCodeOperand"/>.</returns>
        IFailsafeCodeOperand CreateFailsafeCodeOperand(string text, IIdent ident);

        /// <summary>
        /// Creates the failsafe code block writer.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        IBlockCodeWriter CreateFailsafeBlockCodeWriter(ICodeBlockBase codeBlock);

        /// <summary>
        /// Creates the standard code block writer.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        IBlockCodeWriter CreateStandardBlockCodeWriter(ICodeBlockBase codeBlock);

        /// <summary>
        /// Creates the root element.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The <see cref="IFailsafeCodeElement"/> root element.</returns>
        IFailsafeCodeElement CreateRootElement(IFCodeBlock codeBlock);

        /// <summary>
        /// Creates the cache element.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        ICodeElementBlockCacheElement CreateCodeElementBlockCacheElement(IFCodeBlock codeBlock);

        /// <summary>
        /// Creates the failsafe fragment.
        /// </summary>
        /// <param name="text">The text.</param>
        IFailsafeCodeFragment CreateFailsafeFragment(string text);

        /// <summary>
        /// Creates the failsafe code element.
        /// </summary>
        /// <param name="statementType">Type of the statement.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="items">The items.</param>
        IFailsafeCodeElement CreateFailsafeCodeElement(StatementTypeEnum statementType, string condition, IFailsafeCodeItemList items);

        /// <summary>
        /// Creates the failsafe code item list.
        /// </summary>
        /// <param name="items">The items.</param>
        IFailsafeCodeItemList CreateFailsafeCodeItemList(System.Collections.Generic.IEnumerable<ICodeItem> items);

        /// <summary>
        /// Creates the forward looking enumerator.
        /// </summary>
        /// <typeparam name="T">The type of the enumerated elements.</typeparam>
        /// <param name="enumerable">The enumerable.</param>
        IForwardLookingEnumerator<T> CreateForwardLookingEnumerator<T>(System.Collections.Generic.IEnumerable<T> enumerable);
    }
}
