using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Represents a block within a failsafe block list.
    /// </summary>
    // A block of the list is a node of the block table's tree (049's FailsafeBlockListElement is one).
    public interface IFailsafeBlockListElement : IFailsafeListElement, IFailsafeBlockListNode
    {
        // Both bases name the core object: it is one.
        new Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }

        /// <summary>
        ///     Gets the absolute name of the block.
        /// </summary>
        MultiLanguageString AbsolutName { get; }

        /// <summary>
        ///     Gets the function of the block in the failsafe program.
        /// </summary>
        MultiLanguageString FunctionInFailsafeProgram { get; }

        /// <summary>
        ///     Gets the function type of the block in the failsafe program.
        /// </summary>
        FailsafeBlockType FunctionTypeInFailsafeProgram { get; }

        /// <summary>
        ///     Gets the block.
        /// </summary>
        IBlock Block { get; }

        /// <summary>
        ///     Gets the block of the failsafe object model.
        /// </summary>
        ICommonBlockBase FomBlock { get; }

        /// <summary>
        ///     Gets the unique online name of the block.
        /// </summary>
        string UniqueOnlineName { get; }

        /// <summary>
        ///     Calculates the signature of the initial values.
        /// </summary>
        /// <param name="signature">The calculated signature.</param>
        /// <returns><c>true</c> if the signature was calculated.</returns>
        bool CalcInitialValueSignature(out MultiLanguageString signature);

        /// <summary>
        ///     Retrieves a value indicating whether this element is a failsafe block.
        /// </summary>
        bool IsFailsafeBlock();
    }
}
