/*
 * Produces a plain-text debugging report of an ident manager's state. Dump writes four sections in
 * a fixed order: context details, register cookie counts, event subscriptions per register cookie,
 * and two XML exports of the idents. The context, register and subscription sections read
 * properties directly and let any exception escape. The two XML helpers catch every exception and
 * put its message and stack trace into the report instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.OSServices.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    /// <summary>
    /// Purpose: Collection of methods to dump IdentManager information for debugging purposes
    /// </summary>
    internal static class IdentManagerDataDumper
    {
        #region Public interface

        /// <summary>
        /// Returns the whole report as one string; a null argument throws ArgumentNullException
        /// before anything is written.
        /// </summary>
        public static string Dump(Workflow.IdentManager identManager)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }

            StringBuilder imDesc = new StringBuilder();

            // ContextInformation
            {
                imDesc.AppendLine("   ===   IdentManager Context Information   ===   ");

                string namespaceInfo = string.Empty;
                // The namespace suffix is appended only when the context reports a non-empty
                // namespace; otherwise the ContextObject line ends with the object name.
                if (!String.IsNullOrEmpty(identManager?.Context.NamespaceOfContextObject))
                {
                    namespaceInfo = ", NamespaceOfContextObject = " + identManager.Context.NamespaceOfContextObject;
                }

                imDesc.AppendLine("\t\t ContextObject: " + identManager.ExternalContext.ContextObject.GetName() + namespaceInfo);
                imDesc.AppendLine(String.Format("\t\t ContextType: {0}", identManager.ExternalContext.ContextType));
                imDesc.AppendLine("\t\t ContextProviderGuid: " + identManager.ExternalContext.ContextProviderGuid);
                imDesc.AppendLine(String.Format("\t\t IsOnlineOrTransient: {0}", identManager.ExternalContext.IsOnlineOrTransient));
                imDesc.AppendLine(String.Format("\t\t IdentManager Mode: {0}", identManager.CurrentIdentManagerMode));

                bool unitSupported = identManager.Context.UnitService.AreUnitsSupported;

                string currentUnit = string.Empty;
                string defaultNamespace = string.Empty;

                // When units are not supported, the unit and default namespace stay empty strings.
                // The line then reads, for example, isSupported = False, UnitCore = , Default
                // Namespace = .
                if (unitSupported)
                {
                    // The default unit is shown as the word Default instead of its name.
                    currentUnit = identManager.Context.UnitService.Unit.IsDefaultUnit ? "Default" : identManager.Context.UnitService.Unit.Name;

                    // If any link of this chain is null the result is null, which String.Format
                    // below renders as an empty string.
                    defaultNamespace = identManager?.Context?.UnitService?.Unit?.DefaultNamespace;
                }

                imDesc.AppendLine(String.Format("\t\t Unit Information: isSupported = {0}, UnitCore = {1}, Default Namespace = {2}",
                    unitSupported, currentUnit, defaultNamespace));

                imDesc.AppendLine("\t\t Target: " + identManager.Context.Target.TargetCoreObject.GetName());
                imDesc.AppendLine();
            }

            // Register
            {
                imDesc.AppendLine("   ===   IdentManager Register Information   ===   ");
                // Prints the total cookie count and then the count for each register kind as the
                // cookie provider reports it; the kinds are not summed here.
                imDesc.AppendLine(String.Format("\t\t Number of overall Registers: {0}", identManager.IdentManagerCookieProvider.Count));
                imDesc.AppendLine(String.Format("\t\t Number of ReadStoredData Registers: {0}", identManager.IdentManagerCookieProvider.ReadStoredDataCookieCount));
                imDesc.AppendLine(String.Format("\t\t Number of EventingNotAffected Registers: {0}", identManager.IdentManagerCookieProvider.EventingNotAffectedCookieCount));
                imDesc.AppendLine(String.Format("\t\t Number of EventingEnabled Registers: {0}", identManager.IdentManagerCookieProvider.EventingCookieCount));
                imDesc.AppendLine(String.Format("\t\t Number of NoEventing Registers: {0}", identManager.IdentManagerCookieProvider.EventStopperCookieCount));
                imDesc.AppendLine();
            }

            // IdentSubscriptions
            {
                imDesc.AppendLine("   ===   IdentManager Event Subscription Information   ===   ");

                // Three subscription tables follow, each keyed by register cookie. Each prints its
                // size and then one block per cookie; the Net table adds NetId and the RefIDs
                // table adds the subscribed RefIds.
                IDictionary<int, IdentSubscription> identSubscriptions = identManager.IdentManagerEventProvider.IdentSubscriptions;
                imDesc.AppendLine(String.Format("\t\t Number of IdentSubscriptions: {0}", identSubscriptions.Count));
                foreach (int registerCookie in identSubscriptions.Keys)
                {
                    imDesc.AppendLine(String.Format("\t\t\t Register Cookie: {0}", registerCookie));
                    imDesc.AppendLine(String.Format("\t\t\t\t ChangesOfInterest: {0}", identSubscriptions[registerCookie].ChangesOfInterest));
                    imDesc.AppendLine(String.Format("\t\t\t\t ExtendedChangesOfInterest: {0}", identSubscriptions[registerCookie].ExtendedChangesOfInterest));
                    imDesc.AppendLine(String.Format("\t\t\t\t NotificationType: {0}", identSubscriptions[registerCookie].NotificationType));
                }

                IDictionary<int, IdentSubscriptionNet> identSubscriptionsNet = identManager.IdentManagerEventProvider.IdentSubscriptionsNet;
                imDesc.AppendLine(String.Format("\t\t Number of IdentSubscriptionsForNet: {0}", identSubscriptionsNet.Count));
                foreach (int registerCookie in identSubscriptionsNet.Keys)
                {
                    imDesc.AppendLine(String.Format("\t\t\t Register Cookie: {0}", registerCookie));
                    imDesc.AppendLine(String.Format("\t\t\t\t ChangesOfInterest: {0}", identSubscriptionsNet[registerCookie].ChangesOfInterest));
                    imDesc.AppendLine(String.Format("\t\t\t\t ExtendedChangesOfInterest: {0}", identSubscriptionsNet[registerCookie].ExtendedChangesOfInterest));
                    imDesc.AppendLine(String.Format("\t\t\t\t NotificationType: {0}", identSubscriptionsNet[registerCookie].NotificationType));
                    imDesc.AppendLine(String.Format("\t\t\t\t NetId: {0}", identSubscriptionsNet[registerCookie].NetId));
                }

                IDictionary<int, IdentSubscriptionRefIDs> identSubscriptionsRefIDs = identManager.IdentManagerEventProvider.IdentSubscriptionsRefIDs;
                imDesc.AppendLine(String.Format("\t\t Number of IdentSubscriptionsRefIds: {0}", identSubscriptionsRefIDs.Count));
                foreach (int registerCookie in identSubscriptionsRefIDs.Keys)
                {
                    imDesc.AppendLine(String.Format("\t\t\t Register Cookie: {0}", registerCookie));
                    imDesc.AppendLine(String.Format("\t\t\t\t ChangesOfInterest: {0}", identSubscriptionsRefIDs[registerCookie].ChangesOfInterest));
                    imDesc.AppendLine(String.Format("\t\t\t\t ExtendedChangesOfInterest: {0}", identSubscriptionsRefIDs[registerCookie].ExtendedChangesOfInterest));
                    imDesc.AppendLine(String.Format("\t\t\t\t NotificationType: {0}", identSubscriptionsRefIDs[registerCookie].NotificationType));

                    // Each RefId is followed by a slash, so RefIds 3 and 7 give 3/7/, and an empty
                    // set leaves the label alone on its line.
                    imDesc.Append("\t\t\t\t RefIds: ");
                    foreach (int refid in identSubscriptionsRefIDs[registerCookie].SubscribedRefIds)
                    {
                        imDesc.Append(String.Format("{0}/", refid));
                    }
                    imDesc.AppendLine();
                }
            }

            // Xml Export
            {
                // Each export helper returns text even when it fails, so a failing export becomes
                // exception text in this section and the rest of the report is still returned.
                string XmlIdentsOnline = GetXmlForIdentsOnline(identManager);
                imDesc.AppendLine();
                imDesc.AppendLine("   ===   GetXmlForIdentsOnline   ===   ");
                imDesc.AppendLine(XmlIdentsOnline);

                string XmlBisIdentsOnline = GetXmlForBisIdentsOnline(identManager);
                imDesc.AppendLine();
                imDesc.AppendLine("   ===   GetXmlForBisIdentsOnline   ===   ");
                imDesc.AppendLine(XmlBisIdentsOnline);
            }

            return imDesc.ToString();
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Runs the online ident XML export into a StringBuilder through an XmlWriter and returns
        /// the collected text. On any exception it returns that text followed by the exception
        /// details.
        /// </summary>
        private static string GetXmlForIdentsOnline(Workflow.IdentManager identManager)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = true;
                // Indented output without an XML declaration keeps the dump readable.
                // CheckCharacters false stops the writer from rejecting characters that are not
                // valid in XML.
                settings.CheckCharacters = false;

                // The writer is flushed but not closed; Flush pushes its buffered output into sb,
                // so the returned string holds everything the export wrote.
                XmlWriter writer = XmlWriter.Create(sb, settings);

                ((IIdentManager)identManager).XmlExportImport.GetXmlForIdentsOnline(writer);
                writer.Flush();
            }
            catch (Exception ex)
            {
                // On failure the output is whatever reached sb before the exception, then the
                // label, message and stack trace on separate lines.
                sb.AppendLine("cought exception:");
                sb.AppendLine(ex.Message);
                sb.AppendLine(ex.StackTrace);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same steps as GetXmlForIdentsOnline, but calls the Bis online export.
        /// </summary>
        private static string GetXmlForBisIdentsOnline(Workflow.IdentManager identManager)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = true;
                settings.CheckCharacters = false;

                XmlWriter writer = XmlWriter.Create(sb, settings);

                ((IIdentManager)identManager).XmlExportImport.GetXmlForBisIdentsOnline(writer);
                writer.Flush();
            }
            catch (Exception ex)
            {
                sb.AppendLine("cought exception:");
                sb.AppendLine(ex.Message);
                sb.AppendLine(ex.StackTrace);
            }

            return sb.ToString();
        }

        #endregion
    }
}
