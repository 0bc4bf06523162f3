/*
 * Checks the F-communications of a CPU before compilation and reports each problem as an error
 * feedback entry. Check reads a lazy sequence from CheckFCommunications, sends every entry and
 * returns Error if there is at least one. Data-type support is tested through the macro code
 * generator, and UDT compliance is read from each communication's UDT. Both answers are cached for
 * the length of one run. UDT problems are reported only when no data-type problem was found. Cover
 * instances without an F-communication are reported in either case, after the other entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Services;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    internal class CheckCommunications : PreCompileConditionCheckBase
    {
        /// <summary>
        /// Supplies the target information and the FCommunication macros; the constructor rejects
        /// null, so later calls can rely on it.
        /// </summary>
        private readonly IMacroCodeGenerator m_CodeGenerator;

        public CheckCommunications(
            ICompileFeedback compileFeedback,
            IMacroCodeGenerator codeGenerator) : base(compileFeedback)
        {
            if (codeGenerator == null)
            {
                throw new ArgumentNullException(nameof(codeGenerator));
            }

            m_CodeGenerator = codeGenerator;
        }
        public override CompileReturnValue Check(IFCpu fCpu)
        {
            // ToList runs the lazy check exactly once; without it the Any below would enumerate
            // CheckFCommunications again and repeat every lookup. CompileFeedback must implement
            // ITiaFeedback, otherwise the cast throws InvalidCastException.
            List<IFeedbackEntry> userfeedbackEntries = CheckFCommunications(fCpu).ToList();
            userfeedbackEntries.ForEach(t => ((ITiaFeedback)CompileFeedback).Send(t));

            // Any single entry, whatever its message, gives Error; a CPU with no communications
            // and no uncovered cover instances returns OK.
            return userfeedbackEntries.Any() ? CompileReturnValue.Error : CompileReturnValue.OK;
        }

        private IEnumerable<IFeedbackEntry> CheckFCommunications(IFCpu fCpu)
        {
            // Per-run caches for the memoized predicates below, keyed by UDT and by type class;
            // they live only as long as this iterator.
            var udtMap = new Dictionary<IUdt, bool>();
            var typeClassMap = new Dictionary<TypeClass, bool>();

            Func<IUdt, bool> isUdtCompliant = GetCompliantFunc(
                udtMap,
                (IUdt udt) => udt.IsFCommunicationCompliant);

            // The target is fetched once and captured by the closure, so every data type is tested
            // against the same target.
            ICompilerMacroTargetInformation target = m_CodeGenerator.GetTargetInfo(fCpu);
            Func<TypeClass, bool> isDatatypeSupported =
                GetCompliantFunc(
                    typeClassMap,
                    (TypeClass dataType) => DatatypeIsSupported(target, dataType));

            // Both sequences stay lazy until ConcatIfNotEmpty pulls them, so the UDT checks never
            // run when the data-type checks already produced entries.
            IEnumerable<IFeedbackEntry> communicationDataTypeFeedbacks = fCpu
                .FCommunications.SelectMany(
                    communication => VerifyCommunicationSupport(
                        communication, fCpu, isDatatypeSupported));

            IEnumerable<IFeedbackEntry> communicationUdtFeedbacks = fCpu
                .FCommunications.SelectMany(
                    communication => CheckCommunicationUdt(
                        fCpu, communication, isUdtCompliant));

            foreach (IFeedbackEntry feedbackEntry in ConcatIfNotEmpty(
                communicationDataTypeFeedbacks,
                communicationUdtFeedbacks))
            {
                yield return feedbackEntry;
            }

            // Runs whatever the results above were: each cover instance whose HasFCommunication is
            // false adds one error naming that instance.
            IEnumerable<IFBlockExtension> allFExtensionBlocks = fCpu
                .FailsafeProgram.GetAllFExtensionBlocks();

            foreach (ICommunicationCoverInstance communicationCoverInstance in allFExtensionBlocks
                .OfType<ICommunicationCoverInstance>().Where(
                    t => !t.HasFCommunication))
            {
                yield return FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.FCommunicationCoverMissingInstance,
                    fCpu,
                    communicationCoverInstance.Name);
            }
        }

        /// <summary>
        /// Yields at most one error per communication. A missing UDT, an invalid one or one that is
        /// not failsafe compliant is reported as missing. Only a present, valid and
        /// failsafe-compliant UDT is then asked, through the cache, whether it is F-communication
        /// compliant.
        /// </summary>
        private IEnumerable<IFeedbackEntry> CheckCommunicationUdt(
            IFCpu fCpu,
            IFCommunication communication,
            Func<IUdt, bool> isUdtCompliant)
        {
            if (!communication.HasUdt ||
                !communication.Udt.IsValid ||
                !communication.Udt.IsFailsafeCompliant)
            {
                yield return FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.FCommunicationMissingUdt,
                    fCpu,
                    communication.CommunicationName);
            }
            else if (!isUdtCompliant(communication.Udt))
            {
                yield return FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.FCommunicationUdtNotCompliant,
                    fCpu,
                    communication.Udt.Name,
                    communication.CommunicationName);
            }
        }

        /// <summary>
        /// Two gates must pass: the ProfisafeConstants check for the type, and an FCommunication
        /// macro from the code generator for this target with the type and Class_DINT. A null macro
        /// and a NoMacroFoundException both count as unsupported.
        /// </summary>
        private bool DatatypeIsSupported(
            ICompilerMacroTargetInformation target,
            TypeClass dataType)
        {
            if (!ProfisafeConstants.IsCommunicationSupportedDataType(dataType))
            {
                return false;
            }

            // The constant check runs first, so no macro lookup happens for a type it already
            // rejects.
            try
            {
                return m_CodeGenerator
                    .GetMacro(
                        CompilerMacroInformation.CreateMacro(
                            target,
                            MacroLookupIds.FCommunication,
                            MacroSelectorIds.None,
                            dataType,
                            TypeClass.Class_DINT)) != null;
            }
            catch (NoMacroFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Yields all of a, and enumerates b only when a produced nothing. Example: a = {e1}, b =
        /// {e2, e3} gives {e1}; an empty a with the same b gives {e2, e3}.
        /// </summary>
        private IEnumerable<T> ConcatIfNotEmpty<T>(
            IEnumerable<T> a,
            IEnumerable<T> b)
        {
            bool found = false;
            foreach (var x in a)
            {
                found = true;
                yield return x;
            }

            if (found)
            {
                yield break;
            }

            foreach (var y in b)
            {
                yield return y;
            }
        }

        /// <summary>
        /// The test does not depend on the communication: if no type in
        /// DatatypesSupportedByCommunications passes, every communication gets the same
        /// NoFCommunicationsSupport error under its own name. Because the predicate is cached, each
        /// type is looked up once per run.
        /// </summary>
        private IEnumerable<IFeedbackEntry> VerifyCommunicationSupport(
            IFCommunication communication,
            IFCpu fCpu,
            Func<TypeClass, bool> isDatatypeSupported)
        {
            if (!ProfisafeConstants.DatatypesSupportedByCommunications.Any(
                    isDatatypeSupported))
            {
                yield return FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.NoFCommunicationsSupport,
                    fCpu,
                    communication.CommunicationName);
            }
        }

        /// <summary>
        /// Wraps complianceFunc in a cache. The first call for a key computes and stores the
        /// answer, and later calls for an equal key return the stored value, false included. The
        /// dictionary's default key equality decides which keys are equal.
        /// </summary>
        private Func<T, bool> GetCompliantFunc<T>(
            Dictionary<T, bool> complianceMap,
            Func<T, bool> complianceFunc)
        {
            return t =>
            {
                if (!complianceMap.TryGetValue(t, out bool compliance))
                {
                    compliance = complianceFunc(t);
                    complianceMap[t] = compliance;
                }

                return compliance;
            };
        }
    }
}
