/*
 * Holds the structure items that make up one server method and decides whether its arguments can
 * be exported. AddMethodVariable fills four slots (Pre, Post, input and output parameter), each
 * only once. The definition counts as valid when both Pre and Post are set, and that answer is
 * cached on first read. GetMethodInput and GetMethodOutput return a parameter only when the
 * definition is valid and every nested child is accessible and of a supported type. Each
 * unsupported child is reported through the feedback service under a tree of message cells built
 * once per instance, and a warning flips the ExportedWithWarning flag in the command arguments.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    public class UAMethodData : IUAMethodSetData, IUAMethodGetData
    {
        // Output variables from the PLC
        private IStructureItem m_Pre = null;
        private IStructureItem m_Post = null;

        // Input variables into the PLC
        private IStructureItem m_InParameter = null;
        private IStructureItem m_OutParameter = null;

        // OPCUAMEthods can be unfinished and invalid => have to properly import them anyway and return an error id at runtime.
        private bool? m_IsMethodDefinitionValid = null;
        /// <summary>
        /// Loaded on the first logged warning and reused for every later one.
        /// </summary>
        private IFeedbackService m_FeedbackService;

        /// <summary>
        /// Taken from the first Get call whose field is still null, and only written to when a
        /// warning is logged.
        /// </summary>
        private NameObjectCollection m_CommandArgs;
        /// <summary>
        /// These cells are created at most once per instance and passed as parents to later Log
        /// calls, so all warnings for this method share one device, export and method node.
        /// </summary>
        private IMessageCell m_RootDeviceCell;
        private IMessageCell m_RootStandardExportCell;
        private IMessageCell m_RootOPCUAMethodCell;
        private IMessageCell m_RootInputArgumentsCell;
        private IMessageCell m_RootOutputArgumentsCell;
        private const string serviceID = "AcfOpcUaFeedback";
        private const string feedbackServiceID = "Siemens.Automation.CommonServices.FeedbackService";
        private const string exportedWithWarningKey = "ExportedWithWarning";
        private const string invalidDeviceID = "CC_OPC_UA_EXPORT_MESSAGES_DEVICE_ROOT";
        private const string standardExportID = "CC_OPC_UA_EXPORT_MESSAGES_STANDARDEXPORT_ROOT";
        private const string uaMethodID = "CC_OPC_UA_EXPORT_MESSAGES_UAMETHOD_ROOT";
        private const string inputArgumentRootID = "CC_OPC_UA_EXPORT_MESSAGES_INPUTARGS_ROOT";
        private const string outputArgumentRootID = "CC_OPC_UA_EXPORT_MESSAGES_OUTPUTARGS_ROOT";
        private const string unsupportedDatatypeIDInput = "CC_OPC_UA_EXPORT_MESSAGES_WARNING_METHOD_INPUT_ARGUMENT_UNSUPPORTED_TYPE";
        private const string unsupportedDatatypeIDOutput = "CC_OPC_UA_EXPORT_MESSAGES_WARNING_METHOD_OUTPUT_ARGUMENT_UNSUPPORTED_TYPE";

        #region Interface
        /// <summary>
        /// Method is considered valid only when Pre and Post are not null
        /// </summary>
        bool IUAMethodGetData.IsMethodDefinitionValid
        {
            get
            {
                // Computed once, so a Pre or Post added after the first read does not change the
                // answer.
                if (!m_IsMethodDefinitionValid.HasValue)
                {
                    m_IsMethodDefinitionValid = m_Pre != null && m_Post != null;
                }
                return m_IsMethodDefinitionValid.Value;
            }
        }

        string IUAMethodGetData.BlockName
        {
            get
            {
                if (!((IUAMethodGetData)this).IsMethodDefinitionValid)
                {
                    return null;
                }

                // The name is derived from the type of the block that contains the Pre variable.
                return OpcUaStructureItemExtension.GetDataTypeNameForStructureType(m_Pre.Parent);
            }
        }

        bool IUAMethodSetData.AddMethodVariable(IStructureItem serverMethodVariable, ServerMethodVariableType serverMethodVariableType)
        {
            if (serverMethodVariable == null)
            {
                return false;
            }

            // The first item of each kind wins. A second Pre, a null item or an unmatched kind
            // returns false and is not stored.
            if (serverMethodVariableType == ServerMethodVariableType.Pre && m_Pre == null)
            {
                m_Pre = serverMethodVariable;
                return true;
            }

            if (serverMethodVariableType == ServerMethodVariableType.Post && m_Post == null)
            {
                m_Post = serverMethodVariable;
                return true;
            }

            if (serverMethodVariableType == ServerMethodVariableType.InParameter && m_InParameter == null)
            {
                m_InParameter = serverMethodVariable;
                return true;
            }

            if (serverMethodVariableType == ServerMethodVariableType.OutParameter && m_OutParameter == null)
            {
                m_OutParameter = serverMethodVariable;
                return true;
            }

            return false;
        }

        IStructureItem IUAMethodGetData.GetMethodInput(NameObjectCollection commandArgs)
        {
            if (m_CommandArgs == null)
            {
                m_CommandArgs = commandArgs;
            }

            // Short-circuit order means IsCompletelyValid, which logs warnings, runs only when the
            // parameter exists and the definition is valid.
            if (m_InParameter == null
                || !((IUAMethodGetData)this).IsMethodDefinitionValid
                || !IsCompletelyValid(m_InParameter, true))
            {
                return null;
            }
            return m_InParameter;
        }

        IStructureItem IUAMethodGetData.GetMethodOutput(NameObjectCollection commandArgs)
        {
            if (m_CommandArgs == null)
            {
                m_CommandArgs = commandArgs;
            }
            // Same rules as the input side, but warnings are filed under the output-arguments
            // cell.
            if (m_OutParameter == null
                || !((IUAMethodGetData)this).IsMethodDefinitionValid
                || !IsCompletelyValid(m_OutParameter, false))
            {
                return null;
            }
            return m_OutParameter;
        }
        #endregion

        private bool IsCompletelyValid(IStructureItem variable, bool isInput)
        {
            // When an inaccessible child exists, the result is false without any datatype check or
            // warning.
            if (variable.HasOnlyAccessibleChildren() == false)
            {
                return false;
            }

            var hasOnlyChildrenWithValidDatatype = HasOnlyChildrenWithValidDatatype(variable, isInput);

            return hasOnlyChildrenWithValidDatatype;
        }

        /// <summary>
        /// Every child at every depth is visited, including children of unsupported ones, so all
        /// unsupported items are logged rather than only the first. An item with no children is
        /// valid.
        /// </summary>
        private bool HasOnlyChildrenWithValidDatatype(IStructureItem serverMethodVariable, bool isInput)
        {
            var valid = true;

            foreach (var child in serverMethodVariable.Children)
            {
                var isSupportedDatatype = IsSupportedDatatypeForArgumentChildren(child.DataType); 
                if (!isSupportedDatatype)
                {
                    LogInvalidArgument(child, isInput);
                    valid = false;
                }

                var childrenValid = HasOnlyChildrenWithValidDatatype(child, isInput);
                if (childrenValid == false)
                {
                    valid = false;
                }
            }
            return valid;
        }

        private bool IsSupportedDatatypeForArgumentChildren(IDataType dataType)
        {
            var dataTypeName = dataType.CtsDataType.RealName();
            // If we have an elementary datatype then we check if said datatype is to be supported
            if (dataType.IsElementary)
            {
                // An elementary type passes when its upper-cased name appears among the values of
                // ValidDatatypes; for example "Int" is looked up as "INT".
                if (DataTypesForServerMethodArgument.ValidDatatypes.ContainsValue(dataTypeName.ToUpperInvariant()))
                {
                    return true;
                }
            }
            else
            {
                // This covers UserDataType (structs)
                // Technically arrays are not UDT's, we need to support arrays for the input structure
                if (dataType.IsArray)
                {
                    // Arrays are accepted whatever their element type; their children are still
                    // checked by the recursion in HasOnlyChildrenWithValidDatatype.
                    return true;
                }
                else
                {
                    // Only these structured kinds pass; any other non-elementary, non-array type
                    // is reported as unsupported.
                    if (dataTypeName == "Struct" || dataTypeName == "Block_UDT" || dataTypeName.IsBlockSDT())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Local helper function
        /// Uses Feedback Service
        /// </summary>
        /// <param name="invalidItem"></param>
        /// <param name="isInput"></param>
        /// AcfOpcUaFeedback service id
        /// CC_OPC_UA_EXPORT_MESSAGES_DEVICE_ROOT device root id
        ///     CC_OPC_UA_EXPORT_MESSAGES_STANDARDEXPORT_ROOT export root id
        ///         CC_OPC_UA_EXPORT_MESSAGES_UAMETHOD_ROOT uamethod root id
        ///             CC_OPC_UA_EXPORT_MESSAGES_INPUTARGS_ROOT input arguments root id
        ///             CC_OPC_UA_EXPORT_MESSAGES_OUTPUTARGS_ROOT output arguments root id
        ///                 CC_OPC_UA_EXPORT_MESSAGES_WARNING_METHOD_INPUT_ARGUMENT_UNSUPPORTED_TYPE warning method input argument unsupported type
        ///                 CC_OPC_UA_EXPORT_MESSAGES_WARNING_METHOD_OUTPUT_ARGUMENT_UNSUPPORTED_TYPE warning method output argument unsupported type
        private void LogInvalidArgument(IStructureItem invalidItem, bool isInput)
        {
            // The feedback service comes from the invalid item's root core object. If it cannot be
            // loaded, the method returns without logging and without touching ExportedWithWarning.
            var coreObjectPLC = invalidItem?.Root?.GetService<ICoreObject>();
            if (m_FeedbackService == null)
            {
                m_FeedbackService = coreObjectPLC?.GetWorkingContext()?.DlcManager?.Load(feedbackServiceID) as IFeedbackService;
                if (m_FeedbackService == null)
                {
                    return;
                }
            }

            // The device name comes from the core object's target, and the method name from the
            // core object itself.
            string deviceName = coreObjectPLC?.GetTarget()?.GetName();
            string methodName = coreObjectPLC?.GetName();
            string invalidItemName = invalidItem?.GetName();
            string invalidItemDatatype = invalidItem?.DataType?.CtsDataType?.Name;

            if (m_RootDeviceCell == null)
            {
                // The device cell has no parent, making it the top of the message tree.
                m_RootDeviceCell = m_FeedbackService?.DefaultContext.Log(serviceID, invalidDeviceID, DisplayStrategy.Export,
                    new MessageCellParameters((ILocationNavigator)null, new object[] { deviceName }));
            }

            if (m_RootStandardExportCell == null)
            {
                m_RootStandardExportCell = m_FeedbackService?.DefaultContext.Log(
                    serviceID, standardExportID, DisplayStrategy.Export, new MessageCellParameters((ILocationNavigator)null, null), null, m_RootDeviceCell);
            }

            if (m_RootOPCUAMethodCell == null)
            {
                m_RootOPCUAMethodCell = m_FeedbackService?.DefaultContext.Log(
                    serviceID, uaMethodID, DisplayStrategy.Export, new MessageCellParameters((ILocationNavigator)null, new object[] { methodName }), null, m_RootStandardExportCell);
            }

            // Input and output warnings go under separate argument cells, and each of those is
            // created only when its first warning arrives.
            if (isInput)
            {
                if (m_RootInputArgumentsCell == null)
                {
                    m_RootInputArgumentsCell = m_FeedbackService?.DefaultContext.Log(
                        serviceID, inputArgumentRootID, DisplayStrategy.Export, new MessageCellParameters((ILocationNavigator)null, null), null, m_RootOPCUAMethodCell);
                }

                m_FeedbackService?.DefaultContext.Log(
                    serviceID, unsupportedDatatypeIDInput, DisplayStrategy.Export, new MessageCellParameters((ILocationNavigator)null, new object[] { invalidItemName, invalidItemDatatype }), null, m_RootInputArgumentsCell);
            }
            else
            {
                if (m_RootOutputArgumentsCell == null)
                {
                    m_RootOutputArgumentsCell = m_FeedbackService?.DefaultContext.Log(
                        serviceID, outputArgumentRootID, DisplayStrategy.Export, new MessageCellParameters((ILocationNavigator)null, null), null, m_RootOPCUAMethodCell);
                }

                m_FeedbackService?.DefaultContext.Log(
                    serviceID, unsupportedDatatypeIDOutput, DisplayStrategy.Export, new MessageCellParameters((ILocationNavigator)null, new object[] { invalidItemName, invalidItemDatatype }), null, m_RootOutputArgumentsCell);
            }

            // The flag changes only when the key exists and currently holds false; a missing key
            // is not added.
            if (m_CommandArgs != null &&
                m_CommandArgs[exportedWithWarningKey] != null &&
                m_CommandArgs[exportedWithWarningKey].Equals(false))
            {
                m_CommandArgs[exportedWithWarningKey] = true;
            }
        }
    }
}
