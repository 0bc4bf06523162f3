using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.IdentManagerIntegration;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.IntegritySupport;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Rename
{
    /// <summary>
    /// Adapts symbol uses inside one block after a rename and refreshes the affected compile units.
    /// </summary>
    internal class BlockUsageAdaptationService : ISymbolUsageAdaptationSupport
    {
        private readonly IBusinessLogicResolver m_BusinessLogicResolver;
        private readonly ICompileUnitActivator m_CompileUnitActivator;

        public BlockUsageAdaptationService(IBusinessLogicResolver resolver, ICompileUnitActivator compileUnitActivator)
        {
            m_BusinessLogicResolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
            m_CompileUnitActivator = compileUnitActivator ?? throw new ArgumentNullException(nameof(compileUnitActivator));
        }

        #region ISymbolUsageAdaptationSupport Members

        bool ISymbolUsageAdaptationSupport.UpdateSymbols(ISwTarget target, IDeclaration usageDeclaration, List<RenameSymbolContext> renameSymbolContexts)
        {
            bool ret = true;

            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (usageDeclaration == null)
            {
                throw new ArgumentNullException(nameof(usageDeclaration));
            }

            // The target is only null-checked; the rename itself does not use it.
            ret &= RenameSymbol(usageDeclaration, renameSymbolContexts);

            return ret;
        }

        #endregion ISymbolUsageAdaptationSupport Members

        /// <summary>
        /// Adapt Usages of all Symbols that got an Rename-Context
        /// </summary>
        /// <param name="usageDeclaration">declaration to rename the symbol which is referenced</param>
        /// <param name="renameSymbolContexts">renaming context containing elementary operand renaming operations</param>
        /// <returns>true if renaming was successful, otherwise false</returns>
        private bool RenameSymbol(IDeclaration usageDeclaration, List<RenameSymbolContext> renameSymbolContexts)
        {
            // casting BlockInterface to a IIECPLObject is a temporary solution until we get a new BlockHandling Feature to operate on Containerlevel
            var blockInterfaceOfDeclaration = m_BusinessLogicResolver.GetBusinessLogic<IIECPLObject>(usageDeclaration);

            if (blockInterfaceOfDeclaration == null)
            {
                throw new InvalidOperationException("Declaration where usages need to be renamed, could not be resolved.");
            }

            var identClient = (blockInterfaceOfDeclaration.BlockInterface).GetService(typeof(IIdentClient)) as IIdentClient;
            if (identClient == null)
            {
                throw new InvalidOperationException("IdentClient is not available.");
            }

            //get IdentClient-Monitoring State
            bool identClientMonitoringState = identClient.IsMonitoringNotifications;

            //get IECPL-TextEditor KnowHow Active Status
            bool identKnowHowIsActive = blockInterfaceOfDeclaration.IsKnowHowProtectionActive(false);

            // if know how is active we are not allowed to change the decompiled source. 
            // Otherwise the user will loose the ability to edit the block.
            // No problems with the nativ COMPU model (SoI). This only affects the correct display of the source.
            System.IDisposable compileUnitActivator = null;
            // Under know-how protection the compile units are left alone, and the using below
            // receives null, which it allows.
            if (!identKnowHowIsActive)
            {
                compileUnitActivator = m_CompileUnitActivator.ActivateCompileUnits(blockInterfaceOfDeclaration as ICodeBlock);
            }

            IdentManagerRenameResult renameResult;

            //mute identClient
            using (identClient.Observe(this))
            {
                //disable frontport updates
                using (compileUnitActivator)
                {
                    var identManagerRenameService =
                        (IIdentManagerRenameHandler)(blockInterfaceOfDeclaration.IdentManager).GetService(typeof(IIdentManagerRenameHandler));

                    //call Renameservice of IdentManager
                    renameResult = identManagerRenameService.RenameSymbols(renameSymbolContexts[0].SourceDeclaration, renameSymbolContexts);

                    //__Update_CompileUnits for Statement-List Representation
                    //do it only in case you get a successful return-value of the IdentManagerRename
                    //if the identClient-Monitoring is active skip updating. we do not pass Editor-Code-Rename messages to S7-Modell with active identClientMonitoring.
                    if (renameResult.IsRenameSuccessful && !identClientMonitoringState && !identKnowHowIsActive)
                    {
                        UpdateCompileUnits(blockInterfaceOfDeclaration,
                            renameResult.UpdateInfos);
                    }
                }
            }

            return renameResult.IsRenameSuccessful;
        }

        /// <summary>
        /// Update (recompile/remake) affected CompileUnits for Statement-List Representation (O_Richtung)
        /// </summary>
        /// <param name="block">the block which should be updated</param>
        /// <param name="originIdentsChanged">information about the renamed idents (update information which identifies the units to recompile/remake)</param>
        private void UpdateCompileUnits(IIECPLObject block, IDictionary<int, List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>> originIdentsChanged)
        {
            // Only code blocks have compile units; other IECPL objects need nothing more.
            if (!(block is ICodeBlock iecPLObj))
            {
                //___EXIT_point___
                return;
            }

            foreach (var compileUnit in iecPLObj.CompileUnits)
            {
                // Update infos are keyed by compile unit RefID; units with no entry are left as
                // they are.
                if (originIdentsChanged.ContainsKey(compileUnit.RefID))
                {
                    List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> updateInfos = originIdentsChanged[compileUnit.RefID];

                    //no translations here, all translations should be done by STG_Platform
                    compileUnit.UpdateMake(updateInfos.ToArray(),
                        false        // don't need to open ScopedCompile
                        );               // don't close

                    //_timestamp_update_
                    ((IIECPLObject)iecPLObj).TimeStamps.Set(TimestampType.CompileUnit, DateTime.MinValue);
                }
            }
        }
    }
}
