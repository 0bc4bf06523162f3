/*
 * Supplies a block's compare result as a property value that can only be read. Each read loads the
 * compare manager by its service name from the working context's DLC manager and runs a fresh
 * comparison of the core object, so nothing is kept between reads. Both write paths throw
 * NotSupportedException, ReadOnly is always true and Enable is always true.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Read-only adapter for the compare result of a block (the IECPLCompareResult property the folder compare
    /// results ask for): the block compare manager compares the block with its counterpart on each read.
    /// </summary>
    internal sealed class PropertyAdapterIECPLCompareResult : PropertyAdapterCommonBase, IPropertyAdapterExtend
    {
        private readonly ICoreObject m_CoreObject;
        private string m_AccessPrefix;

        public PropertyAdapterIECPLCompareResult(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public object PropertyValue
        {
            get
            {
                // The cast assumes the loaded DLC implements IIECPLCompareManager; the lookup and
                // the comparison are repeated on every get, so each read costs a full compare.
                var compareManager = (IIECPLCompareManager)m_CoreObject.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.BlockCompare.IECPLCompareManager");
                return compareManager.Compare(m_CoreObject);
            }
            set { throw new NotSupportedException("The compare result of a block cannot be set."); }
        }

        public void SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException("The compare result of a block cannot be set.");
        }

        public string PropertyName => "IECPLCompareResult";

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => typeof(IIECPLCompareResult);

        public bool ReadOnly => true;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(typeof(IIECPLCompareResult));

        public object TypeEditor => null;

        public bool Browsable => true;

        public bool Enable => true;

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyAdapterExtend) ? this : null;
        }

        public MultiLanguageString Caption => new MultiLanguageString("");

        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Without explicit arguments, handlers receive
            // PropertyAdapterCommon.VisualizationChangedUpdateArgs in place of null, so they never
            // see null event data.
            PropertyChanged?.Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public bool IsAccessValid(string accessPrefix)
        {
            // Any access prefix is accepted, so the AccessPrefix kept here is never checked by
            // this adapter.
            return true;
        }

        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            // Compilation validation always passes and reports no message cell.
            return true;
        }
    }
}
