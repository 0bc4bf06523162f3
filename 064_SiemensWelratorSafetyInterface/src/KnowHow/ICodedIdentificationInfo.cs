using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Gives access to the coded identification inputs in F-Supplements and F-Libraries.
    /// </summary>
    public interface ICodedIdentificationInfo
    {
        /// <summary>
        /// Gets the coded identification inputs of this library.
        /// </summary>
        IDictionary<CodedIdentificationContext, ICodedIdentificationInput> CodedIdentificationInputs { get; }

        /// <summary>
        /// Determines the coded identification input for the given block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The coded identification input.</returns>
        ICodedIdentificationInput DetermineCodedIdentification(IOfflineBlockBase block);

        /// <summary>
        /// Gets the coded identification input for a certain context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The input.</returns>
        ICodedIdentificationInput GetCodedIdentification(CodedIdentificationContext context);
    }
}
