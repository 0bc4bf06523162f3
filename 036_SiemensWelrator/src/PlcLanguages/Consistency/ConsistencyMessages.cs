/*
 * Provides consistency message templates grouped by product id and component id, and formats log
 * descriptions of project objects. On the first GetProvider call, every message from
 * ConsistencyMessageReader is grouped into one ConsistencyMessageProvider per ProviderId. The
 * result is cached in a static dictionary and reused afterwards, and a pair with no messages gets
 * a shared empty provider. Each provider indexes its messages by local id and by component scope,
 * separately for the check and the repair context. GetLogStringForSplObject combines an object's
 * name, block address and id with a path built by walking its parent chain.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.CommonServices.Library.Model;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Libraries;
    using Siemens.Welrator.Lang.Model.ProgUnit;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

    /// <summary>
    /// Gives access to the consistency messages. Is initialized from meta directory MD/Components/Messages.
    /// </summary>
    public class ConsistencyMessages
    {
        /// <summary>
        /// Dictionary key pairing a product id with a component id. Two keys are equal when the
        /// product ids match and the component ids are equal by ordinal comparison. The debugger
        /// shows the product id as four hex digits.
        /// </summary>
        [DebuggerDisplay("{DebuggerDisplay,nq}")]
        private sealed class ProviderId
        {
            readonly int m_ProductId;
            readonly string m_ComponentId;

            internal ProviderId(int productId, string componentId)
            {
                if (componentId == null)
                    throw new ArgumentNullException("componentId");
                m_ProductId = productId;
                m_ComponentId = componentId;
            }

            private string DebuggerDisplay { get { return string.Format("0x{0:X4}:{1}", m_ProductId, m_ComponentId); } }

            public override int GetHashCode()
            {
                // Equal keys give equal hashes, since both parts come from the values that Equals
                // compares.
                return m_ProductId | m_ComponentId.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var providerId = obj as ProviderId;
                return Equals(providerId);
            }

            private bool Equals(ProviderId otherProviderId)
            {
                if (otherProviderId == null)
                    return false;
                return m_ProductId == otherProviderId.m_ProductId && m_ComponentId.Equals(otherProviderId.m_ComponentId, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Value interface that gives access to consistency messages.
        /// </summary>
        private sealed class ConsistencyMessageProvider : IConsistencyMessageProvider
        {
            /// <summary>
            /// Shared instance returned for unknown product and component pairs; all of its indexes
            /// are empty.
            /// </summary>
            internal static readonly ConsistencyMessageProvider EmptyProvider = new ConsistencyMessageProvider(Enumerable.Empty<IConsistencyMessage>());

            /// <summary>
            /// Check and repair templates are kept apart, each keyed by local id, so a check
            /// message and a repair message may share a local id.
            /// </summary>
            readonly PEDictionary<int, IConsistencyMessage> m_CheckMessages = new PEDictionary<int, IConsistencyMessage>();
            readonly PEDictionary<int, IConsistencyMessage> m_RepairMessages = new PEDictionary<int, IConsistencyMessage>();
            /// <summary>
            /// Per-context lists keyed by component scope, in the order the messages were read.
            /// </summary>
            readonly PEDictionary<String, List<IConsistencyMessage>> m_CheckMessagesByComponentScope = new PEDictionary<String, List<IConsistencyMessage>>();
            readonly PEDictionary<String, List<IConsistencyMessage>> m_RepairMessagesByComponentScope = new PEDictionary<String, List<IConsistencyMessage>>();

            internal ConsistencyMessageProvider(IEnumerable<IConsistencyMessage> messages)
            {
                if (messages == null)
                    throw new ArgumentNullException("messages");

                foreach (var message in messages)
                {
                    PEDictionary<String, List<IConsistencyMessage>> messagesDictionary;
                    ICheckConsistencyMessageCode code = message.Code;
                    List<IConsistencyMessage> messageList;

                    // A context other than Check or Repair throws NotSupportedException, which
                    // stops building the whole provider set.
                    switch (code.Context)
                    {
                        case MessageContext.Check:
                            m_CheckMessages.Add(code.LocalId, message);
                            messagesDictionary = m_CheckMessagesByComponentScope;
                            break;
                        case MessageContext.Repair:
                            m_RepairMessages.Add(code.LocalId, message);
                            messagesDictionary = m_RepairMessagesByComponentScope;
                            break;
                        default:
                            throw new NotSupportedException("Don't know how to handle consistency message context " + code.Context.ToString());
                    }

                    // A scope's list is created with its first message, and later messages of that
                    // scope are appended to it.
                    if (messagesDictionary.ContainsKey(code.ComponentScope))
                    {
                        messageList = messagesDictionary[code.ComponentScope];
                    }
                    else
                    {
                        messageList = new List<IConsistencyMessage>();
                        messagesDictionary.Add(code.ComponentScope, messageList);
                    }
                    messageList.Add(message);
                }
            }

            /// <summary>
            /// Picks the dictionary by context and looks the id up there; an undefined context
            /// throws ArgumentException.
            /// </summary>
            public IConsistencyMessage GetMessage(int messageId, MessageContext context)
            {
                switch (context)
                {
                    case MessageContext.Check:
                        return m_CheckMessages[messageId];
                    case MessageContext.Repair:
                        return m_RepairMessages[messageId];
                    default:
                        throw new ArgumentException("Don't know how to handle consistency message context " + context.ToString(), "context");
                }
            }

            /// <summary>
            /// This is an iterator, so the context check and its ArgumentException run only when
            /// enumeration starts, not at the call.
            /// </summary>
            public IEnumerable<IConsistencyMessage> GetMessages(MessageContext context)
            {
                PEDictionary<int, IConsistencyMessage> messages;

                switch (context)
                {
                    case MessageContext.Check:
                        messages = m_CheckMessages;
                        break;
                    case MessageContext.Repair:
                        messages = m_RepairMessages;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Don't know how to handle consistency message context {0}", context), "context");
                }

                foreach (IConsistencyMessage message in messages.Values)
                {
                    yield return message;

                }
            }

            public IEnumerable<IConsistencyMessage> GetMessages(String componentScope, MessageContext context)
            {
                PEDictionary<String, List<IConsistencyMessage>> messages;

                switch (context)
                {
                    case MessageContext.Check:
                        messages = m_CheckMessagesByComponentScope;
                        break;
                    case MessageContext.Repair:
                        messages = m_RepairMessagesByComponentScope;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Don't know how to handle consistency message context {0}", context), "context");
                }

                // An unknown scope throws instead of yielding nothing, and, like the context
                // check, only once enumeration begins.
                if (!messages.ContainsKey(componentScope))
                {
                    throw new ArgumentException(string.Format("There are no messages for the requested ComponentScope {0}", componentScope), "componentScope");
                }

                foreach (IConsistencyMessage message in messages[componentScope])
                {
                    yield return message;
                }
            }
        }

        /// <summary>
        /// Null until the first GetProvider call builds it from metadata; later calls reuse it
        /// without rereading.
        /// </summary>
        private static Dictionary<ProviderId, ConsistencyMessageProvider> s_MessageProviders;

        public const Int32 SplProductId = 0x0020;
        public const Int32 SplProductIdNewModel = 0x0022;

        public static IConsistencyMessageProvider GetProvider(Int32 productId, String componentId)
        {
            if (componentId == null)
                throw new System.ArgumentNullException("componentId");

            if (s_MessageProviders == null)
            {
                s_MessageProviders = CreateMessageProvidersFromMeta();
            }

            var providerId = new ProviderId(productId, componentId);
            ConsistencyMessageProvider provider;

            // A pair with no messages gets EmptyProvider, so this method does not return null.
            if (!s_MessageProviders.TryGetValue(providerId, out provider))
            {
                return ConsistencyMessageProvider.EmptyProvider;
            }
            return provider;
        }

        private static Dictionary<ProviderId, ConsistencyMessageProvider> CreateMessageProvidersFromMeta()
        {
            // GroupBy uses ProviderId's Equals and GetHashCode, so there is one provider per
            // product and component pair. Messages with different component scopes in that pair
            // share a provider and are split by scope inside it.
            return ConsistencyMessageReader.ReadMessages()
                .GroupBy(msg => new ProviderId(msg.Code.ProductId, msg.Code.ComponentId))
                .ToDictionary(provider => provider.Key, providerMessages => new ConsistencyMessageProvider(providerMessages));
        }

        /// <summary>
        /// Joins the name, the block address, the object id and, when the path is non-empty, the
        /// parent path after two spaces. For example, a block named Main with address [FB5] gives
        /// Main [FB5] &lt;id&gt;  &lt;path&gt;.
        /// </summary>
        public static string GetLogStringForSplObject(ICoreObject splObj)
        {
            string blockName = GetName(splObj);
            string blockAddress = GetAddress(splObj);
            string project = GetPathUpdateLibraryData(splObj, ref blockName, ref blockAddress);

            return project.IsEmpty()
                ? string.Format("{0} {1} {2}", blockName, blockAddress, splObj.Id)
                : string.Format("{0} {1} {2}  {3}", blockName, blockAddress, splObj.Id, project);
        }

        /// <summary>
        /// Walks up from splObj through GetParent, prepending one segment per ancestor. It stops
        /// once an ancestor whose object type name is ProjectData or LibraryData has been added, or
        /// when no parent remains. Device data ancestors add nothing, and library system folders
        /// appear as Master copies and Types. Versioned copies add their version, general block
        /// sources add their name and address, and unrecognized types add their id and type name.
        /// Example: a block in a folder named Blocks under a controller target PLC_1, with a device
        /// level above, yields .\PLC_1\Blocks with any higher ancestors prepended.
        /// </summary>
        private static string GetPathUpdateLibraryData(ICoreObject splObj, ref string blockName, ref string blockAddress)
        {
            string path = string.Empty;
            ICoreObject parent = splObj;

            while (parent != null && parent.GetObjectType().Name != "ProjectData" && parent.GetObjectType().Name != "LibraryData")
            {
                parent = parent.GetParent();
                if (parent != null)
                {
                    if (!parent.IsTypeOf(DeviceData.FullName))
                    {
                        // Project and library roots add their own name as the topmost segment.
                        if (parent.IsTypeOf(ProjectData.FullName) || parent.IsTypeOf(LibraryData.FullName))
                        {
                            path = string.Format("{0}\\{1}", parent.GetName(), path);
                        }
                        else if (parent.IsTypeOf(FolderData.FullName) || parent.IsTypeOf(UnitData.FullName))
                        {
                            // The two library system folders get display names; other folders and
                            // units show their own name.
                            String folderName = parent.GetName();
                            switch (folderName)
                            {
                                case "LibraryMasterCopySystemFolder":
                                    path = string.Format("Master copies\\{0}", path);
                                    break;
                                case "LibraryTypeSystemFolder":
                                    path = string.Format("Types\\{0}", path);
                                    break;
                                default:
                                    path = string.Format("{0}\\{1}", folderName, path);
                                    break;
                            }
                        }
                        else if (parent.IsTypeOf(S7ControllerTargetData.FullName) || parent.IsTypeOf(IECPLLibraryTypeData.FullName))
                        {
                            path = string.Format("{0}\\{1}", parent.GetName(), path);
                        }
                        else if (parent.IsTypeOf(UserTypeDataByCopyVersionObject.FullName) || parent.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName))
                        {
                            IVersionInfo versionInfo = parent.TryGetAttributeSet<IVersionInfo>();
                            if (versionInfo != null)
                            {
                                // Versions show major, minor and build, so 1.2.3 gives V 1.2.3.
                                // Without an IVersionInfo set, this level adds nothing.
                                path = string.Format("V {0}.{1}.{2}\\{3}", versionInfo.Version.Major, versionInfo.Version.Minor, versionInfo.Version.Build, path);
                            }

                        }
                        else if (parent.IsTypeOf(LibraryMasterCopyData.FullName) || parent.IsTypeOf(CodeBlockDataByCopyTypeObject.FullName) || parent.IsTypeOf(UserTypeDataByCopyTypeObject.FullName))
                        {
                            path = string.Format("{0}\\{1}", parent.GetName(), path);
                        }
                        else if (parent.IsTypeOf(GeneralBlockSourceData.FullName))
                        {
                            path = string.Format("{0}{1}\\{2}", parent.GetName(), GetAddress(parent), path);
                        }
                        else
                        {
                            path = string.Format("{0}[{1}]\\{2}", parent.Id, parent.GetObjectType().Name, path);
                        }
                    }
                }
            }

            // Segments are built with a trailing backslash, which is trimmed here before the .\
            // prefix is added. With no segments, the result is .\ alone.
            path = string.Format(@".\{0}", path.TrimEnd('\\'));
            return path;
        }

        /// <summary>
        /// Returns [ControllerTarget] for controller targets. For an object with an
        /// IGeneralBlockSourceData set whose class maps to something other than Unk, it returns the
        /// class and number in brackets, e.g. class FB with number 5 gives [FB5]. Otherwise it
        /// returns an empty string.
        /// </summary>
        private static string GetAddress(ICoreObject splObj)
        {
            string blockAddress = string.Empty;
            BlockClass blockType = BlockClass.Unk;
            int blockNumber = 0;
            IGeneralBlockSourceData block = splObj.TryGetAttributeSet<IGeneralBlockSourceData>();
            // The controller case leaves blockType at Unk, so the formatting below does not
            // overwrite this text.
            if (splObj.IsTypeOf(typeof(ControllerTargetData)))
            {
                blockAddress = "[ControllerTarget]";
            }
            else if (block != null)
            {
                blockType = block.BlockType.ToBlockClass();
                blockNumber = block.Number;
            }

            if (blockType != BlockClass.Unk)
            {
                blockAddress = string.Format("[{0}{1}]", blockType.ToString(), blockNumber);
            }
            return blockAddress;
        }

        /// <summary>
        /// Falls back to the object type name when the object has no name, so an unnamed object
        /// still gets a label in the log line.
        /// </summary>
        private static string GetName(ICoreObject splObj)
        {
            string splObjName = splObj.GetName();
            if (string.IsNullOrEmpty(splObjName))
            {
                splObjName = splObj.GetObjectType().Name;
            }
            return splObjName;
        }
    }
}
