using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    /// <summary>
    /// Creates the editor definitions of feedback entries: the common editor of an object (its block editor at a
    /// network, the module's place in the hardware configuration), the safety administration editor (SAE) of a CPU
    /// at one of its leaves, or none.
    /// </summary>
    public static class FeedbackEditorDefinitionFactory
    {
        /// <summary>
        /// The argument of the edit command that names the network to show (as the semantic analyzer names it).
        /// </summary>
        public const string NetworkArgument = "NetId";

        /// <summary>
        /// The argument of the edit command that names the runtime group to show in the SAE.
        /// </summary>
        public const string RuntimegroupInfoObjectArgument = "RuntimegroupInfoObject";

        /// <summary>
        /// A definition that navigates nowhere.
        /// </summary>
        public static FeedbackEditorDefinition CreateEmtpyDefinition()
        {
            return new FeedbackEditorDefinition(null, null);
        }

        /// <summary>
        /// Opens the object in its own editor.
        /// </summary>
        public static FeedbackEditorDefinition CreateCommonEditorDefinition(IFObject fObject)
        {
            return new FeedbackEditorDefinition(() => fObject?.ExtractEncapsulatedCoreObject(), null);
        }

        /// <summary>
        /// Opens the block in its editor at the given network.
        /// </summary>
        public static FeedbackEditorDefinition CreateCommonEditorDefinition(IFObject block, int network)
        {
            return new FeedbackEditorDefinition(() => block?.ExtractEncapsulatedCoreObject(),
                new Dictionary<string, object> { { NetworkArgument, network } });
        }

        /// <summary>
        /// Opens the object in its own editor with the given arguments of the edit command.
        /// </summary>
        public static FeedbackEditorDefinition CreateCommonEditorDefinition(IFObject fObject, NameObjectCollection arguments)
        {
            var commandArguments = new Dictionary<string, object>();
            if (arguments != null)
            {
                for (int i = 0; i < arguments.Count; i++)
                {
                    string key = arguments.AllKeys[i];
                    commandArguments[key] = arguments[key];
                }
            }
            return new FeedbackEditorDefinition(() => fObject?.ExtractEncapsulatedCoreObject(), commandArguments);
        }

        /// <summary>
        /// Opens the block of the node in its editor at the node's network.
        /// </summary>
        internal static FeedbackEditorDefinition CreateCommonEditorDefinition(IFNode node)
        {
            if (node == null || node.ParentBlock == null)
            {
                return CreateEmtpyDefinition();
            }

            IFObject block = node.ParentBlock.Block;
            return node.FNet == null
                ? CreateCommonEditorDefinition(block)
                : CreateCommonEditorDefinition(block, node.FNet.NetworkDisplayNumber);
        }

        /// <summary>
        /// Navigates to the module as its safety client does for the given message.
        /// </summary>
        public static FeedbackEditorDefinition CreateCommonEditorDefinition(IFModule fModule, ISafetyClientService safetyClientService, FeedbackMessage message)
        {
            return new FeedbackEditorDefinition(() => safetyClientService?.GetLocationNavigatorForModule(
                fModule.FCpu.ExtractEncapsulatedCoreObject(), fModule.ExtractEncapsulatedCoreObject(),
                FeedbackMessageMap.Default.GetFeedbackMessageId(message)));
        }

        /// <summary>
        /// Opens the SAE of the CPU at the given leaf.
        /// </summary>
        public static FeedbackEditorDefinition CreateSAEDefinition(IUnspecificCpu cpu, FailsafeLeaf leaf)
        {
            return new FeedbackEditorDefinition(() => GetFailsafeInfoObject(cpu),
                new Dictionary<string, object> { { typeof(FailsafeLeaf).Name, leaf } });
        }

        /// <summary>
        /// Opens the SAE of the CPU at its general leaf.
        /// </summary>
        public static FeedbackEditorDefinition CreateSAEDefinition(IUnspecificCpu cpu)
        {
            return CreateSAEDefinition(cpu, FailsafeLeaf.General);
        }

        /// <summary>
        /// Opens the SAE of the runtime group's CPU at the runtime group.
        /// </summary>
        public static FeedbackEditorDefinition CreateSAEDefinition(IFRuntimegroup runtimegroup)
        {
            return new FeedbackEditorDefinition(() => GetFailsafeInfoObject(runtimegroup?.FCpu),
                new Dictionary<string, object>
                {
                    { typeof(FailsafeLeaf).Name, FailsafeLeaf.RuntimeGroup },
                    { RuntimegroupInfoObjectArgument, runtimegroup?.ExtractEncapsulatedCoreObject() }
                });
        }

        /// <summary>
        /// The object the SAE edits: the CPU's failsafe info, if it has one.
        /// </summary>
        private static ICoreObject GetFailsafeInfoObject(IUnspecificCpu cpu)
        {
            return cpu != null && cpu.CpuModel != null && cpu.CpuModel.HasFailsafeInfoCore ? cpu.CpuModel.FailsafeInfoCore : null;
        }
    }
}
