/*
 * Wraps a data block core object as a failsafe block. The constructor passes the core object and
 * its block data unchanged to the generic FBlock base. DataBlock returns the typed block from the
 * base only after a validity check.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Utils;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_RCOM;
using Siemens.Welrator.Safety.Tia.CompilerSettings;
using Siemens.Welrator.Safety.Tia.FOM.CodeGeneration.ACG.Compiler.Generator;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyTables.DataTypes.ManicplDB;
using BlockData = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.BlockData;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Blocks.Cores {
    internal abstract class FDataBlock : FBlock<IDataBlock>, IFDataBlock, IHasIecplDataBlock {
        protected FDataBlock(ICoreObject iecplBlock, BlockData blockData)
                     :
                        base(iecplBlock, blockData) {
        }

        public IDataBlock DataBlock {
            get {
                // The check runs on every read, before Block is handed out.
                CheckForIsValid();
                return Block;
            }
        }


    }
}
