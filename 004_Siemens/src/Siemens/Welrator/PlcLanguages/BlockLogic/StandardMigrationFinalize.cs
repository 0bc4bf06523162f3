/*
 * Finalizes blocks after migration: each block whose core object carries a true DoDeleteObject
 * expando attribute is deleted, and each remaining FBD or LD block that is not know-how protected
 * has its ISOLATED compile units swapped for empty placeholder units. Replacement runs in two
 * passes: first the indices of the ISOLATED units are collected, then each one is purged, deleted
 * and re-created at the same index inside one ident manager scope. The new unit gets a localized
 * title and comment and is registered as a not compileable network through a DLC from the working
 * context.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.BusinessLib.DOLInternal;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.CoreModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.DLC;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.DLC;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.StandardMigration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.Interfaces.SPI.DLC;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.PLTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Properties;
using Siemens.Welrator.PlcLanguages.CrossReference.Interfaces.CrossReferenceDataProvider;
using Siemens.Welrator.PlcLanguages.CrossReference.Interfaces.Identifier.DLC;
using Siemens.Welrator.PlcLanguages.Dol.Impl;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class to manage migration
    /// </summary>
    public sealed class StandardMigrationFinalize : DlcBase, IMigrationFinalize
    {
        /// <summary>
        /// (Boolean) Property if true the object has to be deleted
        /// </summary>
        internal const string DoDeleteObject = "DoDeleteObject";
        /// <summary>
        /// Constructor
        /// </summary>
        public StandardMigrationFinalize() { }

        #region IMigrationFinalize Members

        /// <summary>
        /// Process the
        /// </summary>
        /// <param name="migratedBlocks"></param>
        void IMigrationFinalize.Process(IList<IBlock> migratedBlocks)
        {
            // A null list is rejected outright, while null entries inside the list are skipped one
            // by one.
            if (migratedBlocks == null)
            {
                throw new ArgumentNullException("migratedBlocks");
            }

            foreach (IBlock codeBlock in migratedBlocks)
            {
                if (codeBlock != null)
                {
                    // Short-circuit order matters: every block gets the delete check first, and
                    // only FBD and LD blocks that are not deleted are finalized.
                    if (!RemoveErroneousObjects(codeBlock) &&
                        (codeBlock.Language == ProgrammingLanguage.FBD ||
                         codeBlock.Language == ProgrammingLanguage.LD))
                    {
                        // Only blocks that survived the delete check get here, so finalization
                        // never touches a deleted object.
                        FinalizeBlock(codeBlock);
                    }
                }
            }
        }


        private void FinalizeBlock(IBlock migratedBlock)
        {
            if (migratedBlock != null)
            {
                // Relevant language: FBD
                CheckFailsafeCompileUnits(migratedBlock);
            }
        }


        /// <summary>
        /// Isochronous blocks are not supported by standard concepts
        /// </summary>
        /// <param name="migratedBlock"></param>
        private void CheckFailsafeCompileUnits(IBlock migratedBlock)
        {
            // Know-how protected blocks are left exactly as migrated, with no compile unit
            // replaced.
            if (migratedBlock.IsKnowHowProtected)
            {
                return;
            }
            // Non-FBD and non-LD blocks return here without any compile unit being replaced.
            if (migratedBlock.Language != ProgrammingLanguage.FBD &&
                migratedBlock.Language != ProgrammingLanguage.LD)
            {
                return;
            }

            var compileUnitIndicesToReplace = new List<int>();
            // Starting at -1 makes the first increment yield 0, so each stored index matches the
            // compile unit's position in CompileUnits.
            int currentIndex = -1;
            foreach (ICompileUnit compileUnit in migratedBlock.CompileUnits)
            {
                currentIndex++;
                // Only ISOLATED units are collected, for example units FBD, ISOLATED, FBD,
                // ISOLATED give the indices 1 and 3.
                if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.ISOLATED)
                {
                    compileUnitIndicesToReplace.Add(currentIndex);
                }
            }

            ReplaceCompileUnits(migratedBlock, compileUnitIndicesToReplace);
        }

        private void ReplaceCompileUnits(IBlock migratedBlock, IList<int> indexList)
        {
            if (indexList.Count == 0)
            {
                // this method is called with an empty list too!
                return;
            }

            string title          = BlockLogicResource.GetFeedbackString("EmptyBoxTitle");
            string comment        = BlockLogicResource.GetFeedbackString("EmptyBoxComment");
            // The culture comes from the project language of the block's core object context and
            // is used for both the title and the comment.
            var currentCulture    = CommentUtilities.CurrentProjectLanguage(((IBusinessLogicObject)migratedBlock).CoreObject.Context);

            // The block language is read once, so every new unit is created in that language.
            ProgrammingLanguage currentLanguage = migratedBlock.Language;

			// get DLCs
 			var dlcResolver = WorkingContext.DlcResolver;
			// The replacement helper factory is resolved once and asked for a fresh helper for
			// each replaced unit.
			var replaceNetworkForStandardMigrationDlc = dlcResolver.Get<IReplaceNetworkForStandardMigrationDlc>();
 
			// The scope stays open for all replacements, and its ident manager is the one handed
			// to the purge step; the using disposes the cookie afterwards.
			using (IIdentManagerCookie identManagerCookie = ((IIECPLObject)migratedBlock).IdentManager.Register(IdentManagerRegisterMode.CreateScope))            
            {                
               foreach (int index in indexList)
                {
					// create replaceNetWork
					IReplaceNetworkForStandardMigration replaceNetworkForStandardMigration = replaceNetworkForStandardMigrationDlc.GetNewReplaceNetworkForStandardMigration();

					// delete all contents, i.e. operands and (options?), because otherwise the contents would be transfered to the new compile unit (IxsaLor)
					replaceNetworkForStandardMigration.PurgeContentFromCompileUnit(migratedBlock.CompileUnits[index], (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)(object)identManagerCookie.IdentManager);

                    // now delete it and insert a new one with the same index
                    migratedBlock.CompileUnits.DeleteCompileUnitAt(index);
                    // Deleting and then inserting at the same index keeps the unit count and later
                    // positions unchanged, so the indices collected earlier stay valid.
                    ICompileUnit newCompileUnit = migratedBlock.CompileUnits.InsertNewCompileUnitAt(index, currentLanguage);

                    newCompileUnit.SetTitle(currentCulture, title);
                    newCompileUnit.SetComment(currentCulture, comment);
                    newCompileUnit.ProgrammingLanguage = currentLanguage;
					// The new unit is marked as a not compileable network only after its title,
					// comment and language are set.
					replaceNetworkForStandardMigration.AddNotCompileableFLDNetwork(newCompileUnit);

                }
            }
        }

        private static bool RemoveErroneousObjects(IBlock migratedBlock)
        {
            // The block is deleted only when the attribute is true, and the result tells Process
            // to skip finalization.
            if (((IBusinessLogicObject)migratedBlock).CoreObject.GetExpandoAttribute<bool>(DoDeleteObject))
            {
                ((IIECPLObject)migratedBlock).Delete();
                return true;
            }

            return false;
        }


        #endregion IMigrationFinalize Members
    }
}
