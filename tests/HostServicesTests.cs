/*
 * Tests that Host.Load attaches the expected entry classes and that the failsafe licence service
 * refuses a controller family's licence. The first test checks each expected full type name
 * against the Host.Entries keys and the Dlc.Failed keys. The second reaches a private licence
 * table by reflection, grants the "S71500.CPU" licence with openness off and then on, and checks
 * the licence stays ungranted with result Error. It then checks that LicenseNotGranted is the only
 * message id the feedback log gained.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Siemens.Automation.CommonServices;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    public class HostServicesTests
    {
        [Fact]
        public void EntryClassesThatAskForTheFrameworksServicesAttach()
        {
            Host.Load();
            string[] attached = Host.Entries.Keys.Select(type => type.FullName).ToArray();
            foreach (string entry in new[]
            {
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.IdentConsistency.IdentConsistencyManagerDlc",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.UndoState.UndoStateService+Dlc",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SiVArc.SiVArcSelectionListener+Dlc",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching.SearchableFactoryDlc",
                "Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProviderDlc",
                "Siemens.Welrator.Safety.Online.OnlineService.SafetyOnlineServiceProvider",
                "Siemens.Welrator.Safety.Common.Licensing.FailsafeLicenseService",
            })
            {
                Assert.Contains(entry, attached);
                Assert.DoesNotContain(entry, Dlc.Failed.Keys);
            }
        }

        [Fact]
        public void TheSafetyLicenceIsRefusedWithFeedbackAlsoInOpennessMode()
        {
            // What FailsafeLicenseService.GrantLicense asks once the controller's family is known: the family's licence.
            object service = Dlc.Load("Siemens.Welrator.Safety.Common.Licensing.FailsafeLicenseService");
            // m_AllLicenses is non-public, so it is read by reflection and cast to IDictionary to
            // look the licence up by family key.
            object license = ((IDictionary)service.GetType().GetField("m_AllLicenses", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service))["S71500.CPU"];
            var feedback = (FeedbackLog)((IFeedbackService)Dlc.Load("Siemens.Automation.CommonServices.FeedbackService")).DefaultContext;
            // The count is taken before any grant so the final assertion looks only at messages
            // this test added.
            int logged = feedback.Messages.Count;

            foreach (bool openness in new[] { false, true })
            {
                // The single argument is the openness flag, so each loop pass sends the licence
                // through the same refusal path in one mode.
                license.GetType().GetMethod("GrantLicense").Invoke(license, new object[] { openness });
                Assert.False((bool)license.GetType().GetProperty("IsGranted").GetValue(license));
                Assert.Equal("Error", license.GetType().GetProperty("LicensingResult").GetValue(license).ToString());
            }
            // Distinct lets each of the two refusals log any number of messages; the assertion
            // only requires that every new message has the id LicenseNotGranted.
            Assert.Equal(new[] { "LicenseNotGranted" }, feedback.Messages.Skip(logged).Select(message => message.Id.MessageId).Distinct());
        }
    }
}
