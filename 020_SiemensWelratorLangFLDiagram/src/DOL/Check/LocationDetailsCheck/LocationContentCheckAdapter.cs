/*
 * Runs a location detail check through a client object that a factory creates for each call, and
 * turns its outcome into an XRefCheckResult. CheckLocationDetails asks the factory for a client,
 * lets it check or repair, and counts errors from the check container in check mode or from the
 * repair container in repair mode. It then shows a user message when the relevant container
 * reports inconsistencies, and it always logs a text report. The report is built from the check
 * container, followed by the repair container when repairing.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.Messages;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck
{
    internal class LocationContentCheckAdapter
    {
        private readonly IBlock m_Parent;
        /// <summary>
        /// Optional; when null, the user message starts with an empty compile unit header.
        /// </summary>
        private readonly Func<string> m_GetCompileUnitInfo;
        private readonly Func<IClientLocationContentCheck> m_ClientLocationContentCheckFactory;

        /// <summary>
        /// The parent and the factory are required; getCompileUnitInfo may be null.
        /// </summary>
        public LocationContentCheckAdapter(IBlock parent, Func<string> getCompileUnitInfo, Func<IClientLocationContentCheck> clientLocationContentCheckFactory)
        {
            m_Parent = parent ?? throw new ArgumentNullException(nameof(parent));
            m_GetCompileUnitInfo = getCompileUnitInfo;
            m_ClientLocationContentCheckFactory = clientLocationContentCheckFactory ?? throw new ArgumentNullException(nameof(clientLocationContentCheckFactory));
        }

        private void DisplayErrorMessageForCheckLocationDetails(IClientLocationContentCheck check, XRefCheckResult result, XRefCheckNotifyTypeEnum notifyTypeFlag, bool fixXRef)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            // In repair mode the decision to notify the user depends on what remains after the
            // repair, not on what the check found.
            var checkResultContainer = fixXRef ? check.RepairResultContainer : check.CheckResultContainer;

            // With a null container every operand evaluates false (null != null is false), so no
            // message is shown; otherwise UId errors, ident errors or a checked/existing count
            // mismatch each trigger it.
            if (checkResultContainer?.LocationsWithErrorsUIdBased?.Count > 0
                || checkResultContainer?.LocationsWithErrorsIdentBased?.Count > 0
                || checkResultContainer?.CountCheckedLocations != checkResultContainer?.CountExistingLocations)
            {
                var message = GetCompileUnitInfo() + "\r\n" + GetStringForContentCheck(check, fixXRef);
                this.ShowMessageToUser(true, notifyTypeFlag, message);
            }
            // The log entry is written whether or not a message was shown, and the text is
            // produced lazily through the delegate.
            result.LogMessageForStep(() => GetStringForContentCheck(check, fixXRef), true);
        }

        private string GetStringForContentCheck(IClientLocationContentCheck check, bool fixXRef)
        {
            // The check report is always included; the repair report is appended only when fixXRef
            // is true.
            return this.GetStringForResultContainer(check.CheckResultContainer, false) + (fixXRef ? this.GetStringForResultContainer(check.RepairResultContainer, true) : string.Empty);
        }

        /// <summary>
        /// Builds up to three sections: UId-based errors under a heading, a count mismatch line,
        /// and ident-based errors. The builder is created only when a section has content, and the
        /// text always starts with a check or repair header. A null container gives counts 0 and 0,
        /// so it yields "No inconsitency found.". Example: 5 checked against 7 existing adds a line
        /// naming (5) and (7).
        /// </summary>
        private string GetStringForResultContainer(ICheckResultContainer checkResultContainer, bool logFixXRef)
        {
            StringBuilder sb = null;

            var locationsWithErrorsUIdBased = checkResultContainer?.LocationsWithErrorsUIdBased;
            if (locationsWithErrorsUIdBased != null && locationsWithErrorsUIdBased.Count > 0)
            {
                if (sb == null)
                {
                    sb = new StringBuilder();
                }
                sb.AppendLine("The following idents have unexpected XRefLocation details:");
                foreach (var error in locationsWithErrorsUIdBased)
                {
                    sb.AppendLine(error.GetDetailString());
                }
            }

            var countCheckedLocations = checkResultContainer?.CountCheckedLocations ?? 0;
            var countExistingLocations = checkResultContainer?.CountExistingLocations ?? 0;

            if (countCheckedLocations != countExistingLocations)
            {
                if (sb == null)
                {
                    sb = new StringBuilder();
                }
                sb.AppendLine(string.Format("The count of checked locations ({0}) does not match the count of existing locations ({1}) in this network.", countCheckedLocations, countExistingLocations));
            }

            var locationsWithErrorsIdentBased = checkResultContainer?.LocationsWithErrorsIdentBased;
            // Ident-based errors have no heading; each entry prints RefId and Display, then its
            // existing locations and its expected locations, one per line.
            if (locationsWithErrorsIdentBased != null)
            {
                foreach (var error in locationsWithErrorsIdentBased)
                {
                    if (sb == null)
                    {
                        sb = new StringBuilder();
                    }
                    sb.AppendLine(string.Format("RefId: {0}, Display: {1}", error?.Ident?.RefId, error?.Ident?.Display()));
                    sb.AppendLine("  ExistingLocations:");
                    if (error.ExistingLocations != null)
                    {
                        foreach (var existingLocation in error.ExistingLocations)
                        {
                            this.LogXRefLocation(sb, existingLocation);
                        }
                    }
                    sb.AppendLine("  ExpectedLocations:");
                    if (error.ExpectedLocations != null)
                    {
                        foreach (var expectedLocation in error.ExpectedLocations)
                        {
                            // Expected locations are nullable, and an entry without a value is
                            // printed as "null" so the positions of the list stay visible.
                            if (expectedLocation.HasValue)
                            {
                                this.LogXRefLocation(sb, expectedLocation.Value);
                            }
                            else
                            {
                                sb.AppendLine("    null");
                            }
                        }
                    }
                }
            }

            return "FLD detailed location " + (logFixXRef ? "repair" : "check") + " result:\r\n" + (sb == null || sb.Length == 0 ? "  No inconsitency found." : sb.ToString());
        }

        /// <summary>
        /// Writes one four-space indented line with every location field, in the order AccessKind,
        /// LineNo, Name, NetID, OperationID, UID, XRefHidden.
        /// </summary>
        private void LogXRefLocation(StringBuilder sb, CrossRefLocation xRef)
        {
            sb.Append("    " + string.Format("AccessKind = {0}", xRef.AccessKind));
            sb.Append(string.Format(", LineNo = {0}", xRef.LineNo));
            sb.Append(", Name = " + xRef.Name);
            sb.Append(string.Format(", NetID = {0}", xRef.NetId));
            sb.Append(string.Format(", OperationID = {0}", xRef.OperationId));
            sb.Append(string.Format(", UID = {0}", xRef.UId));
            sb.Append(string.Format(", XRefHidden = {0}", xRef.Hidden));
            sb.AppendLine();
        }

        private string GetCompileUnitInfo()
        {
            if (this.m_GetCompileUnitInfo != null)
            {
                return this.m_GetCompileUnitInfo();
            }
            return string.Empty;
        }

        private void ShowMessageToUser(bool notify, XRefCheckNotifyTypeEnum notifyType, string message)
        {
            XRefCheckBase.ShowMessageToUser(notify, notifyType, message);
        }

        /// <summary>
        /// Throws NetException when the factory returns null, so a missing client fails here rather
        /// than on first use.
        /// </summary>
        private IClientLocationContentCheck GetNewClientLocationContentCheck()
        {
            var result = this.m_ClientLocationContentCheckFactory();
            if (result == null)
            {
                throw new NetException("Missing IClientLocationContentCheck implementation.");
            }
            return result;
        }

        /// <summary>
        /// Check mode counts UId errors plus ident errors, plus 1 for a count mismatch: 2 UId, 1
        /// ident and 4 checked against 5 existing give 4. Repair mode counts nothing before the
        /// display step. Afterwards it adds the ident and UId error counts left in the repair
        /// container, when that container exists. A count mismatch is never counted in repair mode.
        /// </summary>
        public XRefCheckResult CheckLocationDetails(XRefCheckNotifyTypeEnum notifyTypeFlag, bool fixXRef)
        {
            XRefCheckResult result = new XRefCheckResult();
            var client = this.GetNewClientLocationContentCheck();
            client.CheckLocationDetails(fixXRef);

            if (!fixXRef)
            {
                // In check mode the check container and both error lists are dereferenced without
                // null checks.
                result.IncrementErrorCount(client.CheckResultContainer.LocationsWithErrorsUIdBased.Count + client.CheckResultContainer.LocationsWithErrorsIdentBased.Count);
                if (client.CheckResultContainer.CountCheckedLocations != client.CheckResultContainer.CountExistingLocations)
                {
                    result.IncrementErrorCount(1);
                }
            }
            this.DisplayErrorMessageForCheckLocationDetails(client, result, notifyTypeFlag, fixXRef);
            if (fixXRef)
            {
                if (client.RepairResultContainer != null)
                {
                    result.IncrementErrorCount(client.RepairResultContainer.LocationsWithErrorsIdentBased.Count + client.RepairResultContainer.LocationsWithErrorsUIdBased.Count);
                }
            }

            return result;
        }
    }
}
