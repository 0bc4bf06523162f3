/*
 * Exports a single browsed item to an IPI target by picking an export strategy for it and running
 * an exporter created for that strategy. Two functions do the work: a strategy selector decides
 * whether an item can be exported at all, and an exporter factory builds the exporter. Either
 * failure path, validation before export or the export itself, copies the exporter's error entries
 * into the context's writable log and returns false. By default, DB items go through an instance
 * transition and UDT items through a type transition.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.IPI.BL;
    using Siemens.Automation.CommonServices.PersistentLogging;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal sealed class TargetItemExporter : DlcBase, IIpiItemExporter
    {
        private readonly Func<IIpiExportContext, IBrowsable, IExporter> m_ExporterFactory;

        private readonly Func<IBrowsable, Exporter.ExportStrategy> m_StrategySelector;

        public TargetItemExporter() : this(DefaultFactory)
        {
        }

        /// <summary>
        /// Lets callers supply their own exporter factory and strategy selector in place of
        /// DefaultFactory.
        /// </summary>
        internal TargetItemExporter(Factory factory)
        {
            m_ExporterFactory = factory.ExporterFactory;
            m_StrategySelector = factory.StrategySelector;
        }

        public bool CanExport(IBrowsable sourceItem)
        {
            Exporter.ExportStrategy strategy = m_StrategySelector(sourceItem);
            return strategy != Exporter.ExportStrategy.NONE;
        }

        public void PrepareForExport(IBrowsable selectedObjects)
        {            
        }

        public bool Export(IIpiExportContext exportContext, IBrowsable sourceItem)
        {
            // The strategy is checked before the context, so an item with strategy NONE returns
            // false even when exportContext is null.
            if (m_StrategySelector(sourceItem) == Exporter.ExportStrategy.NONE)
            {
                return false;
            }

            if (exportContext == null)
                throw new ArgumentNullException(nameof(exportContext));

            IExporter exporter = m_ExporterFactory(exportContext, sourceItem);
            // IsValidExport is checked first so that the errors gathered while the transitions
            // were built are logged without trying to export.
            if (!exporter.IsValidExport)
            {
                //Export was not possible, log errors                
                foreach (LogEntryData errorEntry in exporter.ErrorLogEntries)
                {
                    exportContext.WriteableLog.Log(errorEntry);
                }

                return false;
            }

            if (!exporter.Export())
            {
                //Export was not successful, log errors
                foreach (LogEntryData errorEntry in exporter.ErrorLogEntries)
                {
                    exportContext.WriteableLog.Log(errorEntry);
                }

                return false;
            }

            return true;
        }

        public IEnumerable<IBrowsable> GetDirectPredecessors(IBrowsable sourceItem)
        {
            // No predecessors are reported. The item's used types are exported by its own
            // transitions instead.
            return new IBrowsable[0];
        }

        private static readonly Factory DefaultFactory = new Factory(
            (exportContext, browsable) => {
                IExportTransition transition;
                switch(Exporter.GetExportStrategy(browsable))
                {
                    case Exporter.ExportStrategy.DB:
                        transition = IpiInstanceTransition.Factory.Create(exportContext, browsable).GetInstance();
                        break;
                    case Exporter.ExportStrategy.UDT:
                        // A UDT exported on its own has no top-level DB, so its not-up-to-date
                        // errors use the message without a DB name.
                        transition = IpiTypeTransition.Factory.Create(
                            exportContext, null, browsable, false).GetInstance();
                        break;
                    default:
                        // Strategies other than DB and UDT get no exporter.
                        return null;
                }

                return new Exporter(transition);
            }, Exporter.GetExportStrategy);

        internal struct Factory
        {
            public Func<IIpiExportContext, IBrowsable, IExporter> ExporterFactory { get; }

            public Func<IBrowsable, Exporter.ExportStrategy> StrategySelector { get; }

            public Factory(
                Func<IIpiExportContext, IBrowsable, IExporter> exporterFactory,
                Func<IBrowsable, Exporter.ExportStrategy> strategySelector)
            {
                ExporterFactory = exporterFactory;
                StrategySelector = strategySelector;
            }
        }
    }
}
