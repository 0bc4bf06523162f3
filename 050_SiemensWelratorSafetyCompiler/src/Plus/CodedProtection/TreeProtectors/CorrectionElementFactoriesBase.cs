/*
 * Holds the five factories a correction element needs. CorrectionElementBase reads each property
 * only once, in its constructor, so set them before constructing an element; later assignments
 * reach no existing element.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal abstract class CorrectionElementFactoriesBase
    {
        public IInterfaceValueFactory InterfaceValueFactory { get; set; }

        public IProtectionInstructionFactory InstructionFactory { get; set; }

        public ICodedProtectionValueFactory CodedProtectionValueFactory { get; set; }

        public IValueCreatorFactory ValueCreatorFactory { get; set; }

        public ISupplementCachingFailsafeObjectFactory FailsafeObjectFactory { get; set; }
    }
}
