using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// Dlc class for Converters targeting ET200EcoPN conversions
    /// </summary>
    [DLC]
    internal class ET200EcoPNConverter : IConverter
    {
        /// <summary>
        /// Workingcontext of Dlc
        /// </summary>
        private Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

        #region IConverter Members

        /// <summary>
        /// performs the actual conversion
        /// </summary>
        /// <param name="objectToConvert">Object to convert.</param>
        /// <param name="info">the ConvertInfo container.</param>
        /// <param name="support">the ConverterSupport.</param>
        /// <param name="context">The context of the converter manager.</param>
        /// <returns>False, if an error occured during conversion.</returns>
        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // Only the "UpdateOrderNumber" converter does work here; every other name reports
            // success.
            if (context.ConverterName == "UpdateOrderNumber")
            {
                return UpdateOrderNumber(objectToConvert);
            }

            return true;
        }

        /// <summary>
        /// Updates the order number
        /// </summary>
        /// <param name="objectToConvert">Object to convert.</param>
        /// <returns>bool</returns>
        private bool UpdateOrderNumber(ICoreObject objectToConvert)
        {
            // A null object is the only input that fails before the topology is inspected.
            if (objectToConvert == null)
                return false;

            ICoreObject parentobject = objectToConvert.GetParent();
            if (parentobject != null)
            {
                // Only the first node of the parent's topology is inspected.
                var topology = parentobject.LoadHwcnBasicsFacadeDlc().LinkNavigator.GetObjects(parentobject, "LinkNavigator", "GetNodesExt");
                if (topology != null && topology.Count > 0)
                {
                    INodeData nodeData = topology[0].TryGetAttributeSet(typeof(INodeData)) as INodeData;
                    // The order number is restored only when that node is a bus node; other node
                    // types return true untouched.
                    if (nodeData.NodeType.Equals(NodeType.Bus))
                    {
                        IEnumerable<ITypeAttributeInfo> typeAttributes = CoreAttributeAccess.GetTypeAttributes(objectToConvert);
                        // The accessor starts as AttributeSetUnknown, so when no non-empty
                        // type-level OrderNumber exists, the method returns false below.
                        CoreAttributeAccess.AccessCode accessor = CoreAttributeAccess.AccessCode.AttributeSetUnknown;
                        foreach (ITypeAttributeInfo attibuteInfo in typeAttributes)
                        {
                            // The type-level OrderNumber value is copied onto the instance as an
                            // IDeviceItemData attribute; the loop stops at the first non-empty
                            // value.
                            if (attibuteInfo.Name.Equals("OrderNumber"))
                            {
                                string orderNumber = attibuteInfo.Value.ToString();
                                if (!string.IsNullOrEmpty(orderNumber))
                                {
                                    accessor = CoreAttributeAccess.SetAttribute(objectToConvert, "OrderNumber", typeof(IDeviceItemData).FullName, orderNumber);
                                    break;
                                }
                            }
                        }
                        // Any result other than None, including a failed set, reports failure to
                        // the converter manager.
                        if (accessor != Basics.Basics.CoreAttributeAccess.AccessCode.None)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            return true;
        }
        #endregion


        #region IDlc Members

        /// <summary>
        /// Stores the working context.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public PreDetachResults CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        /// <summary>
        /// returns class name
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// returns null.
        /// </summary>
        /// <param name="workingContext">the requested working context</param>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// The working context.
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        #endregion                          
    }
}
