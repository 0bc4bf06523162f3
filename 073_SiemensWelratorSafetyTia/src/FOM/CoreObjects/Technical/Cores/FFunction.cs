/*
 * Represents a failsafe function as a code block that adds no members of its own, so every
 * behaviour comes from FCodeBlock. Its only code is a constructor that hands all its inputs to
 * that base class.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using GetSourceCode = Siemens.Welrator.Safety.Interface.SourceExtractor.IBlockSourceFileWriter;
using Siemens.Welrator.Safety.Interface.FOM.Exceptions;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FFunction : FCodeBlock, IFFunction
    {
        /// <summary>
        /// Forwards the block, its data, the version converter, the common factory and the block
        /// name lookup to FCodeBlock unchanged and in the same order.
        /// </summary>
        public FFunction(ICoreObject iecplBlock, BlockData blockData, IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage): base(iecplBlock, blockData, converter, commonFactory, blocknameLookupStorage)
        { }
    }
}
