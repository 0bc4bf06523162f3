using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Common.Base;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// Instance supervisions belong either to an instance DB or to a TagTable; type supervisions
    /// belong to block or UDT types.
    /// </summary>
    public interface IOpnsSupervisionHandling
    {
        /// <summary>
        /// Gets the ProDiag supervision attributes from an instance DB.
        /// </summary>
        /// <param name="dataBlock">The instance DB with the ProDiag supervision attribute</param>
        /// <returns>The supervision attributes</returns>
        string GetInstanceSupervisions(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock);

        /// <summary>
        /// Gets the ProDiag supervision attributes from an instance TagTable.
        /// </summary>
        /// <param name="tagTableCoreObject">The instance TagTable with the ProDiag supervision attribute</param>
        /// <returns>The supervision attributes</returns>
        string GetInstanceSupervisions(ICoreObject tagTableCoreObject);

        /// <summary>
        /// Gets the ProDiag supervision attributes from an block type.
        /// </summary>
        /// <param name="blockCoreObject">The block type core_object</param>
        /// <returns>The supervision attributes</returns>
        string GetBlockTypeSupervisions(ICoreObject blockCoreObject);

        /// <summary>
        /// Gets the ProDiag supervision attributes from a UDT type.
        /// </summary>
        /// <param name="udtCoreObject">The type UDT core_object</param>
        /// <returns>The supervision attributes</returns>
        string GetUdtTypeSupervisions(ICoreObject udtCoreObject);

        /// <summary>
        /// Returns true if the block type have ProDiag supervision attributes.
        /// </summary>
        /// <param name="blockCoreObject">The block type core_object</param>
        /// <returns>True or false</returns>
        bool HasBlockTypeSupervisions(ICoreObject blockCoreObject);

        /// <summary>
        /// Returns true if the UDT type have ProDiag supervision attributes.
        /// </summary>
        /// <param name="udtCoreObject">The UDT type core_object</param>
        /// <returns>True or false</returns>
        bool HasUdtTypeSupervision(ICoreObject udtCoreObject);

        /// <summary>
        /// Returns true if the instance DB has ProDiag supervision attributes.
        /// </summary>
        /// <param name="dataBlock">The instance DB</param>
        /// <returns>True or false</returns>
        bool HasInstanceSupervisions(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock);

        /// <summary>
        /// Returns true if the iinstance TagTable has ProDiag supervision attributes.
        /// </summary>
        /// <param name="tagTable">The instance TagTable</param>
        /// <returns>True or false</returns>
        bool HasInstanceSupervisions(ICoreObject tagTable);

        /// <summary>
        /// Set the ProDiag supervision attributes to a block type.
        /// The guards argument is an XML structure.
        /// </summary>
        /// <param name="blockCoreObject">The block type core_object</param>
        /// <param name="importObject">The import object created by an XDocument</param>
        void SetBlockTypeSupervisions(ICoreObject blockCoreObject, object importObject);

        /// <summary>
        /// Set the ProDiag supervision attributes to a UDT type.
        /// The guards argument is an XML structure.
        /// </summary>
        /// <param name="udtCoreObject">The UDT type core_object</param>
        /// <param name="importObject">The import object created by an XDocument</param>
        void SetUDtTypeSupervisions(ICoreObject udtCoreObject, object importObject);

        /// <summary>
        /// Set the ProDiag supervision attributes to a instance DB.
        /// The guards argument is an XML structure.
        /// </summary>
        /// <param name="blockOrTagTableCoreObject">The instance DB or TagTable core_object</param>
        /// <param name="importObject">The import object created by an XDocument</param>
        void SetInstanceSupervisionsToImportOnFinalizer(ICoreObject blockOrTagTableCoreObject, object importObject);

        /// <summary>
        /// Apply the changed supervision attribute to the current online connection
        /// </summary>
        /// <param name="blockOrTagTableCoreObject">The instance DB or TagTable core_object</param>
        void FinalizeInstanceSupervisionImport(ICoreObject blockOrTagTableCoreObject);
    }
}
