/*
 * Declares one operation that maps a global F program block context to a correction data block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalFProgramContextDataBlockCreator
    {
        IFDataBlock GetOrCreateAndFinishCorrectionDataBlock(IGlobalFProgramBlockContext blockContext);
    }
}
