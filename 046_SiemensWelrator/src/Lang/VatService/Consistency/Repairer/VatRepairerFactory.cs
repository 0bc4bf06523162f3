/*
 * Builds the repairer for one variable table storage as a chain of individual repairers, chosen by
 * the repair context given at construction. Each call creates a fresh chain and a fresh value
 * format provider, and loads the debug service from the working context's DlcManager. The
 * repairers are then added in a fixed order: unsupported formats are replaced, cross references
 * are checked and repaired, incomplete cross references are repaired, and finally checked
 * collisions are detected.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Consistency.Repairer.CheckedCollisions;
using Siemens.Welrator.Lang.VatService.Consistency.Repairer.Format;
using Siemens.Welrator.Lang.VatService.Consistency.Repairer.XRef;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer
{
    internal class VatRepairerFactory : IVatRepairerFactory
    {
        /// <summary>
        /// Initializes a new instance of <see cref="VatRepairerFactory" />.
        /// </summary>
        /// <param name="workingContext">The current working context.</param>
        /// <param name="repairContext">The repair context.</param>
        public VatRepairerFactory(IWorkingContext workingContext, RepairContext repairContext)
        {
            WorkingContext = workingContext;
            RepairContext = repairContext;
        }

        private IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Holds the repair context.
        /// </summary>
        private RepairContext RepairContext { get; }

        /// <inheritdoc/>
        public IVatRepairer CreateRepairer(IVarTableStorage storage)
        {
            // A null storage is rejected here, before any repairer is built or any service is
            // loaded.
            if (storage == null)
                throw new ArgumentNullException("storage");

            VatRepairerChain repairerChain = new VatRepairerChain();
            AddRepairers(repairerChain, storage);
            return repairerChain;
        }

        /// <summary>
        /// Adds the repairers for the variable table to the chain.
        /// </summary>
        private void AddRepairers(IVatRepairerChain chain, IVarTableStorage storage)
        {
            IValueFormatProviderAccess valueFormatProvider = ValueFormatProviderAccess.Create(WorkingContext.DlcManager);
            var debugService = LoadDebugService(WorkingContext.DlcManager);

            // The default enum value and ImportExport both add the same four repairers in the same
            // order. Any other context value adds none, which gives an empty chain whose check and
            // repairs return true.
            switch (RepairContext)
            {
                case default(RepairContext):
                    chain.Add(new ReplaceUnsupportedFormats(storage, valueFormatProvider.DefaultValueFormatProvider));
                    chain.Add(new XRefCheckAndRepairer(storage, WorkingContext));
                    chain.Add(new IncompleteXRefRepairer(storage));
                    chain.Add(new DetectCheckedCollisions(storage, debugService));
                    break;

                case RepairContext.ImportExport:
                    chain.Add(new ReplaceUnsupportedFormats(storage, valueFormatProvider.DefaultValueFormatProvider));
                    chain.Add(new XRefCheckAndRepairer(storage, WorkingContext));
                    chain.Add(new IncompleteXRefRepairer(storage));
                    chain.Add(new DetectCheckedCollisions(storage, debugService));
                    break;
            }
        }

        private IDebugService LoadDebugService(IDlcManager dlcManager)
        {
            // The service is looked up by name and cast directly. A loaded object of another type
            // throws InvalidCastException, while a null result passes through the cast as null.
            var debugService =
                (IDebugService)dlcManager.Load("PlcLanguages.BlockLogic.DebugService");
            return debugService;
        }
    }
}
