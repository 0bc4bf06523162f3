/*
 * Looks up the input settings for each context and picks one for a block. A block that implements
 * IFInstanceDataBlock uses the FInstanceDb context, and every other block uses FBlock. A context
 * with no entry raises a FailsafeException.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class CodedIdentificationInfo : ICodedIdentificationInfo
    {
        /// <summary>
        /// contains information for CI calculation process by CI context.
        /// </summary>
        public IDictionary<CodedIdentificationContext, ICodedIdentificationInput> CodedIdentificationInputs
        {
            // Must be assigned before either lookup runs, because GetCodedIdentification calls
            // TryGetValue on it without a null check.
            get; set;
        }

        public ICodedIdentificationInput DetermineCodedIdentification(IOfflineBlockBase block)
        {
            // Only the runtime type decides here, so any block not implementing
            // IFInstanceDataBlock falls through to FBlock.
            var context = block is IFInstanceDataBlock ? CodedIdentificationContext.FInstanceDb : CodedIdentificationContext.FBlock;

            return GetCodedIdentification(context);
        }

        public ICodedIdentificationInput GetCodedIdentification(CodedIdentificationContext context)
        {
            if (CodedIdentificationInputs.TryGetValue(
                context,
                out ICodedIdentificationInput input))
            {
                return input;
            }
            else
            {
                throw new FailsafeException($"No input defined for: {context}");
            }
        }
    }
}
