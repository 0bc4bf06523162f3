/*
 * On project open, scans every S7 controller target in a writable project. For a failsafe CPU
 * whose compiled program has a nonzero overall signature, it resets that signature if any used
 * F-block outside the system library reports an external dependency change. The targets passed to
 * OnProjectOpen are not used; the scan instead queries the persistence for all objects of the
 * controller type. The reset runs as a command through the command processor. Services are
 * registered in OnPostAttach and resolved on first use through the caching properties.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Model.Resources;
using Siemens.Welrator.HwConfiguration.Model.Serialization;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Safety.Core.Common.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal class ExtNvtChangeDetectorOnProjectOpen : AbstractDlc, IDocumentChangedHandler
    {
        /// <summary>
        /// Resolved on first access and stored in the backing field; a null result is resolved
        /// again on the next access.
        /// </summary>
        private IFailsafeSignatureService FailsafeSignatureService => m_FailsafeSignatureService ?? (m_FailsafeSignatureService = Resolve<IFailsafeSignatureService>());
        private ICommandProcessor CommandProcessor => m_CommandProcessor ?? (m_CommandProcessor = Resolve<ICommandProcessor>());
        private IClassifier FailsafeClassifier => m_FailsafeClassifier ?? (m_FailsafeClassifier = Resolve<IClassifier>());

        #region private fields

        private IFailsafeSignatureService m_FailsafeSignatureService;
        private ICommandProcessor m_CommandProcessor;
        private IClassifier m_FailsafeClassifier;

        #endregion

        private ExtNvtChangeDetectorOnProjectOpen()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
        }

        public void OnProjectOpen(IEnumerable<ISplSwTarget> targets)
        {
            CheckConsistentPlcsForExternallyChangedNvts();
        }

        private void CheckConsistentPlcsForExternallyChangedNvts()
        {
            ICoreContext context = Resolve<ICoreContext>();
            // The whole scan is skipped for a read-only context, so no signature is reset there.
            if (context.IsReadOnly == false)
            {
                // The using declaration disposes the collection after the loop finishes or throws.
                using var controllerCollection = GetAllCoreObjectsOfType(context, S7ControllerTargetData.TypeId);
                foreach (ICoreObject controllerTarget in controllerCollection)
                {
                    if (IsFailsafe(controllerTarget))
                    {
                        IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
                        CheckMakelevelState(cpu);
                        
                    }
                }
            }
        }

        /// <summary>
        /// Returns a collection the caller must dispose, as the scan above does with using.
        /// </summary>
        private ICoreObjectCollection GetAllCoreObjectsOfType(ICoreContext coreContext, Siemens.Automation.ObjectFrame.Meta.TypeId typeId)
        {
            TypeIterator typeIterator = new TypeIterator(coreContext.Meta.GetObjectType(typeId), true, false);
            ObjectReferenceExpression objectRefExpression = new ObjectReferenceExpression(typeIterator);
            IQueryExpression query = coreContext.Persistence.CreateObjectQuery(objectRefExpression, new Iterator[] { typeIterator }, null, null);
            return coreContext.GetCoreObjectCollection(query, null, 0);
        }

        private bool IsFailsafe(ICoreObject controllerTarget)
        {
            // A missing classifier counts as not failsafe, and only a definite Yes qualifies; any
            // other ClassifierResult excludes the target.
            return FailsafeClassifier != null && FailsafeClassifier.IsInDomain(controllerTarget) == ClassifierResult.Yes;
        }

        private void CheckMakelevelState(IFCpu cpu)
        {
            // Requires a valid CPU, compilation info and a nonzero signature; a signature of 0
            // skips the block scan.
            if (cpu.IsValid && cpu.FailsafeProgram.HasCompilationInfo && cpu.FailsafeProgram.OverallSignature != 0)
            {
                // Despite its name, the flag is true when at least one block outside the system
                // library has an external dependency change; system-library blocks never trigger a
                // reset.
                bool noSyslibBlockFound = cpu.FailsafeProgram.UsedFBlocks.Any(block => !block.OriginateFromSystemLibrary && block.HasExternalDependencyChange);
                if (noSyslibBlockFound)
                {
                    ResetOverallSignature(cpu);
                }
            }
        }

        private void ResetOverallSignature(IFCpu cpu)
        {
            // Wraps the reset in a generic command holding one action, so it runs through the
            // command processor instead of being called directly.
            var resetOverallSignatureCommand = CommandProcessor.CreateCommand(
                "S7FP.GenericCommand", 
                new List<System.Action>() { () => FailsafeSignatureService.ResetOverallSignature(cpu) });
            CommandProcessor.Execute(resetOverallSignatureCommand);
        }
    }
}
