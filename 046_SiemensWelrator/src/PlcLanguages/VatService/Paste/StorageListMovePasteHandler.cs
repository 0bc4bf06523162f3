using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Automation.CommonServices;
using System.Collections;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{ //GlobalResources.Inspectors_VAT, Openness
	/// <summary>
	/// Source storages have to be pasted. This is a move insert because the original should be removed.
	/// </summary>
	internal class StorageListMovePasteHandler : StorageListCopyPasteHandler
	{
		#region Member Fields
		/// <summary>Internal command processor used to execute commands</summary>
		private ICommandProcessor m_commandProcessor;
        /// <summary>Source Table reference.</summary>
        private Businesslogic.IVarTableInternal m_sourceTable;
		#endregion

		#region Constructors
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="commandProcessor">instance of command processor that is used to execute commands</param>
		/// <param name="targetCollection">target of paste</param>
		/// <param name="targetTable">target table</param>
		/// <param name="formatProvider">value format provider</param>
		/// <param name="sourceTable">source table</param>
        public StorageListMovePasteHandler(ICommandProcessor commandProcessor, IPasteTargetCollection targetCollection,
                                           Businesslogic.IVarTableInternal targetTable, IValueFormatProvider formatProvider, 
                                           Businesslogic.IVarTableInternal sourceTable)
			: base(targetCollection, targetTable, formatProvider)
		{
			m_commandProcessor = commandProcessor;
            m_sourceTable = sourceTable;
		}
		#endregion

        /// <summary>
        /// Determines if the source data can be pasted.
        /// </summary>
        /// <param name="sourceLineStorages">source data that should be pasted</param>
        /// <param name="pastePosition">pasting position</param>
        /// <returns><see langword="true"/> if source data can be pasted directly otherwise <see langword="false"/>.</returns>
        public override bool CanPaste(IList<IVarLineStorage> sourceLineStorages, int pastePosition)
        {
            // A move first needs everything a copy needs.
            bool canBasePaste = base.CanPaste(sourceLineStorages, pastePosition);
            if (!canBasePaste)
            {
                return false;
            }

            //Nothing moveable if source Table is read-only
            if (m_sourceTable != null && (m_sourceTable.IsReadOnly || m_sourceTable.Storage.CoreObject.Persistence.IsReadOnly))
            {
                return false;
            }

            // The position is normalised first so the own-position check compares real insert
            // indices.
            pastePosition = TargetCollection.VerifyInsertPosition(pastePosition);
            
            //check pasting behind own position
            if (AreSourceAndDestTablesEqual())
            {
                IVarLineCollectionStorage sourceCollection = m_sourceTable.Storage.GetVarLineCollectionStorage();

                if (sourceLineStorages == null)
                {
                    throw new System.ArgumentNullException("sourceLineStorages");
                }

                // Dropping rows onto their own place is refused. Example: rows 3 to 5 cut, paste
                // at 3 to 6 is refused; paste at 7 is allowed.
                if (IsFullMatch(sourceCollection, sourceLineStorages, pastePosition))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the found positions are adjacent to each other. (Refers to <see cref="CanPaste"/>.
        /// </summary>
        /// <param name="sourceCollection">The collection we're pasting from.</param>
        /// <param name="pastedStorages">The source storages.</param>
        private bool IsFullMatch(IVarLineCollectionStorage sourceCollection, IList<IVarLineStorage> pastedStorages, int pastePosition)
        {
            List<int> sourcePositions = GetSourcePositions(sourceCollection, pastedStorages);

            // None of the pasted rows are in the source, so it cannot be a paste onto itself.
            if (sourcePositions.Count == 0)
            {
                return false;
            }
            else if (sourcePositions.Count == 1)
            {
                // A single row pasted just before or just after itself would not move.
                return pastePosition == sourcePositions[0] || pastePosition == sourcePositions[0]+1;
            }
            else if (IsBlockCut(sourcePositions))
            {
                int firstElementPosition = sourcePositions.First();
                int blockEndPosition = sourcePositions.Last() + 1;

                // The block end is one past the last row, so inserting right after the block is
                // also refused.
                return pastePosition >= firstElementPosition
                    && pastePosition <= blockEndPosition;
            }
            else
            {
                // Scattered rows are allowed, because pasting them anywhere gathers them into one
                // block.
                return false;
            }
        }

        /// <summary>
        /// Checks whether the supplied positions are adjacent to each other and the last one is greater
        /// than the first.
        /// </summary>
        /// <param name="sourcePositions">The source storages' positions iside the collection we are copying
        /// from.</param>
        /// <returns>True if all positions are in single series: x, x+1, ..., x +n.</returns>
        private bool IsBlockCut(List<int> sourcePositions)
        {
            if (sourcePositions.Count == 0)
            {
                return false;
            }
            else if (sourcePositions.Count == 1)
            {
                return true;
            }
            
            // Each position is compared with the one before it; positions are sorted and
            // duplicates break the series.
            int expPos = sourcePositions[0];

            for (int i = 1; i < sourcePositions.Count; ++i)
            {
                if (sourcePositions[i] - expPos != 1)
                {
                    return false;
                }
                expPos = sourcePositions[i];
            }
            
            return true;
        }

        /// <summary>
        /// Gets integer array with pointers to the pasted storages' resp. positions.
        /// </summary>
        /// <param name="sourceCollection">The source collection.</param>
        /// <param name="pastedStorages">The pasted storages which positions should be fetched.</param>
        /// <returns>Returns integer array with the pasted storage positions.</returns>
        private static List<int> GetSourcePositions(IVarLineCollectionStorage sourceCollection,
                                                    IList<IVarLineStorage> pastedStorages)
        {
            List<int> sourcePositions = new List<int>(pastedStorages.Count);
            foreach(IVarLineStorage pastedVarLineStorage in pastedStorages)
            {
                // Rows not found in the source collection are left out, so only rows still in the
                // source count.
                int pos = sourceCollection.IndexOf(pastedVarLineStorage.UId);
                if (pos >= 0)
                {
                    sourcePositions.Add(pos);
                }
            }

            // Sorted because the clipboard order may differ from table order, and the block checks
            // need ascending positions.
            sourcePositions.Sort();
            return sourcePositions;
        }

		/// <summary>
		/// Paste the source data
		/// </summary>
		/// <param name="sourceLineStorages">source data that should be pasted</param>
		/// <param name="pastePosition">pasting position</param>
		/// <returns>pasted lines</returns>
		public override IList<IVarLine> Paste(IList<IVarLineStorage> sourceLineStorages, int pastePosition)
		{
			// When the paste is refused nothing is copied or deleted, and an empty list is
			// returned.
			if (CanPaste(sourceLineStorages, pastePosition))
			{
                // Source rows are looked up before pasting, because within one table the pasted
                // rows are new lines and the lookup must find the old ones.
                IList deletionCandidates = GetDeletionCandidates(sourceLineStorages);
                IList<IVarLine> copiedVarLines = base.Paste(sourceLineStorages, pastePosition);
                // The originals are deleted only after the copy, through a delete command, so
                // removal goes through the command processor like any other delete.
                DeleteSourceLines(deletionCandidates);
                return copiedVarLines;
			}
			else
			{
				return new List<IVarLine>(0);
			}
		}

        /// <summary>
        /// Returns a list of <see cref="VarLine"/> objects identifying the lines to be removed from the source table
        /// after the copy operation succeeds.
        /// </summary>
        /// <param name="sourceLineStorages">Lines provided via clipboard.</param>
        /// <returns>VarLines that are candidates that should be removed.</returns>
        private IList GetDeletionCandidates(IList<IVarLineStorage> sourceLineStorages)
        {
            List<IVarLine> varLines = new List<IVarLine>();

            // Without a source table nothing is deleted, so the move acts as a copy.
            if (m_sourceTable != null)
            {
                foreach (IVarLineStorage storage in sourceLineStorages)
                {
                    IVarLine varLine = m_sourceTable.GetVarLineByUid(storage.UId);
                    if (varLine != null)
                    {
                        varLines.Add(varLine);
                    }
                }
            }
            return varLines;
        }

        /// <summary>
        /// Deletes given VarLine objects from the paste source.
        /// </summary>
        /// <param name="deletionList">Items to be deleted.</param>
        private void DeleteSourceLines(IList deletionList)
        {
            // An empty list creates no delete command.
            if (deletionList.Count != 0)
            {
                ICommand deleteCommand = m_commandProcessor.CreateCommand("Common.Delete", deletionList);
                m_commandProcessor.Execute(deleteCommand);
            }
        }

        /// <summary>
        /// Sets force context value in case the owner table hasn't changed.
        /// </summary>
        /// <param name="sourceStorage">Source VarLineStorage the info is read from.</param>
        /// <param name="sourceUserValueStorage">Source VarValueStorage the info is read from. May be null if there is
        /// no user-defined value of this kind.</param>
        /// <param name="destValue">Destination VarValue the info is saved to.</param>
        protected override void AfterAssigningForceValueContext(IVarLineStorage sourceStorage, IVarValueStorage sourceUserValueStorage, Businesslogic.VarValue destValue)
        {
            // Within one table the force flag moves with the row: the copy takes it and the
            // original loses it.
            if (AreSourceAndDestTablesEqual())
            {
                Businesslogic.VarLine sourceVarLine = TargetTable.GetVarLineByUid(sourceStorage.UId) as Businesslogic.VarLine;
                // If the original row is no longer found, the copy ends up unchecked.
                bool enableCopiedValue = false;
                if (sourceVarLine != null && sourceVarLine.ForceValue != null)
                {
                    enableCopiedValue = sourceVarLine.ForceValue.Checked;
                    // Row tag was moved -> force attribute is moved
                    sourceVarLine.ForceValue.Checked = false;
                }

                destValue.Checked = enableCopiedValue;
            }
            else
            {
                base.AfterAssigningForceValueContext(sourceStorage, sourceUserValueStorage, destValue);
            }
        }

        /// <summary>
        /// Sets modify context value in case the owner table hasn't changed.
        /// </summary>
        /// <param name="sourceStorage">Source VarLineStorage the info is read from.</param>
        /// <param name="sourceUserValueStorage">Source VarValueStorage the info is read from. May be null if there is
        /// no user-defined value of this kind.</param>
        /// <param name="destValue">Destination VarValue the info is saved to.</param>
        protected override void AfterAssigningModifyValueContext(IVarLineStorage sourceStorage, IVarValueStorage sourceUserValueStorage, Businesslogic.VarValue destValue)
        {
            // Within one table the modify flag moves with the row, exactly as the force flag does.
            if (AreSourceAndDestTablesEqual())
            {
                Businesslogic.VarLine sourceVarLine = TargetTable.GetVarLineByUid(sourceStorage.UId) as Businesslogic.VarLine;
                bool enableCopiedValue = false;
                if (sourceVarLine != null && sourceVarLine.ModifyValue != null)
                {
                    enableCopiedValue = sourceVarLine.ModifyValue.Checked;
                    // Row tag was moved -> modify attribute is moved
                    sourceVarLine.ModifyValue.Checked = false;
                }

                destValue.Checked = enableCopiedValue;
            }
            else
            {
                base.AfterAssigningModifyValueContext(sourceStorage, sourceUserValueStorage, destValue);
            }
        }

        /// <summary>
        /// Checks whether the owner tables are the same, i.e. whether the operation takes place within the same VarTable context.
        /// </summary>
        /// <returns>True if source and destination tables are equal.</returns>
        private bool AreSourceAndDestTablesEqual()
        {
            // Without a source table the tables are never treated as equal, so the base copy
            // behaviour applies.
            if (m_sourceTable == null)
            {
                return false;
            }
            // Tables are compared by their core object, not by the wrapping table instances.
            return TargetTable.Storage.CoreObject == m_sourceTable.Storage.CoreObject;
        }
	}
}
