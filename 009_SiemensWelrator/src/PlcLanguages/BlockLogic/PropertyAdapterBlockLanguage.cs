/*
 * Exposes a block's programming language to the property grid. Reads come straight from the
 * block's LanguageString. Writes go either through the working context's command processor (the
 * PropertyValue setter) or directly to the block's BlockLanguage attribute
 * (SetValueWithoutCommand). The block object is looked up again from the core object on every
 * access. The language read and the ReadOnly check both cast it to IBlockBase, so the core object
 * must resolve to a block.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Adapter for the programming language of a block as text (LanguageString). A new value goes to the block as its
    /// "BlockLanguage", which converts the block (and its compile units) to that language.
    /// </summary>
    internal sealed class PropertyAdapterBlockLanguage : PropertyAdapterCommonBase, IPropertyAdapterExtend
    {
        private readonly ICoreObject m_CoreObject;
        private readonly bool m_ReadOnly;
        private string m_AccessPrefix;

        public PropertyAdapterBlockLanguage(ICoreObject coreObject, bool readOnly)
        {
            m_CoreObject = coreObject;
            m_ReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

        public object PropertyValue
        {
            get { return ((IBlockBase)IECPLObject).LanguageString; }
            // The adapter itself is handed to the command processor together with the value, so
            // the change runs as a command of the core object's working context instead of writing
            // the attribute here.
            set { ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(m_CoreObject.GetWorkingContext()).ExecuteSetPropertyCommand(this, value); }
        }

        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand("BlockLanguage", value);
        }

        public string PropertyName => "LanguageString";

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => typeof(MultiLanguageString);

        /// <summary>
        /// Three independent sources make the value read-only: the flag given to the constructor, a
        /// read-only context of the core object, and a block that does not allow property changes;
        /// any one of them is enough.
        /// </summary>
        public bool ReadOnly => m_ReadOnly || m_CoreObject.Context.IsReadOnly || !((IBlockBase)IECPLObject).ArePropertiesModifyable;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(typeof(MultiLanguageString));

        public object TypeEditor => null;

        public bool Browsable => true;

        /// <summary>
        /// Enable is a separate test from ReadOnly: a know-how protected or system block, or the
        /// constructor flag, disables the entry, while a read-only context does not.
        /// </summary>
        public bool Enable => !IECPLObject.IsKnowHowProtected && !IECPLObject.IsSystem && !m_ReadOnly;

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
            PropertyChanged?.Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public bool IsAccessValid(string accessPrefix)
        {
            return true;
        }

        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            return true;
        }
    }
}
