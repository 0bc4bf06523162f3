/*
 * Prints SysLog settings into a printing section for one of three anchor ids, reading all values
 * from the SysLog container that an ASOM handler builds for the method's config object. Print
 * first checks the IsSysLogSupported attribute and the method arguments. It then prints the
 * logging-enabled flag for the menu anchor and stops for the other anchors when logging is off.
 * The server anchor prints the first server's transport protocol and tables of server addresses
 * and ports. The certificate anchor prints the selected client certificate, the trusted
 * certificate tables and the auto accept flag, using certificates fetched through a
 * CertificateWrapper that is disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;
using Siemens.Automation.Basics.Browsing;
using System.Drawing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.SysLogPrint.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.SysLogPrint
{
    /// <summary>
    /// Class SysLogPrintController.
    /// </summary>
    /// <seealso cref="ISysLogPrintController" />
    internal class SysLogPrintController : ISysLogPrintController
    {
        #region Public methods
        /// <summary>
        /// Print
        /// </summary>
        /// <param name="methodData">Methoda data to pass to print method</param>
        void ISysLogPrintController.Print(IMethodData methodData)
        {
            // A missing or unreadable IsSysLogSupported attribute counts as unsupported; this is
            // the only branch that sets ReturnValue to false, while the argument checks below
            // return without touching it.
            if (!IsSyslogSupported(methodData))
            {
                methodData.ReturnValue = false;
                return;
            }

            // Each argument is cast with as, so a value of the wrong type becomes null and ends
            // the call without printing or setting ReturnValue.
            var printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            if (printItem is null)
            {
                return;
            }

            var printingRootSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            if (printingRootSection is null)
            {
                return;
            }

            var anchorId = methodData.Arguments["AnchorId"] as string;
            if (anchorId is null)
            {
                return;
            }

            // The print item's action data must implement IPrintActionData; otherwise nothing is
            // printed.
            if (!(printItem.ActionData is IPrintActionData))
            {
                return;
            }

            var configObject = methodData.ConfigObject;
            // The container read here supplies the logging flag, the servers, the auto accept flag
            // and the trusted certificate ids for every later step.
            ISysLogAsomHandler sysLogAsomHandler = new SysLogAsomHandler(configObject);
            var sysLogContainer = sysLogAsomHandler.GetSysLogContainer();
            var isSysLogSupported = sysLogContainer.IsLoggingEnabled;

            // The enable flag prints only for the menu anchor, and prints whether logging is on or
            // off, which is why it comes before the disabled check below.
            if (anchorId == "SystemLoggingMenu_Print")
            {
                printingRootSection.AddProperty(anchorId, SysLogResource.EnableTransferLogs, isSysLogSupported.ToString(), null, printingRootSection.SortIndex, false,
                                    100, printItem);
            }

            // With logging disabled, the menu anchor has already printed its flag, the other
            // anchors print nothing, and ReturnValue stays unset.
            if (!isSysLogSupported)
            {
                return;
            }

            // The anchors are tested one after another rather than as alternatives, but a given id
            // matches at most one branch.
            if (anchorId == "SystemLoggingNetworkServer_Print")
            {
                PrintSysLogServerAndTransportProtocol(printItem, printingRootSection, anchorId, sysLogContainer);
            }

            if (anchorId == "SystemLoggingCertificateMenu_Print")
            {
                PrintSysLogCertificate(methodData, printItem, printingRootSection, anchorId, sysLogContainer);
            }

            // Reached for any anchor id once logging is enabled, including ids that matched no
            // branch and printed nothing.
            methodData.ReturnValue = true;
        }

        private void PrintSysLogCertificate(IMethodData methodData,
           IActionDataPrintItem printItem,
            IPrintingSection printingRootSection,
            string anchorId,
            ISysLogContainer sysLogContainer)
        {
            // Trusted certificate tables start at sort index 0.
            var sectionId = 0;
            var isSysLogAutoAcceptClient = sysLogContainer.IsSysLogAutoAcceptEnabled;
            // Only the first server's connection info decides the protocol and trusted ids; with
            // no servers nothing is printed, not even the auto accept flag.
            var logServer = sysLogContainer.SysLogServers.ToList();
            if (logServer.Count == 0)
            {
                return;
            }

            var sysLogtransportprotocolType = logServer[0].ConnectionServerInfo.UiTransportType;
            // UDP prints no certificate data and also skips the auto accept line at the end of
            // this method.
            if (sysLogtransportprotocolType == SysLogTransportProtocolTypes.UDP)
            {
                return;
            }

            // The wrapper and the returned collection are both disposed when the using blocks
            // exit, so every print that needs certificates happens inside them.
            using (var certificateWrapper = new CertificateWrapper())
            {
                using (var certificates = GetCertificates(methodData, certificateWrapper))
                {
                    PrintSysLogClientCertificate(printItem, printingRootSection,
                        anchorId,
                        sysLogContainer, sysLogtransportprotocolType,
                        certificates);
                    // Trusted certificates print only for the two TLS protocol types, only when
                    // the CPU has at least one certificate and only when auto accept is off; with
                    // auto accept on, just the flag below is printed.
                    if ((sysLogtransportprotocolType == SysLogTransportProtocolTypes.TLSOnlyServerAuthentication || sysLogtransportprotocolType == SysLogTransportProtocolTypes.TLSServerAndClientAuthentication)
                        && certificates.Count > 0
                        && !isSysLogAutoAcceptClient)
                    {
                        var syLogTrustedCertificates = logServer[0].ConnectionServerInfo.TrustedCertificateIds.Select(x => x);
                        // An empty trusted id list skips both the header section and the items.
                        var isSysTrustedCertificateAvailable = syLogTrustedCertificates.ToArray().Length != 0;

                        if (isSysTrustedCertificateAvailable)
                        {
                            //Print SysLog Trusted Certificate Headers
                            var trustedCertificateSection = PrintGridHeaders(printingRootSection, printItem, sectionId);

                            //Print SysLog Trusted Certificate Items
                            PrintSysLogTrustedCertificateGridItems(certificates, trustedCertificateSection, printItem, sectionId, sysLogContainer);
                        }
                    }
                }
            }
            // Printed after the certificate blocks for every non-UDP protocol with at least one
            // server.
            PrintSysLogAutoAcceptClient(printItem, printingRootSection, isSysLogAutoAcceptClient);
        }

        private static void PrintSysLogClientCertificate(IActionDataPrintItem printItem,
            IPrintingSection printingRootSection,
            string anchorId,
            ISysLogContainer sysLogContainer,
            SysLogTransportProtocolTypes sysLogtransportprotocolType,
            BrowsableCollection certificates)
        {
            // Looks for the certificate whose id equals the first server's selected client
            // certificate id and prints its applicant under "Client Server"; the loop stops at the
            // first match.
            foreach (IBrowsable browsableElements in certificates)
            {
                var id = Convert.ToInt32(browsableElements.PropertyContainer()["OpcCertificateId"].PropertyValue);
                var issuer = browsableElements.PropertyContainer()["OpcCertificateApplicant"].PropertyValue;
                // The first server and its client certificate id are re-read on each pass; a
                // missing server or id leaves idLongConversion null, which never matches.
                var SysLogServer = sysLogContainer.SysLogServers.FirstOrDefault();
                var logServerinfo = SysLogServer?.ConnectionServerInfo;
                var selectedCertIndex = logServerinfo?.ClientCertifcateId;
                long? idLongConversion = selectedCertIndex.HasValue ? (long?)selectedCertIndex.Value : null;
                var idLongValue = (long)id;
                // HasValue is required because GetValueOrDefault gives 0 for null, which would
                // otherwise match a certificate with id 0. Server-only TLS prints no client
                // certificate. Example: selected id 3 with certificate ids 1, 3, 5 prints the
                // applicant of 3 and stops.
                if (idLongConversion.GetValueOrDefault() == idLongValue && idLongConversion.HasValue
                    && sysLogtransportprotocolType == SysLogTransportProtocolTypes.TLSServerAndClientAuthentication)
                {
                    // A null applicant is passed on as a null value rather than an empty string.
                    printingRootSection.AddProperty(anchorId, "Client Server", issuer != null ? issuer.ToString() : null, null,
                        printingRootSection.SortIndex,
                        false,
                        100, printItem);
                    break;
                }
            }
        }
        /// <summary>
        /// Prints the SysLog Auto accept Client flag.
        /// </summary>
        /// <param name="printItem">The print item.</param>
        /// <param name="printingRootSection">The printing root section.</param>
        /// <param name="IsSysLogAutoAcceptEnabled">if set to <c>true</c> [is sys log auto accept enabled].</param>
        private static void PrintSysLogAutoAcceptClient(IActionDataPrintItem printItem, IPrintingSection printingRootSection, bool IsSysLogAutoAcceptEnabled)
        {
            // A new Guid serves as the property id on each call, and the flag is printed as its
            // bool string.
            printingRootSection.AddProperty(Guid.NewGuid().ToString(), "SysLogAutoAcceptClient", IsSysLogAutoAcceptEnabled.ToString(), null, printingRootSection.SortIndex, false,
                            100, printItem);
        }
        private void PrintSysLogServerAndTransportProtocol
            (IActionDataPrintItem printItem,
            IPrintingSection printingRootSection,
            string anchorId,
            ISysLogContainer sysLogContainer)
        {
            // Returns without printing anything, not even the protocol, when no server exists.
            var syslogServeranditstransportessage = sysLogContainer.SysLogServers.ToList();
            if (syslogServeranditstransportessage.Count == 0)
            {
                return;
            }

            // The protocol printed is the first server's, shown by its enum name.
            var transportProtocolType = syslogServeranditstransportessage[0].ConnectionServerInfo.UiTransportType;
            printingRootSection.AddProperty(anchorId, SysLogResource.TransportProtocolLabel, transportProtocolType.ToString(), null, printingRootSection.SortIndex, false,
                                        100, printItem);
            var sectionId = 0;
            // The local variable is replaced by the new table section, so the server rows go under
            // that table instead of the root.
            printingRootSection = PrintGridHeaders(printingRootSection, printItem, sectionId);
            // With sectionId 0, the first server's rows land in this table and each later server
            // gets its own sub-table under it.
            PrintGridItems(sysLogContainer.SysLogServers.ToList(), printingRootSection, printItem, sectionId);
        }

        private IPrintingSection PrintGridHeaders(
            IPrintingSection printingRootSection,
            IActionDataPrintItem printItem, int sectionId)
        {
            // Adds a table-styled sub-section with an empty title and a Guid id, sorted by
            // sectionId, and returns it so callers add rows to it instead of to the section passed
            // in.
            printingRootSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(), string.Empty, sectionId, PrintingSectionStyle.Table, int.MaxValue, printItem);

            return printingRootSection;
        }
        /// <summary>
        /// Defines the two server columns in print order; PrintGridItems maps the address name to
        /// RemoteAddress and every other name to RemotePort.
        /// </summary>
        private IEnumerable<SysLogPrintProperties> GetPropertiesToPrint()
        {
            var propertyList = new List<SysLogPrintProperties>();
            propertyList.Add(new SysLogPrintProperties() { PropertyName = "SysLogServerAddress", HelpId = "ColumnNameServerAddress" });
            propertyList.Add(new SysLogPrintProperties() { PropertyName = "SysLogServerPort", HelpId = "ColumnNamePort" });
            return propertyList;
        }
        #endregion

        #region DataProcessing Methods

        private void PrintGridItems(IEnumerable<ISysLogAsomServer> sysLogServersInfo,
            IPrintingSection printingRootSection,
            IActionDataPrintItem printItem,
            int sectionId)
        {
            var propertiesToPrint = GetPropertiesToPrint();
            foreach (var serverInfo in sysLogServersInfo)
            {
                // The row sort index restarts at 0 for each server, so the address gets 0 and the
                // port gets 1.
                int syslogServersectionId = 0;
                IPrintingSection printSection;
                // Example with servers A, B and C and sectionId 0: A's rows go straight into the
                // given section, B gets a new sub-table with sort index 1, and C one with sort
                // index 2.
                if (sectionId > 0)
                {
                    printSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(), string.Empty, sectionId, PrintingSectionStyle.Table, int.MaxValue, printItem);
                }
                else
                {
                    printSection = printingRootSection;
                }
                foreach (var property in propertiesToPrint)
                {
                    // Any property other than the address name prints the port.
                    var propertyValueToPrint = property.PropertyName == "SysLogServerAddress" ? serverInfo.ConnectionServerInfo.RemoteAddress.ToString() : serverInfo.ConnectionServerInfo.RemotePort.ToString();
                    printSection.AddProperty(Guid.NewGuid().ToString(), GetMultiLangauageString(property.HelpId), propertyValueToPrint, null,
                        syslogServersectionId++,
                        false,
                        int.MaxValue, printItem);
                }
                sectionId++;
            }
        }
        private void PrintSysLogTrustedCertificateGridItems(BrowsableCollection deviceCertificates,
            IPrintingSection printingRootSection, IActionDataPrintItem printItem,
            int sectionId, ISysLogContainer sysLogContainer)
        {
            var propertiesToPrint = GetCertificatePropertiesToPrint();
            // Only the first server's trusted ids are printed, in the order they are stored.
            var syLogTrustedCertificates = sysLogContainer.SysLogServers.ToList()[0].ConnectionServerInfo.TrustedCertificateIds.Select(x => x);

            // For each trusted id the device certificates are scanned for a matching id. The first
            // match prints one table and ends the scan; an id with no match prints nothing but
            // still advances sectionId.
            foreach (var syLogTrustedCertificateId in syLogTrustedCertificates.ToArray())
            {
                foreach (IBrowsable browsableElement in deviceCertificates)
                {
                    // The certificate id is read as a uint and compared with each trusted id.
                    var certificateId = Convert.ToUInt32(browsableElement.PropertyContainer()["OpcCertificateId"].PropertyValue);

                    if (certificateId != syLogTrustedCertificateId)
                    {
                        continue;
                    }

                    var trustedCertificatePropertyIndex = 0;
                    IPrintingSection printSection;
                    // sectionId starts at 0 and only grows, so every match gets its own
                    // sub-section; with trusted ids 4 and 9 and only 9 present, 9's table gets
                    // sort index 1.
                    if (sectionId >= 0)
                    {
                        printSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(), string.Empty, sectionId, PrintingSectionStyle.Table, int.MaxValue, printItem);
                    }
                    else
                    {
                        printSection = printingRootSection;
                    }

                    foreach (var property in propertiesToPrint)
                    {
                        if (sectionId >= 0)
                        {
                            // Values are read by name through the certificate's property adapters
                            // and printed as strings, with row indexes 0 to 3 for Id, Applicant,
                            // Issuer and ValidTo.
                            var value = browsableElement.PropertyAdapter(property.PropertyName).PropertyValue.ToString();
                            printSection.AddProperty(Guid.NewGuid().ToString(),
                                GetMultiLangauageString(property.HelpId), value, null,
                                trustedCertificatePropertyIndex++,
                                false,
                                int.MaxValue, printItem);

                        }
                    }
                    break;
                }
                sectionId++;
            }
        }
        private IEnumerable<SysLogPrintProperties> GetCertificatePropertiesToPrint()
        {
            // The column order here is the row order within each trusted certificate table.
            var propertyList = new List<SysLogPrintProperties>();
            propertyList.Add(new SysLogPrintProperties() { PropertyName = "OpcCertificateId", HelpId = "Column_Id" });
            propertyList.Add(new SysLogPrintProperties() { PropertyName = "OpcCertificateApplicant", HelpId = "Column_Applicant" });
            propertyList.Add(new SysLogPrintProperties() { PropertyName = "OpcCertificateIssuer", HelpId = "Column_Issuer" });
            propertyList.Add(new SysLogPrintProperties() { PropertyName = "OpcCertificateValidTo", HelpId = "Column_ValidTo" });
            return propertyList;
        }
        protected Icon CertificateIcon { get; }
        private BrowsableCollection GetCertificates(IMethodData methodData, CertificateWrapper wrapper)
        {
            var configObject = methodData.ConfigObject;
            // A null config object yields an empty collection, which makes the trusted certificate
            // branch skip, since that branch needs a count above zero.
            if (configObject == null)
            {
                return new BrowsableCollection();
            }

            var cpu = NavigationUtilities.GetCpu((IConfigObject)configObject);

            // Certificates are fetched for the CPU reached from the config object, using the
            // private key certificate type.
            return wrapper.GetCertificates(cpu, PkiContainerCacheMethods.CertificateKeyType.PrivateKey, CertificateIcon);
        }
        #endregion

        #region Helper functions

        private bool IsSyslogSupported(IMethodData methodData)
        {
            const string useAttributeName = "IsSysLogSupported";
            var readAttributeAccess = new AttributeAccessCode();
            // AttributeAccessCode reports whether the read succeeded, and the value counts only
            // when IsOkay is true.
            var value = ((IConfigObject)methodData.ConfigObject).AttributeAccess.GetAnyAttribute<bool>(useAttributeName, readAttributeAccess);
            return readAttributeAccess.IsOkay && value;
        }
        private string GetMultiLangauageString(string resourceId)
        {
            // Looks up the resource id in SysLogResource and returns the resulting string through
            // ToString.
            var multiLangString = new MultiLanguageString(resourceId, typeof(SysLogResource));
            return multiLangString.ToString();
        }
        #endregion
    }
}
