using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;

namespace Siemens.Welrator.PlcLanguages.PlcMigration
{
     /// <summary>
     /// Offers single entrypoints into the failsafe language to perform plc migration.
     /// </summary>
    #pragma warning disable CA1033 // Because of contract publishing, we have to publish interface externally. That's why we cannot make it sealed - that's okay.
    [PublicUse]
    public interface IFailsafePlcMigrationSupport
    {
        /// <summary>
        /// This method is called every time a PLC instance is being created, i.e. once per PLC migration assembly.
        /// This can happen at the beginning of the migration process, when the migration page is opened, at the end
        /// when the template library is checked for existence or at any other step in between.
        /// No instance of this type is retained over more than one phase of this process.
        /// </summary>
        /// <param name="classicPlc">The source PLC. Note that this instance is read only.</param>
        /// <param name="plusPlc">The target PLC. Note that this instance is read only and can be null in the final lifetime phase metioned above.</param>
        /// <param name="plcMigrationServices">Shows the migration services to use. Note that this instance will be null, during finalization.</param>
        void InitPlcMigration(ICoreObject classicPlc, ICoreObject plusPlc, IFailsafePlcMigrationServices plcMigrationServices);

        /// <summary>
        /// This method is called as soon as the block structure of the target block is created, i.e. before anything new is copied over
        /// from the source block.
        /// </summary>
        void RunBeforeCopyBlocksMigration();

        /// <summary>
        /// This method is called after copying blocks and after calculation of a full call graph with CallMapper.
        /// If you are interested in the doDevices callmap thats published in the mappingservices then do a call through plcMigrationservices.
        /// </summary>
        void RunAfterCopyBlocksMigration();
 
        /// <summary>
        /// This method is called just before the dialog for PLC migration closes.
        /// </summary>
        void RunFinalization();

        /// <summary>
        /// It is verified that no more references to the instance of this type exist, allowing the assembly to be unloaded.
        /// </summary>
        void Close();
    }
}
