// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface IIpiExportContext, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiExportContext
    {
        /// <summary>The project object of the IPI file the export writes into (the parent of its targets).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject IpiProject { get; }

        /// <summary>The target object in the IPI file the exported types and instances are built below.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject IpiTarget { get; }

        /// <summary>Which exported objects have which objects in the IPI file.</summary>
        IIpiObjectMap ObjectMap { get; }

        /// <summary>The log the export writes its messages to.</summary>
        Siemens.Automation.CommonServices.PersistentLogging.IWriteableLog WriteableLog { get; }
    }
}
