/*
 * Bundles macro code generation, coded tree writing, block cleaning and macro information into one
 * contract. It adds three things: a lookup of the top-level element of an F code block, writing of
 * text code into failsafe or standard blocks, and a qualifier identifier factory.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface ICodeGenerator : IMacroCodeGenerator, ICodedTreeWriter, ICodeBlockCleaner, IMacroInformationService
    {
        /// <summary>
        /// Returns the root element, whose children and operands are exposed through
        /// IFailsafeCodeElement.
        /// </summary>
        IFailsafeCodeElement GetTopLevelCodeElement(IFCodeBlock codeBlock);

        void WriteFailsafeBlock(IFCodeBlock codeBlock, string code);

        void WriteStandardBlock(ICodeBlockBase codeBlock, string code);

        IQualifierIdentifierFactory QualifierIdentifierFactory { get; }
    }
}
