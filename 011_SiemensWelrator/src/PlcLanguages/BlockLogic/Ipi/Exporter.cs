using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    /// <summary>
    /// Provides a context-depending export facility which can be configured with its export strategy.
    /// </summary>
    internal sealed class Exporter : IExporter
    {
        /// <summary>
        /// Strategy which can be adopted to a given composite.
        /// </summary>
        internal enum ExportStrategy
        {
            /// <summary>
            /// No composite strategy known.
            /// </summary>
            None,

            /// <summary>
            /// Handling of IEC/PLCbyCopy database instance type.
            /// </summary>
            DB,

            /// <summary>
            /// Handling of IEC/PLCbyCopy UDT type.
            /// </summary>
            UDT,

            // The name the target item exporter compares with.
            NONE = None
        }

        /// <summary>
        /// The aggregated <see cref="IExportTransition"/>, provides the strategy to adopt to that given composite.
        /// </summary>
        private readonly IExportTransition m_ExportTransition;

        /// <summary>
        /// Instantiates a new <see cref="Exporter"/>.
        /// </summary>
        /// <param name="exportTransition">The <see cref="IExportTransition"/> which holds the export specific transitions for a given composite.</param>
        public Exporter(IExportTransition exportTransition)
        {
            // The transition may be null. Every member below then reports "not exportable" instead
            // of throwing.
            m_ExportTransition = exportTransition;
        }

        /// <summary>
        /// Gets an <see cref="ExportStrategy"/> for the given <see cref="IBrowsable"/> element.
        /// </summary>
        /// <param name="sourceItem">The item to get the strategy for.</param>
        /// <returns>
        /// The strategy for the item or <see cref="ExportStrategy.None"/> if the item is not supported by the IPI Exporter.
        /// </returns>
        public static ExportStrategy GetExportStrategy(IBrowsable sourceItem)
        {
            ICoreObject coreObject;
            // Items that offer no core object service get no strategy.
            bool exportSupported = sourceItem.TryGetService(out coreObject);

            if (!exportSupported)
            {
                return ExportStrategy.None;
            }

            return GetExportStrategy(coreObject);
        }

        /// <summary>
        /// Gets an <see cref="ExportStrategy" /> for the given <see cref="ICoreObject"/> element.
        /// </summary>
        /// <param name="exportObject">The item to get the strategy for.</param>
        /// <returns>
        /// The strategy for the item or <see cref="ExportStrategy.None" /> if the item is not supported by the IPI Exporter.
        /// </returns>
        [SuppressMessage("Siemens.ApplicationDesign", "SD0040:NullcheckOnCoreObject", Justification = "Core object provided by framework.")]
        public static ExportStrategy GetExportStrategy(ICoreObject exportObject)
        {
            // exportObject must not be null. Only the object's type id decides the strategy.
            TypeId typeId = exportObject.GetObjectType().Id;

            // Standard and technological data blocks share the DB strategy.
            if (typeId == Lang.Model.Blocks.DataBlockData.TypeId || typeId == Lang.Model.Blocks.TechnologicalDataBlockData.TypeId)
            {
                return ExportStrategy.DB;
            }

            if (typeId == Lang.Model.Blocks.UserTypeData.TypeId)
            {
                return ExportStrategy.UDT;
            }

            return ExportStrategy.None;
        }

        #region IExporter

        /// <summary>
        /// Determines, whether the current export transition is able to perform the export to IPI.
        /// </summary>
        public bool IsValidExport
        {
            get
            {
                if (m_ExportTransition == null)
                {
                    return false;
                }

                return m_ExportTransition.IsExportable;
            }
        }

        /// <summary>
        /// Logging Messages, which proofs an export exceptional behaviour.
        /// </summary>
        public IEnumerable<Siemens.Automation.CommonServices.PersistentLogging.LogEntryData> ErrorLogEntries
        {
            get
            {
                if (m_ExportTransition == null)
                {
                    // An empty array is returned so callers can enumerate without a null check.
                    return new Siemens.Automation.CommonServices.PersistentLogging.LogEntryData[0];
                }

                return m_ExportTransition.ErrorLogs;
            }
        }

        /// <summary>
        /// Performs the block export from Logic to IPI.
        /// </summary>
        /// <returns>A value indicating if the export operation was successful. In case this value is false, the <see cref="ErrorLogEntries"/> will contain the error log entries. </returns>
        public bool Export()
        {
            if (m_ExportTransition == null)
            {
                return false;
            }

            // Export is not started in a refused state. ErrorLogEntries then gives the reasons.
            if (!m_ExportTransition.IsExportable)
            {
                return false;
            }

            return m_ExportTransition.Export();
        }
        #endregion
    }
}
