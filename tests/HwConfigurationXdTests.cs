/*
 * Runs xUnit facts against the hardware configuration part, mostly by calling Host.Run with a job
 * name and its arguments and comparing the returned text with the expected output. That output has
 * one line per step, and Lines builds it. Other facts find the part's assembly by name in
 * Host.Parts and reach non-public types and members through reflection. The facts that build a CPU
 * common object first load the host with Host.Load or Host.Run, then create a core object through
 * the object frame's persistence and wrap it with the model facade. The XDB facts write files to
 * the temp folder, and one decrypts the protected file with BouncyCastle to check its content.
 */
using System;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Start;
using Start.Entries;
using Xunit;
using CertificateKeyType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType;

namespace Tests
{
    public class HwConfigurationXdTests
    {
        /// <summary>
        /// Joins the expected lines with Environment.NewLine, the same separator the facts use when
        /// they split Host.Run's output, so expected and actual text compare line for line.
        /// </summary>
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        [Fact]
        public void PowerUsageJobBalancesEachPowerSegmentAndFailsTheRowsOfAnOverloadedOne()
        {
            // Each argument is name:slot:supply:consumption, and the line shows supply minus
            // consumption, so CPU:2:0:4 gives -4 W. The first segment nets 10 - 4 - 1.5 = 4.5 W
            // and the second nets 5 - 7 = -2 W, which flags both of its rows. The rack sums every
            // row: 10 - 4 - 1.5 + 5 - 7 = 2.5 W.
            string result = Host.Run("hw-xd-power-usage", "PM_1:1:10:0", "CPU:2:0:4", "DI_1:3:0:1.5", "PM_2:4:5:0", "AI_1:5:0:7");

            // The second segment (PM_2's 5 W against AI_1's 7 W) is overloaded; the rack as a whole is not.
            Assert.Equal(Lines(
                "slot 1 PM_1: 10 W",
                "slot 2 CPU: -4 W",
                "slot 3 DI_1: -1.5 W",
                "slot 4 PM_2: 5 W (overloaded)",
                "slot 5 AI_1: -7 W (overloaded)",
                "rack Txt_Summary: 2.5 W"), result);
        }

        [Fact]
        public void CommunicationJobSwitchesBetweenSecureOnlyAndLegacyAndRefusesANegativeMode()
        {
            // The job prints the new object's state first, then one line per argument. Secure-only
            // stores mode 1 and legacy stores mode 0. The refused -1 shows that the mode is
            // converted to an unsigned 32-bit value, which throws for a negative number.
            string result = Host.Run("hw-xd-communication", "secure-only", "legacy", "mode=1", "mode=-1");

            Assert.Equal(Lines(
                "new: secure only False, stored mode 0, certificate 0",
                "secure-only: secure only True, stored mode 1, certificate 0",
                "legacy: secure only False, stored mode 0, certificate 0",
                "mode=1: secure only True, stored mode 1, certificate 0",
                "mode=-1: refused, OverflowException: Value was either too large or too small for a UInt32."), result);
        }

        [Fact]
        public void PasswordPolicyJobSetsTheClassicPolicyAndRefusesAMinimumLengthShorterThanItsRequiredCharacters()
        {
            // Each argument changes one setting and the line echoes the whole policy. A refused
            // step leaves every value as it was, as the lines after length=4 and length=6 show.
            // Turning the policy off keeps the stored values, and it does not unlock a length that
            // is too short.
            string result = Host.Run("hw-xd-password-policy", "on", "length=8", "digits=2", "special=1", "case=on", "length=4", "length=5", "off", "length=6");

            // 2 digits, 1 special character and upper and lower case need at least 5 characters; a policy that is off takes no settings.
            Assert.Equal(Lines(
                "on: policy on, length 0, digits 0, special 0, case off",
                "length=8: policy on, length 8, digits 0, special 0, case off",
                "digits=2: policy on, length 8, digits 2, special 0, case off",
                "special=1: policy on, length 8, digits 2, special 1, case off",
                "case=on: policy on, length 8, digits 2, special 1, case on",
                "length=4: refused, OPN_MinimumLengthConfigurationError; policy on, length 8, digits 2, special 1, case on",
                "length=5: policy on, length 5, digits 2, special 1, case on",
                "off: policy off, length 5, digits 2, special 1, case on",
                "length=6: refused, OPN_MinimumLengthConfigurationError; policy off, length 5, digits 2, special 1, case on"), result);
        }

        [Fact]
        public void CertificatePageJobShowsTheCertificateManagementPageAndItsSwitchSetsTheCpusSetting()
        {
            // The second argument is the time in milliseconds the page stays shown. Clicking the
            // switch writes the setting to the CPU's common object, so the last line reads it back
            // as True.
            Assert.Equal(Lines(
                "page 'CertificateManagement' shown for 300 ms",
                "switch 'Text_UseGlobalSecuritySettings' enabled, clicked: on",
                "UseGlobalSecuritySettings of PLC_1 common: True"), Host.Run("hw-xd-certificate-page", "CertificateManagement", "300"));
            // Each page is handed what the frame hands it: the server certificate page its adapters in a container (custom init),
            // the current certificate manager its certificates' adapter; neither has the switch.
            Assert.Equal(Lines("page 'OpcUaServerCertificate' shown for 200 ms", "no switch", "UseGlobalSecuritySettings of PLC_1 common: False"),
                Host.Run("hw-xd-certificate-page", "OpcUaServerCertificate", "200"));
            // StartsWith pins only the page and the missing switch, so the setting line after them
            // is not compared for this page.
            Assert.StartsWith(Lines("page 'CurrentCertificateManager' shown for 200 ms", "no switch"), Host.Run("hw-xd-certificate-page", "CurrentCertificateManager", "200"));
            // The factory knows no page of that name.
            Assert.Equal("no page 'NoSuchPage'", Host.Run("hw-xd-certificate-page", "NoSuchPage"));
        }

        [Fact]
        public void OpcCertificateJobMakesAVerifiedSelfSignedCertificateForTheAddressAndRefusesALoopbackOne()
        {
            // The job builds one certificate per address and names the address in both the subject
            // alternative URI and DNS. A loopback address and an address with an octet above 255
            // are each refused with a different validation message, and the earlier good address
            // is still processed.
            Assert.Equal(Lines(
                "192.0.2.10: certificate CN=OPC.SimaticNET.S7.Red, URI:urn:192.0.2.10:Siemens.Automation.SimaticNET.S7:{GUID}, DNS:192.0.2.10; "
                    + "RSA 2048 bit, SHA-256withRSA, valid 20 years, self-signed verified",
                "127.0.0.1: refused, UserInputError: Msg_ValidationErrorIE_IPLoopbackAddress",
                "256.0.0.1: refused, UserInputError: Msg_ValidationErrorIE_IPWrong"), Host.Run("hw-xd-opc-certificate", "192.0.2.10", "127.0.0.1", "256.0.0.1"));
        }

        [Fact]
        public void CompareMenuIdsJobFindsTheFirstEditorOfEachMenuAndReportsAMissingMenuArgument()
        {
            // An argument such as Params=ParamEditor:Parameters defines a menu with its first
            // editor and title, and parameters=Params or commissioning=Comm picks the menu for
            // each side. Both sides are found here, so the method reports that both menus were
            // given.
            Assert.Equal(Lines(
                "executed True, both menus given True",
                "parameters: editor 'ParamEditor', title 'Parameters'",
                "commissioning: editor 'CommEditor', title 'Commissioning'"),
                Host.Run("hw-xd-compare-menu-ids", "Params=ParamEditor:Parameters", "Comm=CommEditor:Commissioning", "parameters=Params", "commissioning=Comm"));
            // No commissioning menu named: that editor stays empty and the method says not both were given.
            Assert.Equal(Lines(
                "executed True, both menus given False",
                "parameters: editor 'ParamEditor', title 'Parameters'",
                "commissioning: editor '', title ''"), Host.Run("hw-xd-compare-menu-ids", "Params=ParamEditor:Parameters", "parameters=Params"));
        }

        [Fact]
        public void InterfaceModuleJobAllowsDisconnectingAHandMadeConnectionAndRefusesAnAutomaticOneOrAPortWithoutPartner()
        {
            // Each scenario runs both disconnect rules even after one fails. The refusal's
            // feedback is the message of the failed rule, and the allowed case names no feedback.
            Assert.Equal(Lines(
                "connected: PartnerPortNullRule passed, AutoConnectModuleRule passed; disconnect allowed",
                "auto: PartnerPortNullRule passed, AutoConnectModuleRule failed (FeedbackMsgOpnsImConnectionDisconnectNotAllowed); "
                    + "disconnect refused, ImFeedback: FeedbackMsgOpnsImConnectionDisconnectNotAllowed",
                "unconnected: PartnerPortNullRule failed (FeedbackMsgOpnsImConnectionNotAvailable), AutoConnectModuleRule passed; "
                    + "disconnect refused, ImFeedback: FeedbackMsgOpnsImConnectionNotAvailable"),
                Host.Run("hw-xd-interface-module", "connected", "auto", "unconnected"));
        }

        [Fact]
        public void InterfaceModuleJobAllowsConnectingASenderToAReceiverAndRefusesTwoReceiversAnotherGroupOrATakenPartner()
        {
            // The first two rules pass in every connect scenario, so they are kept as a shared
            // prefix of each expected line.
            const string Checked = "InvalidDeviceItemRule passed, PortNotExistRule passed, ";
            // Each refused scenario fails exactly one rule, and every later rule is still checked
            // and reported. The refusal carries that one rule's message, which means two different
            // rules can share a message, as the receivers and family cases do.
            Assert.Equal(Lines(
                "connect: " + Checked + "ImFamilyRule passed, ConnectionAvailabilityRule passed, ConnectionPossibilityRule passed, "
                    + "ConnectionPossibilityForSamePortTypeRule passed, ConnectionPossibilityForRackLevelRule passed; connect allowed",
                "connect-receivers: " + Checked + "ImFamilyRule passed, ConnectionAvailabilityRule passed, ConnectionPossibilityRule passed, "
                    + "ConnectionPossibilityForSamePortTypeRule failed (FeedbackMsgOpnsImConnectionNotValidPort), ConnectionPossibilityForRackLevelRule passed; "
                    + "connect refused, ImFeedback: FeedbackMsgOpnsImConnectionNotValidPort",
                "connect-family: " + Checked + "ImFamilyRule failed (FeedbackMsgOpnsImConnectionNotValidPort), ConnectionAvailabilityRule passed, "
                    + "ConnectionPossibilityRule passed, ConnectionPossibilityForSamePortTypeRule passed, ConnectionPossibilityForRackLevelRule passed; "
                    + "connect refused, ImFeedback: FeedbackMsgOpnsImConnectionNotValidPort",
                "connect-taken: " + Checked + "ImFamilyRule passed, ConnectionAvailabilityRule failed (FeedbackMsgOpnsImConnectionAlreadyAvailable), "
                    + "ConnectionPossibilityRule passed, ConnectionPossibilityForSamePortTypeRule passed, ConnectionPossibilityForRackLevelRule passed; "
                    + "connect refused, ImFeedback: FeedbackMsgOpnsImConnectionAlreadyAvailable"),
                Host.Run("hw-xd-interface-module", "connect", "connect-receivers", "connect-family", "connect-taken"));
        }

        [Fact]
        public void ProcessEventsJobDeletesTheEventsBeyondTheLastChannelAndThoseOfAPrefixAndRefusesAPrefixThatIsNoNumber()
        {
            // The first argument, 8, is the limit the check applies: channel 9 is dropped while
            // channels 3 and 5 stay. add=P:C prints the event id padded to eight digits with its
            // channel. remove=2 drops the ids that begin with prefix 2. The refused remove=x
            // changes nothing, since remove=0 still finds 00010003 to remove.
            Assert.Equal(Lines(
                "add=10003:3: 00010003 channel 3",
                "add=20009:9: 00010003 channel 3, 00020009 channel 9",
                "add=20005:5: 00010003 channel 3, 00020009 channel 9, 00020005 channel 5",
                "check: 00010003 channel 3, 00020005 channel 5",
                "remove=2: removed True; 00010003 channel 3",
                "remove=x: refused, FormatException: Input string was not in a correct format.",
                "remove=0: removed True; no events"),
                Host.Run("hw-xd-process-events", "8", "add=10003:3", "add=20009:9", "add=20005:5", "check", "remove=2", "remove=x", "remove=0"));
        }

        [Fact]
        public void WindowJobShowsAViewTheFactoryMakesWithItsControlsAndListsTheKnownNamesForAnUnknownOne()
        {
            // The first argument is the window's name and the second the display time in
            // milliseconds.
            string result = Host.Run("hw-window", "start-security-wizard", "200");
            // With an unknown name the job prints every name it knows instead of a view, so this
            // call passes no display time.
            string unknown = Host.Run("hw-window", "security-page");

            // The first line names the view's full type, then its caption and the time shown, and
            // each control follows on an indented line.
            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.View.PvcStartSecurityWizardView: 'PvcStartSecurityWizardView' shown for 200 ms", result);
            Assert.Contains("  Button - 'WizardButtonText' visible", result);
            // The list keeps the job's own order, so adding or renaming a window changes this
            // expected text.
            Assert.Equal("no window security-page; the windows: certificate-management, start-security-wizard, user-defined-logo, opc-ua-server-certificate, "
                + "opc-ua-user-management, channels-overview, protection-grid, ncm-protection-grid, protection-password, protection-grid-password, current-certificate-manager, partner-certificate-manager, opc-ua-trusted-clients, "
                + "wizard-anonymous-user, wizard-overview, wizard-master-secret, wizard-protection-password, wizard-plc-access, wizard-administrator, "
                + "wizard-connection-server, wizard-communication-mode, wizard-user-management, wizard-legacy-access, umc-connection, certificate-authentication, master-secret-password, "
                + "full-access-users, new-user, certificate-runtime", unknown);
        }

        [Fact]
        public void WindowJobShowsTheWizardsConnectionServerPageWithTheUmcPageInItAndTheLegacyAccessPageWithItsPasswordBoxes()
        {
            // The connection server page takes the trusted certificates from the part's UMC manager; the legacy access page's
            // password adapters take their editors from the part's password type editor factory.
            string server = Host.Run("hw-window", "wizard-connection-server", "200");
            // The same window job shows the legacy access page, whose password boxes are listed
            // like any other control.
            string legacy = Host.Run("hw-window", "wizard-legacy-access", "200");

            // The server page is listed by its full type name, and the nested UMC page appears
            // among its controls at the first indent.
            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.ConnectionToUmcServerView: 'ConnectionToUmcServerView' shown for 200 ms", server);
            Assert.Contains("  ConnectionToUmcServerPageView - '' visible", server);
            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.LegacyAccessControlPluginView: 'LegacyAccessControlPluginView' shown for 200 ms", legacy);
            // One indent means the password box belongs directly to the page's top container.
            Assert.Contains("  SecureTextBox - '' visible", legacy);
        }

        [Fact]
        public void SecurityWizardJobWalksThePagesOfACpuThatSupportsTheMasterSecretAndIsNotClaimedForOneThatDoesNot()
        {
            // Each word after the capability setting is one button press on the wizard. Splitting
            // on Environment.NewLine gives one line per printed step. The first line starts with
            // the CPU's name, which later assertions reuse.
            string[] walked = Host.Run("hw-security-wizard", "IsMasterSecretSupported=true", "finish", "next", "back", "next", "next", "next", "next", "finish")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // With the capability off the job stops after the command check, so no pages are
            // walked.
            string refused = Host.Run("hw-security-wizard", "IsMasterSecretSupported=false");

            // A new CPU supports the UMAC mode: the master secret, communication, access protection, legacy access and overview pages.
            Assert.Equal(Lines(
                "OmsSecurityWizardCommandTarget claims the command, enabled",
                "  page 'ProtectionDataDisplayHeader' MasterSecretPluginView: buttons - next - cancel",
                "  finish: refused, the button is disabled",
                "  page 'ProtectionDataDisplayHeader' MasterSecretPluginView: buttons - next - cancel",
                "  next",
                "  page 'CommunicationDisplayHeader' CommunicationModeWizardPageView: buttons back next - cancel",
                "  back",
                "  page 'ProtectionDataDisplayHeader' MasterSecretPluginView: buttons - next - cancel",
                "  next",
                "  page 'CommunicationDisplayHeader' CommunicationModeWizardPageView: buttons back next - cancel",
                "  next",
                "  page 'PLCAccessDisplayHeader' AccessProtectionView: buttons back next - cancel",
                "  next",
                "  page 'LegacyAccessControlDisplayHeader' LegacyAccessControlPluginView: buttons back next - cancel",
                "  next",
                "  page 'OverviewDisplayHeader' OverviewPluginUmacView: buttons back - finish cancel",
                "  finish",
                "result: Successful",
                $"{walked[0].Split(' ')[0]} common: ProtectPlcConfiguration False"), string.Join(Environment.NewLine, walked.Skip(1)));
            // EndsWith skips the leading CPU name line and checks only the refusal reason.
            Assert.EndsWith("OmsSecurityWizardCommandTarget does not claim the command: the CPU's type doesn't support the master secret (IsMasterSecretSupported)", refused);
        }

        [Fact]
        public void SecurityWizardJobProtectsThePlcConfigurationOnTheMasterSecretPageWhichRefusesNextWithNoMasterSecretSetUp()
        {
            // Skip(3) passes over the CPU name line, the claim line and the first page line,
            // leaving the protect step and the refused Next.
            string[] refused = Host.Run("hw-security-wizard", "IsMasterSecretSupported=true", "protect", "next")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Ticking the box twice unticks it, and Next is then taken.
            string[] undone = Host.Run("hw-security-wizard", "IsMasterSecretSupported=true", "protect", "protect", "next")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // Ticking the box turns the protection on at once (the common command on the CPU's common submodule); with no
            // master secret set up the page then refuses Next until the box is unticked again.
            Assert.Equal(Lines(
                "  protect: protect the PLC configuration data checked, buttons - - - cancel",
                "  next: refused, the button is disabled"), string.Join(Environment.NewLine, refused.Skip(3).Take(2)));
            // The last line reads the CPU's common setting after the walk, so the protection
            // ticked on the page is stored even though the wizard never finished.
            Assert.Equal($"{refused[0].Split(' ')[0]} common: ProtectPlcConfiguration True", refused.Last());
            Assert.Equal(Lines(
                "  protect: protect the PLC configuration data checked, buttons - - - cancel",
                "  protect: protect the PLC configuration data unchecked, buttons - next - cancel",
                "  next",
                "  page 'CommunicationDisplayHeader' CommunicationModeWizardPageView: buttons back next - cancel"), string.Join(Environment.NewLine, undone.Skip(3).Take(4)));
            // Unticking reverts the stored setting as well, so the flag ends False.
            Assert.Equal($"{undone[0].Split(' ')[0]} common: ProtectPlcConfiguration False", undone.Last());
        }

        [Fact]
        public void SecurityWizardJobSetsUpTheMasterSecretOnTheMasterSecretPageSoThatItsNextIsNoLongerRefused()
        {
            // setup=a is too short and is cancelled, Secret_123 is accepted, and Other_456 hits
            // the disabled button. Skip(3).Take(6) then covers protect, the three setups, Next and
            // the next page.
            string[] setUp = Host.Run("hw-security-wizard", "IsMasterSecretSupported=true", "protect", "setup=a", "setup=Secret_123", "setup=Other_456", "next")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Without protect, the first step after the three leading lines is the refused setup.
            string[] refused = Host.Run("hw-security-wizard", "IsMasterSecretSupported=true", "setup=Secret_123")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // The Setup button's password dialog, typed, keeps OK disabled for a password shorter than the project's policy allows
            // (cancelled: nothing set up); a longer one goes to the setup command through the page's handler; once set up, Setup is
            // disabled and Next taken.
            Assert.Equal(Lines(
                "  protect: protect the PLC configuration data checked, buttons - - - cancel",
                "  setup: password dialog typed in 2 boxes, OK disabled, Cancel pressed, master secret setup UserCanceled, buttons - - - cancel",
                "  setup: password dialog typed in 2 boxes, OK pressed, master secret setup OK, buttons - next - cancel",
                "  setup: refused, the Setup button is disabled, buttons - next - cancel",
                "  next",
                "  page 'CommunicationDisplayHeader' CommunicationModeWizardPageView: buttons back next - cancel"), string.Join(Environment.NewLine, setUp.Skip(3).Take(6)));
            // The protection set on the master secret page is still stored after the secret is set
            // up and Next is taken.
            Assert.Equal($"{setUp[0].Split(' ')[0]} common: ProtectPlcConfiguration True", setUp.Last());
            // With the protection off there is no master secret to set up.
            Assert.Equal("  setup: refused, the Setup button is disabled, buttons - next - cancel", refused[3]);
        }

        [Fact]
        public void WindowJobShowsTheNcmProtectionGridOfANewCpAtFullAccess()
        {
            // A new CP is shown at full access, the level for which the job lays out the
            // protection grid.
            string result = Host.Run("hw-window", "ncm-protection-grid", "200");

            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.NcmProtectionGridWrapper: 'NcmProtectionGridWrapper' shown for 200 ms", result);
            // Full access (level 1) needs no password: the password notes stay hidden.
            Assert.Contains("  Label - 'FullAccessNoProtection' visible", result);
            // The password notes are still created, but hidden, so the control lists them as
            // hidden rather than leaving them out.
            Assert.Contains("  Label - 'MandatoryPassword' hidden", result);
            // The grid is named ProtectionGrid and has no text, and it stands at the first indent.
            Assert.Contains("  Grid ProtectionGrid '' visible", result);
        }

        [Fact]
        public void WindowJobShowsTheAdministratorPageWithTheActiveUsersGridInItsFlowPanel()
        {
            // The administrator page is the wizard page that holds the users' grids.
            string result = Host.Run("hw-window", "wizard-administrator", "200");

            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.AdministratorSetUpWizardPageView: 'AdministratorSetUpWizardPageView' shown for 200 ms", result);
            // The active users' grid stands in the flow panel itself, after the panel of the device's full access accounts.
            Assert.Contains(Environment.NewLine + "    Grid - '' visible", result);
        }

        [Fact]
        public void WindowJobShowsThePasswordDropDownsOfTheCpuProtectionAndTheProtectionGrid()
        {
            // Both drop-downs are shown as windows of their own, so their controls can be listed.
            string protection = Host.Run("hw-window", "protection-password", "200");
            string grid = Host.Run("hw-window", "protection-grid-password", "200");

            // Each drop-down: the password and its confirmation above the OK and cancel buttons.
            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View.PasswordUserControl: 'PasswordUserControl' shown for 200 ms", protection);
            // Four spaces: the password box sits inside a panel of the control, not at its top
            // level.
            Assert.Contains("    SecureTextBox - '' visible", protection);
            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.EditUserControl: 'EditUserControl' shown for 200 ms", grid);
            // The buttons have no text of their own in this listing.
            Assert.Contains("    Button - '' visible", grid);
        }

        [Fact]
        public void WindowJobShowsTheServerCertificatePageOverTheCpusAttributeAndRefusesAChannelsGridLayoutWithoutAValue()
        {
            string result = Host.Run("hw-window", "opc-ua-server-certificate", "200");

            // The textbox is listed by its field name, which shows the page's controls keep their
            // names.
            Assert.Contains("  TextBox m_OpcUaServerCertificateTextbox '' visible", result);
            // The channels overview's own parser checks each part of the layout for a value.
            var refused = Assert.Throws<Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigException>(() => Host.Run("hw-window", "channels-overview", "200", "Rows-4;Columns"));
            // The message is the parser's own, not a generic layout error.
            Assert.Equal("Invalid Channels grid Information which is sent via InitData", refused.Message);
        }

        [Fact]
        public void WindowJobShowsTheCertificateAuthenticationPageAndThePickerListsTheProjectsCertificatesOfTheKindAsked()
        {
            // Shows the page first, then calls the helper the picker uses to list certificates.
            string result = Host.Run("hw-window", "certificate-authentication", "200");

            Assert.StartsWith("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.CertificateAuthentification: 'CertificateAuthentification' shown for 200 ms", result);
            Assert.Contains("  Label m_CertificatesLabel 'Certificates:' visible", result);
            // The certificate picker's list of a CPU (002's SecurityHelper): the machine certificates the project keeps (the
            // page's CPU's own, its subject the applicant, its usage the service), none of a kind the project keeps none of.
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            // Creating the object with the invalid type id and no parent gives a bare core object;
            // the attribute set on it next is what the facade reads as its type.
            ICoreObject coreObject = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, "CpuCommon");
            // GetType with throwOnError true fails the test at once if the helper's type is not
            // found.
            Type helper = Host.Parts.Single(p => p.GetName().Name == "002_SiemensWelratorHwConfigurationXd").GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper.SecurityHelper", true);
            // The exact parameter types select the one static, non-public overload taking a config
            // object, a key type and a flag.
            MethodInfo certificates = helper.GetMethod("GetCertificates", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IConfigBase), typeof(CertificateKeyType), typeof(bool) }, null);
            // Each call returns the rows of one certificate kind for the same CPU object.
            var machine = (BrowsableCollection)certificates.Invoke(null, new object[] { facade.GetConfigObject(coreObject), CertificateKeyType.MachineCertificate, false });
            var trusted = (BrowsableCollection)certificates.Invoke(null, new object[] { facade.GetConfigObject(coreObject), CertificateKeyType.TrustedCertificate, false });

            Assert.NotEmpty(machine);
            // Every machine certificate row must name PLC_1 as applicant and Application as
            // service; the two values are joined with a space so that one comparison covers both.
            Assert.All(machine, row => Assert.Equal("PLC_1 Application", row.PropertyContainer()["OpcCertificateApplicant"].PropertyValue + " " + row.PropertyContainer()["CertificateService"].PropertyValue));
            Assert.Empty(trusted);
        }

        [Fact]
        public void XdbJobWritesTheModulesSystemDataBlocksInTheirContainersAndWarnsOfAStationNameTooLongForTheHeaderWhichItCuts()
        {
            // The temp file is reused: the second run in this fact writes over the first.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hw-xdb-test.xdb");
            // author= sets the header's author, and each module argument is followed by one or
            // more block number=content pairs.
            string result = Host.Run("hw-xdb", file, "author=Engineer", "WinLC:2:1:2:1=0001aabb:1001=000000080051c001cafe", "OPC:3:2:1:2=0021");
            string tooLong = Host.Run("hw-xdb", file, "station=PC-System_of_the_assembly_line", "WinLC:2:1:2:1=0001aabb", "OPC:3:2:2:2=0021");

            // The containers are listed in the file's order, container 2 first, and each block's
            // offset counts from the start of its container. The header's project and station are
            // the defaults, since only the author was given.
            Assert.Equal(Lines(
                "check: okay",
                "generated: yes, CC_XDB_GENERATE_SUCESS",
                "file: 784 bytes",
                "header: tag 175, id 4, length 460, version 0xFECA, containers 2, station 'PC-System_1', project 'Project_1', author 'Engineer'",
                "container 2 (tag 255): 112 bytes, VMD 3, index of 1 entries",
                "  SDB 2: content 0xFFFF, at 38, 74 bytes; record: sync 0x7070, number 2, length 74",
                "container 1 (tag 255): 212 bytes, VMD 2, index of 2 entries",
                "  SDB 1: content 0xFFFF, at 54, 76 bytes; record: sync 0x7070, number 1, length 76",
                "  SDB 1001: content 0xC001, at 130, 82 bytes; record: sync 0x7070, number 1001, length 82"), result);
            // A long station name only warns; the file is still generated.
            Assert.StartsWith(Lines("check: warning, PC_Warning_Long_StationName", "generated: yes, CC_XDB_GENERATE_SUCESS"), tooLong);
            // The header keeps the first 25 characters, PC-System_of_the_assembly, of the 30
            // given.
            Assert.Contains("station 'PC-System_of_the_assembly', project", tooLong);
        }

        [Fact]
        public void XdbJobWritesTheFileOfAStationWithASingleModule()
        {
            // A separate file name keeps this fact from reading or overwriting the other XDB
            // facts' files.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hw-xdb-test-single.xdb");
            string result = Host.Run("hw-xdb", file, "WinLC:2:1:2:1=0001aabb");

            // Only the success line is checked; the layout of a single module's file is not
            // pinned.
            Assert.Contains("generated: yes, CC_XDB_GENERATE_SUCESS", result);
        }

        [Fact]
        public void XdbOfAProtectedProjectIsTheVersion2ContentEncryptedWithAesGcmUnderAKeyDerivedFromThePassword()
        {
            // The protected option makes the job encrypt the content; the run reports the plain
            // and encrypted sizes, which are equal for GCM.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hw-xdb-test-encrypted.xdb");
            Assert.EndsWith("content 686 bytes encrypted to 686", Host.Run("hw-xdb", file, "protected", "WinLC:2:1:3:1=0001aabb", "OPC:3:2:2:2=0021"));

            // The blob (big-endian): id, version, size, digest and cipher names, IV, salt, iterations, authenticated data, tag, length, cipher text.
            var blob = new Siemens.Welrator.HwConfiguration.Basics.Utilities.BlobCreator(System.IO.File.ReadAllBytes(file)) { Index = 8 + 64 };
            // Each variable part is a 16-bit length followed by that many bytes. Casting to ushort
            // keeps lengths above 32767 from turning negative.
            Func<byte[]> part = () => blob.DeSerializeByteArrayOfKnownSize((ushort)blob.DeSerializeShort());
            byte[] iv = part(), salt = part();
            // The iteration count is read between the salt and the authenticated data, in the
            // order the blob stores them.
            int iterations = blob.DeSerializeInt();
            byte[] aad = part(), tag = part();
            int length = blob.DeSerializeInt();
            // The cipher text has a 32-bit length, unlike the parts above it.
            byte[] encrypted = blob.DeSerializeByteArrayOfKnownSize(blob.DeSerializeInt());
            // No password is set: the key is derived from an empty one (PBKDF2, HMAC-SHA512).
            var keys = new Org.BouncyCastle.Crypto.Generators.Pkcs5S2ParametersGenerator(new Org.BouncyCastle.Crypto.Digests.Sha512Digest());
            // PBKDF2 takes the password bytes, the stored salt and the stored iteration count, so
            // the key depends only on what the blob carries.
            keys.Init(new byte[0], salt, iterations);
            // AES in GCM mode checks the tag while it decrypts.
            var cipher = new Org.BouncyCastle.Crypto.Modes.GcmBlockCipher(new Org.BouncyCastle.Crypto.Engines.AesEngine());
            // false selects decryption; the 256-bit derived key gives AES-256, and 128 is the tag
            // length in bits; the IV and authenticated data come from the blob.
            cipher.Init(false, new Org.BouncyCastle.Crypto.Parameters.AeadParameters((Org.BouncyCastle.Crypto.Parameters.KeyParameter)keys.GenerateDerivedMacParameters(256), 128, iv, aad));
            byte[] plain = new byte[length];
            // This GCM implementation expects the tag after the cipher text, so the two are joined
            // into one input.
            int done = cipher.ProcessBytes(encrypted.Concat(tag).ToArray(), 0, encrypted.Length + tag.Length, plain, 0);
            // DoFinal checks the tag and throws if the key, IV, authenticated data or tag do not
            // match; its return is added to the bytes already written.
            done += cipher.DoFinal(plain, done);

            // 686 matches the content size the job reported, so the whole content decrypted.
            Assert.Equal(686, done);
            // The first two plain bytes equal the tag 175 and id 4 that the unencrypted header
            // starts with.
            Assert.Equal(new byte[] { 175, 4 }, plain.Take(2).ToArray());
        }

        /// <summary>
        /// Creates a business logic type by its name relative to the part's namespace, passing one
        /// null constructor argument and allowing a non-public constructor. GetType throws if the
        /// name is wrong, and CreateInstance throws if no constructor takes one argument that
        /// accepts null.
        /// </summary>
        static object Xd(string type)
        {
            // Loads the host first so the part's assembly is in Host.Parts.
            Host.Load();
            return Activator.CreateInstance(Host.Parts.Single(p => p.GetName().Name == "002_SiemensWelratorHwConfigurationXd").GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic." + type, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null }, null);
        }

        [Fact]
        public void ChannelsOverviewAcfReadsTheGridLayoutAsRowsThenColumnsWhateverTheOrderOfItsEntries()
        {
            // The instance is built with a null argument; only the parsing method is called on it.
            object acf = Xd("ChannelsOverview.Acf.AcfChannelsOverview");
            MethodInfo rowsColumns = acf.GetType().GetMethod("GetRowsColumns", BindingFlags.Instance | BindingFlags.NonPublic);

            // The root container takes the rows first, then the columns.
            Assert.Equal("4,3", rowsColumns.Invoke(acf, new object[] { "HasGrouping-true;Rows-4;Columns-3" }));
            // The result is rows, then columns, even when Columns is listed first.
            Assert.Equal("4,3", rowsColumns.Invoke(acf, new object[] { "Columns-3;Rows-4" }));
        }

        [Fact]
        public void HParameterAcfKeepsAChangeOverTimeThatIsAlreadyAWholeTenMilliseconds()
        {
            object acf = Xd("Acf.CPU410_5H.AcfHParameter");
            // The change-over method is private, so it is found with the non-public binding flags.
            MethodInfo changeOver = acf.GetType().GetMethod("CalculatePNIOChangeOverTime", BindingFlags.Instance | BindingFlags.NonPublic);

            // No redundant devices: 4000 for the CPU, twice the watchdog time and 3000 for the one IO system.
            Assert.Equal(10000L, changeOver.Invoke(acf, new object[] { 0L, 1500L }));
            // Small inputs also yield 10000 here.
            Assert.Equal(10000L, changeOver.Invoke(acf, new object[] { 4L, 12L }));
        }

        [Fact]
        public void OpcTagSettingsReadBackAWordCountAbove32767AndADwordCountAsTheyAreWritten()
        {
            var stream = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(stream);
            // 40000 does not fit a signed 16-bit count, and 70000 does not fit 16 bits at all, so
            // the writer has to use its wider forms.
            Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass.SerializeCArchiveCount(writer, 40000);
            Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass.SerializeCArchiveCount(writer, 70000);
            // A small count of 3 checks that the short form still reads back after the wider ones.
            Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass.SerializeCArchiveCount(writer, 3);
            byte[] bytes = stream.ToArray();

            int[] counts = new int[3];
            // The reader's position is held in the class itself, so it must be reset before
            // reading, or an earlier read would leave it elsewhere.
            Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass.ResetIndex();
            for (int i = 0; i < counts.Length; i++)
            {
                // Each call reads the next count from the shared position and writes it through
                // ref into the array slot.
                Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass.DeserializeCArchiveCount(ref counts[i], bytes);
            }

            // The counts read back in the order written, whatever the width each one used.
            Assert.Equal(new[] { 40000, 70000, 3 }, counts);
        }

        [Fact]
        public void OpcUaNodeNameOf300BytesIsPrefixedByTheMarkerAndAWordLength()
        {
            // OpcUaUtils is not public, so it is looked up in the assembly that holds
            // UtilityClass.
            Type utils = typeof(Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass).Assembly.GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.OpcUaUtils", true);
            var blob = new Siemens.Welrator.HwConfiguration.Basics.Utilities.BlobCreator();
            // A 300-byte name does not fit a one-byte length.
            utils.GetMethod("SerializeString").Invoke(null, new object[] { blob, new string('a', 300) });
            // The second string shows that a short name is written with a single length byte.
            utils.GetMethod("SerializeString").Invoke(null, new object[] { blob, "Motor" });

            var read = new Siemens.Welrator.HwConfiguration.Basics.Utilities.BlobCreator(blob.ToByteArray());
            // 0xff marks that a 16-bit length follows.
            Assert.Equal(0xff, read.DeSerializeByte());
            // Casting to ushort reads the length as unsigned.
            Assert.Equal(300, (ushort)read.DeSerializeShort());
            // The name's bytes follow as UTF-8.
            Assert.Equal(new string('a', 300), System.Text.Encoding.UTF8.GetString(read.DeSerializeByteArrayOfKnownSize(300)));
            // The next string starts right after, with 5 as its one-byte length.
            Assert.Equal(5, read.DeSerializeByte());
        }

        [Fact]
        public void Et200AlConverterReadsTheChannelCountFromTheTypeNameOfAnAnalogInputModule()
        {
            Type type = typeof(Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass).Assembly.GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters.ET200ALConverter", true);
            // true lets Activator use a non-public parameterless constructor.
            object converter = Activator.CreateInstance(type, true);
            MethodInfo channels = type.GetMethod("GetChannelLengthFromTypeName", BindingFlags.Instance | BindingFlags.NonPublic);

            // The channel count is read from the "2x" part of the type name, giving 2.
            Assert.Equal(2, channels.Invoke(converter, new object[] { "MDD_6ES7132-6BH00-0BA0_AI_V1.0 AI 2x U" }));
        }

        [Fact]
        public void IpiAvailablePositionsAcceptATrailingSeparatorAndKeepASinglePositionRange()
        {
            Type utilities = typeof(Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass).Assembly.GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.IpiUtilities", true);
            MethodInfo isAllowed = utilities.GetMethod("IsLimitToAvailablePositionNumber", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo sorted = utilities.GetMethod("GetSortedAvailablePositionNumber", BindingFlags.Static | BindingFlags.NonPublic);

            // The trailing ";" leaves an empty last entry, and it does not make the list invalid;
            // 3 is in it.
            Assert.Equal(true, isAllowed.Invoke(null, new object[] { "1;3;5;7-9;", 3 }));
            // The empty entry between ";;" is dropped, the range 4-4 becomes 4, and the result is
            // sorted ascending.
            Assert.Equal("1;3;4;6", sorted.Invoke(null, new object[] { "4-4;1;3;;6" }));
        }

        [Fact]
        public void CpCertificateHelpGivesNoHelpTextForAColumnTheModuleAnswersNothingFor()
        {
            // A module that answers none of the column tooltip calls: each column's help text is null.
            Host.Load();
            // The facade is taken from the loader after Host.Load.
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreObject coreObject = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, "CpuCommon");
            Assembly xd = Host.Parts.Single(p => p.GetName().Name == "002_SiemensWelratorHwConfigurationXd");
            // The help info's constructor is non-public and takes the CPU's config object.
            object helpInfo = Activator.CreateInstance(xd.GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CpCertificateHelpInfo", true),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { facade.GetConfigObject(coreObject) }, null);
            // HelpId is read through the interface, so the call works whatever the class exposes
            // publicly.
            object helpId = xd.GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.ICertificateHelpInfo", true).GetProperty("HelpId").GetValue(helpInfo);

            // The Id property is non-public. It is null because the module answered nothing for
            // the column.
            Assert.Null(helpId.GetType().GetProperty("Id", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(helpId));
        }

        [Fact]
        public void SystemDataBlockFactoryRefusesABinaryWithoutTheSyncMarkOfABlock()
        {
            var factory = (Siemens.Welrator.HwConfiguration.Basics.SystemData.ISystemDataBlockFactory)Dlc.Load("Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemDataBlockFactory");

            // A fresh 72-byte array holds only zeros, so it lacks the 0x7070 sync value the XDB
            // blocks carry, and the factory throws an ArgumentException.
            Assert.Throws<ArgumentException>(() => factory.CreateSystemDataBlock(new byte[72]));
        }

        [Fact]
        public void SysLogBuildersOfASingleCpuAndOfARedundantPairPutEachConfiguredServerIntoTheContainer()
        {
            Host.Load();
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreObject coreObject = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, "CpuCommon");
            // The same CPU common object backs every role, so all of them read and write one
            // configuration.
            IConfigObject cpuCommon = facade.GetConfigObject(coreObject);
            Assembly xd = Host.Parts.Single(p => p.GetName().Name == "002_SiemensWelratorHwConfigurationXd");
            string ns = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.";
            // Creates any SysLog type by its name within the namespace, with the given arguments,
            // using any constructor visibility.
            Func<string, object[], object> make = (type, args) => Activator.CreateInstance(xd.GetType(ns + type, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
            // The server role is built on the data access object, which is built on the
            // serializer.
            object serverRole = make("DataAccess.SysLogServerRole", new object[] { cpuCommon, make("DataAccess.SysLogDataAccess", new object[] { cpuCommon, make("DataAccess.SysLogSerializer", new object[0]) }) });
            // Adds two servers with ids 1 and 2 through the role's interface.
            for (int id = 1; id <= 2; id++)
            {
                object server = make("DomainLogic.SysLogServer", new object[0]);
                server.GetType().GetProperty("Id").SetValue(server, id);
                server.GetType().GetProperty("Address").SetValue(server, "192.168.0.1" + id);
                // The port is a string property, so "514" is set as text.
                server.GetType().GetProperty("Port").SetValue(server, "514");
                xd.GetType(ns + "DataAccess.ISysLogServerRole", true).GetMethod("AddSysLogServer").Invoke(serverRole, new[] { server });
            }
            // The builders' constructors take the roles in this order, so changing the order
            // breaks CreateInstance's constructor match.
            object[] roles = { serverRole, make("DomainLogic.SysLogDataAccessRole", new object[] { cpuCommon }), make("DomainLogic.SysLogTransportProtocolAccessRole", new object[] { cpuCommon }),
                make("DomainLogic.SysLogTrustedCertificateAccessRole", new object[] { cpuCommon }), make("DomainLogic.SysLogClientCertificateAccessRole", new object[] { cpuCommon }), make("DomainLogic.SysLogAutoAcceptClientRole", new object[] { cpuCommon }) };
            Type builderType = xd.GetType(ns + "DomainLogic.Asom.ISysLogAsomBuilder", true);

            // The single CPU builder and the redundant pair builder are given the same roles and
            // must give the same result.
            foreach (string builderClass in new[] { "DomainLogic.Asom.SysLogAsomBuilder", "DomainLogic.Asom.RhSysLogAsomBuilder" })
            {
                object builder = make(builderClass, roles);
                // BuildSysLogServer fills the container, so it is called before
                // GetSysLogContainer.
                builderType.GetMethod("BuildSysLogServer").Invoke(builder, null);
                object container = builderType.GetMethod("GetSysLogContainer").Invoke(builder, null);
                var servers = ((System.Collections.IEnumerable)xd.GetType(ns + "DomainLogic.Asom.ISysLogContainer", true).GetProperty("SysLogServers").GetValue(container)).Cast<object>();
                PropertyInfo info = xd.GetType(ns + "DomainLogic.Asom.ISysLogAsomServer", true).GetProperty("ConnectionServerInfo");
                PropertyInfo address = xd.GetType(ns + "DomainLogic.Asom.IServerInfo", true).GetProperty("RemoteAddress");

                // Each container server's connection info carries the configured address, in the
                // order the servers were added.
                Assert.Equal(new[] { "192.168.0.11", "192.168.0.12" }, servers.Select(s => address.GetValue(info.GetValue(s))));
            }
        }

        [Fact]
        public void FullAccessUserRowServesItsNameAndIconOnceHoweverOftenItsPropertiesAreAskedFor()
        {
            Assembly xd = typeof(Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass).Assembly;
            string ns = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp.";
            Type userType = xd.GetType(ns + "UmcUserType", true);
            // The user model takes a name and a user type; the enum value is made from 0 because
            // the type is not public.
            object user = Activator.CreateInstance(xd.GetType(ns + "UmcUserHwcnModel", true), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { "Operator", Enum.ToObject(userType, 0) }, null);
            // true lets Activator use the non-public parameterless constructor.
            object container = Activator.CreateInstance(xd.GetType(ns + "DeviceUserBrowsablePropertyContainer", true), true);
            // The row wraps the user and the shared property container.
            var row = (IBrowsable)Activator.CreateInstance(xd.GetType(ns + "DeviceFullAccessUserAccountBrowsable", true), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { user, container }, null);

            // The first call fills the container, and the second must not add the properties
            // again.
            row.PropertyContainer();
            var properties = row.PropertyContainer();

            // Two properties remain after two calls, so name and icon were added once each.
            Assert.Equal(2, properties.Properties.Count);
            // The name property is keyed by its full id and returns the user's name.
            Assert.Equal("Operator", properties["Siemens.Welrator.Hwcn.XddBusinessLogic:SecurityWizard.AdministratorSetup.UserName"].PropertyValue);
        }

        [Fact]
        public void PlcConfigDataProtectionOverviewHasItsViewsReadItsTextAnewWhenEitherProtectionFlagIsToggled()
        {
            // Both flags start false so that each assignment below is a real change.
            var confidential = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.SimplePropertyAdapter("ProtectConfidentialPlcConfigData", typeof(bool)) { PropertyValue = false };
            var all = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.SimplePropertyAdapter("ProtectAllPlcConfigData", typeof(bool)) { PropertyValue = false };
            // The overview adapter watches both flag adapters and builds its text from them.
            var overview = (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)Activator.CreateInstance(typeof(Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags.UtilityClass).Assembly
                .GetType("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.ProtectionOfAllPlcConfigDataAdapter", true),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { confidential, all }, null);
            var reasons = new System.Collections.Generic.List<Siemens.Automation.Basics.DataBinding.PropertyChangedReason>();
            // The handler is attached before the flags change so that every notification is
            // recorded.
            overview.PropertyChanged += (sender, e) => reasons.Add(e.PropertyChangedReason);

            // Sets the two flags one after the other; each change should reach the overview.
            confidential.PropertyValue = true;
            all.PropertyValue = true;

            // Each update tells the bound views that the value (the overview text) changed.
            Assert.NotEmpty(reasons);
            // HasFlag allows other reasons as well, as long as ValueChanged is among them.
            Assert.All(reasons, reason => Assert.True(reason.HasFlag(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.ValueChanged)));
        }
    }
}
