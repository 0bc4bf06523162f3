using System;
using System.Linq;
using System.Reflection;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SafetyEntryClassesAttachWithTheServicesTheyLoadByTheProgramsIdsAndTheApplicationsContext()
        {
            Host.Load();

            Assert.Equal(new[] { true, true, true, true, true },
                new[]
                {
                    "Siemens.Welrator.Safety.Compiler.Classic.FailsafeData", "Siemens.Welrator.Safety.Compiler.Classic.FailsafeBlockManager",
                    "Siemens.Welrator.Safety.Openness.Service.RuntimeGroupService", "Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc.FailsafeNoDilService",
                    "Siemens.Welrator.Safety.Openness.FailsafeGlobalOpennessFacade",
                }.Select(name => Host.Entries.Keys.Any(t => t.FullName == name)));
        }

        [Fact]
        public void AControllerIsClassifiedThroughTheSafetyClientsWithoutTheirServiceAskingItself()
        {
            var persistence = (ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            ICoreContext context = persistence.ProjectContext;
            ICoreObject controller = context.CreateObject(ControllerTargetData.TypeId, null, null);
            ((CoreContext)context).SetTarget(controller);
            try
            {
                // The classifier as 036's service container serves IClassifier; the safety client service asks its clients.
                object classifier = Dlc.Load("Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService");
                MethodInfo isInDomain = classifier.GetType().GetInterfaces().Single(i => i.Name == "IClassifier").GetMethod("IsInDomain", new[] { typeof(ICoreObject) });

                // A controller without a fail-safe info is not in the safety domain.
                Assert.Equal(1, Convert.ToInt32(isInDomain.Invoke(classifier, new object[] { controller }))); // False (its aliases print as any of them)
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
        }
    }
}
