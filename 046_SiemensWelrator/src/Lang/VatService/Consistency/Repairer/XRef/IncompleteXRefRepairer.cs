using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer.XRef
{
    /// <summary>
    /// Checks and repairs the XRefLocations of referenced idents for a VAT.
    /// Only for VATs only! (not for WatchTables)
    /// </summary>
    internal class IncompleteXRefRepairer : IVatRepairer
    {
        #region Properties

        /// <summary>
        /// Handle to the storage 
        /// </summary>
        private IVarTableStorage ObjectToRepair { get; }

        /// <summary>
        /// Logs messages.
        /// </summary>
        private MessageLogger Logger { get; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectToRepair"></param>
        public IncompleteXRefRepairer(IVarTableStorage objectToRepair)
        {
            ObjectToRepair = objectToRepair;
            Logger = new MessageLogger(ObjectToRepair.Name);
        }

        /// <summary>
        /// Checks if it there are incomplete XRefLocations of Idents referenced in the Vat.
        /// Only for VATs only! (not for WatchTables)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Check(out string message)
        {
            return PerformCheck(false, out message);
        }

        /// <summary>
        /// Checks if it there are incomplete XRefLocations of Idents referenced in the Vat and repairs the found problems.
        /// Only for VATs only! (not for WatchTables)
        /// </summary>
        /// <returns></returns>
        public bool Repair()
        {
            return Repair(out _);
        }

        /// <summary>
        /// Checks if it there are incomplete XRefLocations of Idents referenced in the Vat and repairs the found problems.
        /// Only for VATs only! (not for WatchTables)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Repair(out string message)
        {
            return PerformCheck(true, out message);
        }

        /// <summary>
        /// Checks and repairs the Vats.
        /// </summary>
        /// <param name="andRepair"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool PerformCheck(bool andRepair, out string message)
        {
            // The result starts true and is AND-ed per line, so one failing line makes the whole
            // check return false while every remaining line is still visited and logged.
            var result = true;
            // Ident access is opened writable even for a plain check, because the same pass may
            // call UpdateLocation or DeleteLocation when andRepair is set; it is disposed before
            // the storage is flushed.
            using (var identAccess = ObjectToRepair.CreateIdentAccess(withEventing: false))
            {
                var allVarLines = ObjectToRepair.GetVarLineCollectionStorage().GetAllLineStorages();
                foreach (var line in allVarLines)
                {
                    result &= PerformCheck(andRepair, line, identAccess);
                }
            }

            // Collecting the message also empties the logger, so a second run on the same instance
            // starts a fresh log with its own header; null means nothing was logged.
            message = Logger.GetMessageAndClear();

            if (andRepair)
            {
                // Flush runs only after a repair pass and after ident access is disposed, so the
                // updated locations are written in one go.
                ObjectToRepair.Flush();
            }

            return result;
        }

        private bool PerformCheck(bool andRepair, IVarLineStorage line, IIdentAccess identAccess)
        {
            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            if (identAccess == null)
            {
                throw new ArgumentNullException(nameof(identAccess));
            }

            // A new factory is built per line; it holds no state that the calls here depend on.
            var xrefFact = new XRefFactory();

            bool result = true;
            // line.RefID = 0 indicates an error in the VAT e.g. the reference visible in the line is not available ("Cannot find reference."). 
            // e.g. line.DisplayAddressString = "B"

            if (line.RefId > 0)
            {
                // The line UId is passed both as the location UId and as the line number, so the
                // expected location is keyed twice by the line's own UId.
                var xrefLocation = xrefFact.CreateIdentXRefLocation(line.IsPersistent, line.UId, line.UId, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.DirectUsageInR);

                var referencedIdent = identAccess.Get(line.RefId);
                // The operand location is checked first and its result assigned, then the DB or
                // UDT cleanup is AND-ed onto it, so either failure makes the line fail.
                result = Check(referencedIdent, andRepair, xrefLocation);

                result &= RepairReferencedIdentsOf(referencedIdent, andRepair, xrefLocation, identAccess);
            }

            // check current values
            if (line.UserValueStorage != null && line.UserValueStorage.RefId > 0)
            {
                // currently VATs only
                var xrefKind = line.UserValueStorage.Job == VatJob.Modify
                    ? Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.CurrentValueWrite
                    : Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.CurrentValueRead;

                // The current-value entry uses the user value's own UId with the line UId as line
                // number, and its access kind is write only for Modify jobs, read otherwise.
                var xrefLocation = xrefFact.CreateIdentXRefLocation(line.IsPersistent, line.UserValueStorage.UId, line.UId, xrefKind);
                var referencedIdent = identAccess.Get(line.UserValueStorage.RefId);
                result &= Check(referencedIdent, andRepair, xrefLocation);
            }

            return result;
        }

        /// <summary>
        /// Checks if the new XRefLocation is valid for the given ident, and if andRepair, repairs it.
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="andRepair"></param>
        /// <param name="newXRefLocation"></param>
        /// <returns></returns>
        private bool Check(IIdent ident, bool andRepair, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? newXRefLocation)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // A null location from the factory is treated as nothing to check and counts as
            // success.
            if (!newXRefLocation.HasValue)
            {  
                // no lineRef/no xrefLocation
                return true;
            }

            bool result = true;
            // A location already present on the ident is accepted as is; only a missing one is
            // reported or added.
            if (!CheckXRefFor(ident, newXRefLocation.Value))
            {
                if (andRepair)
                {
                    // In repair mode a successful update is not logged, so only failed repairs
                    // appear in the message and only they make the result false.
                    bool worked = ident.UpdateLocation(newXRefLocation.Value);
                    if (!worked)
                    {
                        Logger.LogMessage("XRefError not repaired:", ident.RefId, newXRefLocation.Value.UId, newXRefLocation.Value.LineNo);
                        result = false;
                    }
                }
                else
                {
                    Logger.LogMessage("XRefError found:", ident.RefId, newXRefLocation.Value.UId, newXRefLocation.Value.LineNo);
                    result = false;
                }
            }
            return result;
        }

        private bool RepairReferencedIdentsOf(IIdent ident, bool andRepair, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? operandIdentXRefLocation, IIdentAccess identAccess)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // Unlike Check, this method treats a missing location as a caller error and throws.
            if (!operandIdentXRefLocation.HasValue)
            {
                throw new ArgumentNullException(nameof(operandIdentXRefLocation));
            }

            if (identAccess == null)
            {
                throw new ArgumentNullException(nameof(identAccess));
            }

            int refIdOfReferencedIdent = -1;
            // When an ident matches both interfaces, the structured-tag type ref id set below wins
            // because it is assigned last.
            if (ident is IGlobalAccess dbRef)  // e.g. for DB_RET[0]
            {
                refIdOfReferencedIdent = dbRef.DBRefID;
            }

            if (ident is IStructuredTagAccess structComp)
            {
                refIdOfReferencedIdent = structComp.TypeIdentRefID;
            }

            bool result = true;
            // -1 marks an ident that is neither a DB access nor a structured tag, so there is no
            // referenced ident to clean up.
            if (refIdOfReferencedIdent == -1)
            {
                return result;
            }

            var referencedIdent = identAccess.Get(refIdOfReferencedIdent);
            if (referencedIdent == null)
            {
                Logger.LogMessage($"Referenced ident not found (RefId of DB or UDT ident:{refIdOfReferencedIdent}):", ident.RefId, operandIdentXRefLocation.Value.UId, operandIdentXRefLocation.Value.LineNo);
                result = false;
            }
            else
            {
                var xrefFact = new XRefFactory();
                // The stale entry to remove is persistent with line number 0 and the same UId and
                // access kind as the operand's location, e.g. UId 17, lineNo 0, IdentRead.
                var locationToDelete = xrefFact.CreateIdentXRefLocation(true, operandIdentXRefLocation.Value.UId, 0, operandIdentXRefLocation.Value.AccessKind);   //e.g. lineNo:0, AccessKind: IdentRead

                // The null check guards against the factory returning no location; absence from
                // the referenced ident's locations means there is nothing stale.
                if (locationToDelete != null && referencedIdent.Locations.Contains(locationToDelete.Value))
                {
                    if (andRepair)
                    {
                        ((IIdentInternal)referencedIdent).DeleteLocation(locationToDelete.Value);
                        // Deletions are logged even though they succeeded, and they leave the
                        // result true.
                        Logger.LogMessage($"Invalid XRefLocation of referenced ident was deleted (RefId of base ident:{ident.RefId}):", referencedIdent.RefId, locationToDelete.Value.UId, locationToDelete.Value.LineNo);
                    }
                    else
                    {
                        Logger.LogMessage($"Invalid XRefLocation of referenced ident found (RefId of base ident:{ident.RefId}):", referencedIdent.RefId, locationToDelete.Value.UId, locationToDelete.Value.LineNo);
                        result = false;
                    }
                }
            }
            return result;
        }

        private bool CheckXRefFor(IIdent ident, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation newXRefLocation)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            var containsNewLocation = ident.Locations.Contains(newXRefLocation);
            if (!containsNewLocation)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logs messages
        /// </summary>
        private class MessageLogger
        {
            /// <summary>
            /// Name of corresponding storage.
            /// </summary>
            private string Name { get; }
            /// <summary>
            /// Logs messages.
            /// </summary>
            private readonly StringBuilder m_Builder = new StringBuilder();

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name"></param>
            public MessageLogger(string name)
            {
                Name = name;
            }

            /// <summary>
            /// Logs a header.
            /// </summary>
            private void LogHeader()
            {
                m_Builder.Append("Check for incomplete XRefLocations in ");
                m_Builder.Append(Name);
                m_Builder.AppendLine(":");
            }

            /// <summary>
            /// Logs the message.
            /// </summary>
            /// <param name="reason"></param>
            /// <param name="refId"></param>
            /// <param name="uid"></param>
            /// <param name="lineNo"></param>
            internal void LogMessage(string reason, int refId, int uid, int lineNo)
            {
                // The header is written only before the first entry, so an empty builder always
                // means no problem was logged.
                if (m_Builder.Length == 0)
                {
                    LogHeader();
                }
                // AppendLine comes after the ref id, so each entry ends with its own line break.
                m_Builder.Append(reason).Append(" Line UID:").Append(uid).Append(" Line No:").Append(lineNo).Append(" Ident RefId:").Append(refId).AppendLine();
            }

            /// <summary>
            /// Get the message. Should only be used for testing, otherwise rather use GetMessageAndClear.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return m_Builder.ToString();
            }

            /// <summary>
            /// Get message and clear internal BUFFER
            /// </summary>
            /// <returns></returns>
            public string GetMessageAndClear()
            {
                // Returning null rather than an empty string lets callers tell that no problem was
                // found.
                if (m_Builder.Length == 0)
                {
                    return null;
                }
                string result = m_Builder.ToString();
                m_Builder.Clear();
                return result;
            }
        }
    }
}
