/*
 * Builds the feedback entries for safety checks and compiles as a tree in which each entry points
 * to its parent. Section chains start at a CPU section, with runtime group, block and network
 * sections below it and plain message entries below any section. The public section builders
 * create the whole ancestor chain again on every call, so two calls yield distinct objects that
 * FeedbackEntry compares by walking their parent chains. Every entry is built by the FeedbackEntry
 * constructor, and sections always get message class MSG95.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    internal static class FeedbackEntryFactory
    {
        /// <summary>
        /// Builds three new entries and returns the last: the CPU section for the type, a runtime
        /// group section under it, and the block section with an empty hint, which uses the runtime
        /// group's F-CPU rather than the block's own CPU.
        /// </summary>
        internal static IFeedbackEntry CreateBlockSection(FeedbackType type,
            IOfflineBlockBase block, IFRuntimegroup runtimegroup)
        {
            return CreateBlockSection(block, runtimegroup,
                CreateRuntimegroupSection(type, runtimegroup));
        }

        private static IFeedbackEntry CreateBlockSection(IOfflineBlockBase block,
            IFRuntimegroup runtimegroup, IFeedbackEntry runtimeGroupSection)
        {
            return CreateFeedbackEntryForSectionInternal(
                runtimeGroupSection,
                true,
                runtimegroup.FCpu,
                FeedbackMessage.HintEmptyMessage,
                PathObject.CreatePathObjectForSection(block),
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(block));
        }

        /// <summary>
        /// Same block section, but parented directly on a new CPU section for block.Cpu, so the
        /// chain has no runtime group level.
        /// </summary>
        internal static IFeedbackEntry CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType type,
            IOfflineBlockBase block)
        {
            return CreateFeedbackEntryForSectionInternal(
                CreateCpuSection(type, block.Cpu),
                true,
                block.Cpu,
                FeedbackMessage.HintEmptyMessage,
                PathObject.CreatePathObjectForSection(block),
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(block));
        }

        /// <summary>
        /// Puts the runtime group section on top of a new CPU section for its F-CPU, and passes the
        /// runtime group name as the only parameter of the consistency-check hint.
        /// </summary>
        internal static IFeedbackEntry CreateRuntimegroupSection(FeedbackType type,
            IFRuntimegroup runtimegroup)
        {
            return CreateRuntimegroupSection(runtimegroup,
                CreateCpuSection(type, runtimegroup.FCpu));
        }

        private static IFeedbackEntry CreateRuntimegroupSection(
            IFRuntimegroup runtimegroup, IFeedbackEntry cpuSection)
        {
            return CreateFeedbackEntryForSectionInternal(
                cpuSection,
                true,
                runtimegroup.FCpu,
                FeedbackMessage.HintConsistencyCheckAlg,
                PathObject.CreatePathObjectForSection(runtimegroup),
                FeedbackEditorDefinitionFactory.CreateSAEDefinition(runtimegroup),
                runtimegroup.RuntimegroupName);
        }

        internal static IFeedbackEntry CreateNetworkSection(IFNet fNet, IFBlock fBlock,
            IFeedbackEntry blockSection)
        {
            return CreateNetworkSection(fNet.NetworkDisplayNumber, fBlock, blockSection);
        }

        /// <summary>
        /// The network display number is part of the path, so sections for different networks of
        /// one block differ in location. The CPU comes from blockSection, and fBlock must also
        /// implement IOfflineBlockBase, or the cast throws InvalidCastException.
        /// </summary>
        internal static IFeedbackEntry CreateNetworkSection(int fNetDisplayNumber, IFBlock fBlock,
            IFeedbackEntry blockSection)
        {
            return CreateFeedbackEntryForSectionInternal(
                blockSection,
                true,
                blockSection.Cpu,
                FeedbackMessage.HintEmptyMessage,
                PathObject.CreatePathObjectForSection(fBlock, FeedbackMessage.InfoNetworkLocation, fNetDisplayNumber),
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition((IOfflineBlockBase)fBlock, fNetDisplayNumber));
        }

        /// <summary>
        /// Root section with no parent. ChangeList selects the consistency-check hint and the
        /// semantic-check path text, and every other type gets the compile hint and the safety path
        /// text. Both variants open the general leaf of the safety administration editor.
        /// </summary>
        internal static IFeedbackEntry CreateCpuSection(FeedbackType type, IUnspecificCpu cpu)
        {
            if (type == FeedbackType.ChangeList)
            {
                return CreateFeedbackEntryForSectionInternal(
                null,
                true,
                cpu,
                FeedbackMessage.HintConsistencyCheck,
                PathObject.CreatePathObjectForSection(cpu, PlusCompileResources.SemanticCheck),
                FeedbackEditorDefinitionFactory.CreateSAEDefinition(cpu, FailsafeLeaf.General),
                PlusCompileResources.SafetyAdministration);
            }
            else
            {
                return CreateFeedbackEntryForSectionInternal(
                null,
                true,
                cpu,
                FeedbackMessage.HintCompile,
                PathObject.CreatePathObjectForSection(cpu, PlusCompileResources.Safety),
                FeedbackEditorDefinitionFactory.CreateSAEDefinition(cpu, FailsafeLeaf.General),
                PlusCompileResources.SafetyAdministration);
            }
        }

        internal static IFeedbackEntry CreateFeedbackEntry(IFeedbackEntry parent,
            MessageClass messageClass, FeedbackMessage messageId,
            IFObject pathObject, params object[] messageParameters)
        {
            return CreateFeedbackEntry(parent, messageClass, messageId,
                    pathObject,
                    FeedbackEditorDefinitionFactory.CreateEmtpyDefinition(),
                    messageParameters);
        }

        /// <summary>
        /// The only builder that sets no parent, so the CPU has to be passed in; the message class
        /// is fixed to MSG95.
        /// </summary>
        internal static IFeedbackEntry CreateFeedbackEntryWithoutSection(IUnspecificCpu unspecificCpu, FeedbackMessage messageId,
            IFObject pathObject, IFeedbackEditorDefinition feedbackEditorDefinition, params object[] messageParameters)
        {
            return new FeedbackEntry(null, false, unspecificCpu,
                    MessageClass.MSG95,
                    messageId,
                    PathObject.CreatePathObjectForEntry(pathObject),
                    feedbackEditorDefinition,
                    messageParameters);
        }

        /// <summary>
        /// showExtendedCompileOutput decides two things: whether the entry counts as a section and
        /// whether the exception type name is added to the path text. The exception message is the
        /// single message parameter, so exception must not be null.
        /// </summary>
        internal static IFeedbackEntry CreateCompileErrorFeedbackSection(IFeedbackEntry parent, IFCpu fCpu,
            Exception exception, bool showExtendedCompileOutput)
        {
            return CreateFeedbackEntryForSectionInternal(
                    parent,
                    showExtendedCompileOutput,
                    fCpu,
                    FeedbackMessage.ErrInternalFcompiler,
                    showExtendedCompileOutput
                        ? PathObject.CreatePathObjectForSection(fCpu, exception.GetType().Name)
                        : PathObject.CreatePathObjectForSection(fCpu),
                    FeedbackEditorDefinitionFactory.CreateEmtpyDefinition(),
                    exception.Message);
        }

        /// <summary>
        /// Takes the CPU from parent, so parent must not be null here, and the entry is never a
        /// section.
        /// </summary>
        internal static IFeedbackEntry CreateFeedbackEntry(
            IFeedbackEntry parent, MessageClass messageClass, FeedbackMessage messageId,
            IFObject pathObject, IFeedbackEditorDefinition feedbackEditorDefinition,
            params object[] messageParameters)
        {
            return new FeedbackEntry(parent, false,
                parent.Cpu, messageClass, messageId,
                PathObject.CreatePathObjectForEntry(pathObject),
                feedbackEditorDefinition,
                messageParameters);
        }

        /// <summary>
        /// All sections pass through here and get their path object as built, whereas plain entries
        /// wrap an IFObject through CreatePathObjectForEntry.
        /// </summary>
        private static IFeedbackEntry CreateFeedbackEntryForSectionInternal(
            IFeedbackEntry parent, bool isSection, IUnspecificCpu cpu,
            FeedbackMessage messageId,
            IPathObject pathObject,
            IFeedbackEditorDefinition feedbackEditorDefinition, params object[] messageParameters)
        {
            return new FeedbackEntry(parent, isSection, cpu,
                MessageClass.MSG95, messageId,
                pathObject, feedbackEditorDefinition,
                messageParameters);
        }

        [DebuggerDisplay("IsSection:{IsSection} Path:{PathObject.LocationText} MessageId:{MessageId.ToString()}")]
        private class FeedbackEntry : IFeedbackEntry, IFeedbackDescription, IEquatable<IFeedbackEntry>
        {
            internal FeedbackEntry(IFeedbackEntry parent, bool isSection,
                IUnspecificCpu cpu, MessageClass messageClass,
                FeedbackMessage messageId,
                IPathObject pathObject,
                IFeedbackEditorDefinition feedbackEditorDefinition,
                params object[] messageParameters)
            {
                Parent = parent;
                IsSection = isSection;
                Cpu = cpu;
                ErrorType = messageClass;
                MessageId = messageId;
                PathObject = pathObject;
                EditorDefinition = feedbackEditorDefinition;
                MessageParameters = messageParameters;
            }

            public IFeedbackEntry Parent { get; private set; }
            public MessageClass ErrorType { get; private set; }
            /// <summary>
            /// Not stored: it is looked up from MessageId in the default message map on each read.
            /// </summary>
            public string ServiceId { get { return FeedbackMessageMap.Default.GetFeedbackServiceId(MessageId); } }
            public FeedbackMessage MessageId { get; private set; }
            public object[] MessageParameters { get; private set; }
            public IUnspecificCpu Cpu { get; private set; }
            public IFeedbackEditorDefinition EditorDefinition { get; private set; }
            public IPathObject PathObject { get; private set; }
            /// <summary>
            /// Private, so only Equals(object) and the debugger display use it; the IFeedbackEntry
            /// comparison ignores it.
            /// </summary>
            private bool IsSection { get; set; }

            /// <summary>
            /// Compares both chains level by level up to their roots, and message id, service id,
            /// parameter sequence and location must match at every level. A block section A under
            /// runtime group R under CPU C equals a separately built A' only if R' and C' also
            /// match R and C. SequenceEqual throws if either parameter array is null.
            /// </summary>
            public bool Equals(IFeedbackEntry other)
            {
                IFeedbackEntry current = other;
                IFeedbackEntry parent = this;
                for(; current != null && parent != null; current = current.Parent, parent = parent.Parent)
                {
                    if(current.MessageId != parent.MessageId ||
                        current.ServiceId != parent.ServiceId ||
                        !current.MessageParameters.SequenceEqual(parent.MessageParameters) ||
                        !(AreEqualLocations(current.PathObject, parent.PathObject)))
                    {
                        return false;
                    }
                }
                // The loop stops as soon as one chain ends. If the other chain still has ancestors
                // the depths differ, and only both being null counts as equal.
                if (current != parent)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Adds each level's message id hash and 1121 times its service id hash down the parent
            /// chain, with 0 past the root. Equals(IFeedbackEntry) compares both of these fields,
            /// so chains equal by that method get equal hashes. ServiceId must be non-null at every
            /// level.
            /// </summary>
            private int GetHashCode(IFeedbackEntry feedbackEntry)
            {
                if (feedbackEntry == null) return 0;
                return feedbackEntry.MessageId.GetHashCode() + feedbackEntry.ServiceId.GetHashCode()*1121 + GetHashCode(feedbackEntry.Parent);
            }

            public override int GetHashCode()
            {
                return GetHashCode(this);
            }

            /// <summary>
            /// Unlike Equals(IFeedbackEntry), this looks only at the entry's own fields, compares
            /// CPU and editor definition by reference, and ignores parents, parameters and
            /// location.
            /// </summary>
            public override bool Equals(object obj)
            {
                var entry = obj as FeedbackEntry;
                return entry != null
                   && entry.MessageId == MessageId
                   && entry.IsSection == IsSection
                   && entry.Cpu == Cpu
                   && entry.EditorDefinition == EditorDefinition
                   && entry.ErrorType == ErrorType;
            }

            /// <summary>
            /// The same reference, including both null, counts as equal; otherwise both must be
            /// present and equal by the path object's Equals.
            /// </summary>
            private bool AreEqualLocations(IPathObject pathObject1, IPathObject pathObject2)
            {
                return pathObject1 == pathObject2 || (pathObject1 != null && pathObject2 != null && pathObject1.Equals(pathObject2));
            }
        }
    }
}
