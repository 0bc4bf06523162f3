/*
 * Exposes one block attribute of a core object as a property for a property editor. Reads go
 * through PropertyValue, which switches on the attribute name and pulls the value from the block
 * business object. Writes from the editor are not stored directly but handed to CommandProcessor
 * as a set-property command, while SetValueWithoutCommand writes through IPropertyDirectAccess
 * instead. ReadOnly and Enable combine the attribute and instance read-only flags with context,
 * library, Openness and protection state. The access prefix, the optional attribute set type and
 * the attribute name together form both the dynamic attribute name and the prefixes IsAccessValid
 * accepts, so changing AccessPrefix changes both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Siemens.Automation.Basics.Browsing.NameValidation;
using Siemens.Automation.Simatic.Security.Core;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.PG;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Exceptions.DataModel;
using Siemens.Welrator.Lang.Exceptions.DataModel.CoreExceptions;
using Siemens.Welrator.Lang.Exceptions.Internal;
using Siemens.Welrator.Lang.Execution.DOLExternal;
using Siemens.Welrator.Lang.InternalProject.Itf;
using Siemens.Welrator.Lang.ProgramStructure.TIA.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model.Base.Basics;
using Siemens.Automation.CommonServices.Library.Base.Utilities;
using System.Drawing.Design;

using BasicsMultiLanguageString = Siemens.Automation.Basics.MultiLanguageString;
using Siemens.Welrator.PlcLanguages.PLInternal.AttributeAccess.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.ProgramStructure.DOLExternal;
using Siemens.Welrator.Lang.AttributeHandling;
using Siemens.Welrator.PlcLanguages.Utilities.FontSubstitution;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Online.Initialization;
using Siemens.Welrator.Lang.Online.Downloading.DOLExternal;
using Siemens.Welrator.Lang.BlockAttributes;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Welrator.Lang.Restricts;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// PropertyAdapter handling plain properties.
    /// Handles all property values that are put into the attribute set of the core object. 
    /// The value is directly taken from the attributeset![Attribute.PropertyBlockInterface]!
    /// Was done in this way keeping the high amount of attributes in mind which should be directly accessible. Thus avoiding to many member variables.
    /// </summary>
    internal sealed class PropertyAdapterCodeBlock : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyValidateValue, IPropertyDefaultValue
    {
        /// <summary>
        /// Constraint. 
        /// </summary>
        private IConstraint m_Constraint;

        /// <summary>
        /// Value type.
        /// </summary>
        private readonly Type m_Type;

        /// <summary>
        /// The attribute set type
        /// </summary>
        private readonly Type m_AttributeSetType;

        /// <summary>
        /// The access prefix in dynamic attribute name.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.CodeBlock";

        /// <summary>
        /// InnerCTOR
        /// </summary>
        /// <param name="coreObject">Core object instance.</param>
        /// <param name="attributeSetType">attribute set type</param>
        /// <param name="attributeName">Attribute name.</param>
        /// <param name="type">Value type.</param>
        /// <param name="readOnly">True if value is read only.</param>
        public PropertyAdapterCodeBlock(ICoreObject coreObject, Type attributeSetType, string attributeName, Type type, bool isReadOnly)
            : base(coreObject, attributeName, isReadOnly)
        {
            // m_Type drives TypeEditor, the default TypeConverter and PropertyType, so it must be
            // the type the editor should treat the value as.
            m_Type = type;
            m_AttributeSetType = attributeSetType;
            // Constraints.Null acts as a "not looked up yet" marker; ValidateValue replaces it
            // with the constraint registered for the attribute name on its first call.
            m_Constraint = Constraints.Null;
        }

        #region PropertyAdapterManually

        /// <inheritdoc/>
        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
        }

        /// <summary>
        /// Is readonly state only, no db transaction is necessary.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // An attribute-level read-only flag wins over every other check and ends the
                // getter at once with true.
                if (AttributeReadOnly)
                {
                    return AttributeReadOnly;
                }
                // The context and library checks only run when the instance itself is writable; a
                // read-only instance falls straight through to return true.
                if (!InstanceReadOnly)
                {
                    if (CoreObject.Context.IsReadOnly)
                    {
                        return true;
                    }
                    // Library content is forced read-only only outside Openness mode; with
                    // Openness active this restriction is skipped and the instance flag decides.
                    if (!OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                    {
                        if (IecplUtilities.IsInsideLibaryEnvironment(CoreObject))
                        {
                            return true;
                        }
                    }
                }

                // Reached either for a read-only instance (true) or for a writable instance that
                // passed all context checks (false).
                return InstanceReadOnly;
            }
        }

        /// <inheritdoc/>
        public object TypeEditor
        {
            get
            {
                // TypeDescriptor.GetEditor returns null when no UITypeEditor is registered for the
                // value type, so callers may receive null here.
                object impl = TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor));
                return impl;
            }
        }

        /// <inheritdoc/>
        public object PropertyValue
        {
            get
            {
                object value = null;
                var blockBl = (IBlock)IECPLObject;
                // Each case reads from the block business object; an attribute name with no case
                // leaves value null.
                switch (AttributeName)
                {
                    case "IecCheck":
                        if (blockBl != null)
                        {
                            value = blockBl.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.IecCheck);
                        }
                        break;
                    case "Standard":
                        value = blockBl.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.Standard);
                        break;
                    case "Loadable":
                        // The block stores the negative flag Unloadable, so the shown value is
                        // inverted: Unloadable true is displayed as Loadable false.
                        value = !blockBl.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.Unloadable);
                        break;
                    case "PvcContentDescriptions":
                        // Wraps the object itself as the only entry; if IECPLObject does not
                        // implement IPvcContentDescription, the "as" cast puts a single null entry
                        // into the list.
                        value = new List<IPvcContentDescription> { IECPLObject as IPvcContentDescription };
                        break;
                    case "LocalDataLength":
                        // A length is shown only when a loadable binary exists and the change
                        // state is not TargetUnequalToLastOnlineChange; for example a local
                        // classic data length of 20 gives "20 Bytes", any other case gives "n.a.".
                        if (IECPLObject.CurrentChangeState != ChangeState.TargetUnequalToLastOnlineChange && IECPLObject.HasLoadableBinary)
                        {
                            var length = ((Lang.Blocks.DOLExternal.IClassicLoadableBinary)IECPLObject.LoadableBinary).LocalClassicDataLength;
                            value = length + " Bytes";
                        }
                        else
                        {
                            value = "n.a.";
                        }
                        break;
                    case "Licensed":
                        value = blockBl.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.Licensed);
                        break;
                    case "MultiinstanceCapability":
                        if (IECPLObject == null)
                        {
                            // Returns null directly instead of through value, so this attribute
                            // yields null rather than false when there is no object.
                            return null;
                        }
                        // Only FBs report multi-instance capability, taken as the inverse of
                        // NoMultiinstanceCapability; every other block class shows false.
                        if (IECPLObject.Blocktype == BlockClass.Fb)
                        {
                            value = !blockBl.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.NoMultiinstanceCapability);
                        }
                        else
                        {
                            value = false;
                        }
                        break;
                    case "CompilerSettings":
                        // Blocks without a core object, or whose core object reports IsTRef, show
                        // an empty string instead of exported compiler settings.
                        if (blockBl == null || blockBl.CoreObject == null || blockBl.CoreObject.IsTRef)
                        {
                            value = string.Empty;
                        }
                        else
                        {
                            value = blockBl.ExportCompilerSettings();
                        }
                        break;
                }
                return value;
            }
            set
            {
                // The value is not written here; the command processor receives this adapter, the
                // value and the core object and performs the change.
                CommandProcessor.ExecuteSetPropertyCommand(this, value, new[] { CoreObject });
            }
        }

        /// <inheritdoc/>
        public TypeConverter TypeConverter
        {
            get
            {
                //The AttributeName is for the IEC CHECK and MultiinstanceCapability due to ConstraintString (true/false) and readonly (property) conversion requirements.
                if (AttributeName == "IecCheck" ||
                    AttributeName == "MultiinstanceCapability"
                    )
                {
                    // Returning the adapter itself routes conversion through the ConvertTo
                    // override, which applies the yes/no boolean conversion for these two
                    // attributes.
                    return this;
                }

                //In all other cases. The standard converter is sufficient.
                return TypeDescriptor.GetConverter(m_Type);
            }
        }

        /// <inheritdoc/>
        public object PropertyOwner
        {
            get { return CoreObject; }
        }

        /// <inheritdoc/>
        public Type PropertyType
        {
            get { return m_Type; }
        }

        /// <inheritdoc/>
        public bool Browsable
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public string PropertyName
        {
            get { return AttributeName; }
        }

        /// <inheritdoc/>
        public bool Enable
        {
            get
            {
                // Standard and ReadOnly are never editable, whatever the block or instance state.
                if (AttributeName == "Standard" ||
                    AttributeName == "ReadOnly")
                {
                    return false;
                }

                // Know-how protected and system blocks stay disabled until their current
                // protection state is unlocked.
                if (IECPLObject.IsKnowHowProtected || IECPLObject.IsSystem)
                {
                    if (!((IBlockInternal)IECPLObject).CurrentProtectionState.IsUnlocked)
                    {
                        return false;
                    }
                }
                // A locked instance of a library user type is disabled regardless of protection
                // state.
                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                {
                    return false;
                }

                // In every remaining case enablement mirrors instance writability; unlike
                // ReadOnly, AttributeReadOnly and the context checks are not consulted here.
                return !InstanceReadOnly;
            }
        }

        /// <inheritdoc/>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The error info is reset to ErrorState.None before any check, so a stale error from
            // an earlier value does not remain.
            SetErrorInfo(errorInfo, ErrorState.None, null);

            // The lookup repeats on each call until it yields something other than
            // Constraints.Null.
            if (m_Constraint == Constraints.Null)
            {
                m_Constraint = Constraints.TryGetConstraint(AttributeName, false);
            }

            // Only string input is passed to the constraint; values of any other type skip the
            // check.
            if (inputValue is string && m_Constraint != null)
            {
                m_Constraint.Validate(inputValue);
                SetErrorInfo(errorInfo, ErrorState.None, null);
            }

            // The method reports success for every input value.
            return true;
        }
        #endregion

        /// <inheritdoc/>
        public object GetService(Type serviceType)
        {
            // The adapter serves itself for the three interfaces it implements and null for any
            // other service type.
            if (serviceType == typeof(IPropertyAdapter))//IPropertyAdapter
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Fires the PropertyChangedEvent.
        /// </summary>
        /// <param name="eventArgs">Arguments for the event.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Without explicit arguments the base VisualizationChangedUpdateArgs are used.
            CommonFirePropertyChangedEvent(eventArgs ?? VisualizationChangedUpdateArgs);
        }

        /// <summary>
        /// Gets the caption of this block attribute.
        /// </summary>
        public BasicsMultiLanguageString Caption
        {
            get
            {
                return new BasicsMultiLanguageString(string.Empty);
            }
        }

        /// <inheritdoc />
        public bool IsAccessValid(string accessPrefix)
        {
            // Starts from the current access prefix; with a set type its short name is appended
            // after a dot.
            string dynamicAttributeNameWithPrefix = m_AccessPrefix;
            if (m_AttributeSetType != null)
            {
                dynamicAttributeNameWithPrefix = dynamicAttributeNameWithPrefix + '.' + m_AttributeSetType.Name;
            }
            // Two prefix forms are accepted. The first is the access prefix plus the set's short
            // name, for example "PlcLanguages.BlockLogic.CodeBlock.VelvoTroHeaderData". The second is
            // the set type's full name.
            if (dynamicAttributeNameWithPrefix.CompareTo(accessPrefix) == 0)
            {
                return true;
            }
            // Without an attribute set type only the bare access prefix can match.
            if (m_AttributeSetType == null)
            {
                return false;
            }
            dynamicAttributeNameWithPrefix = m_AttributeSetType.FullName; // namespace + type name
            if (dynamicAttributeNameWithPrefix.CompareTo(accessPrefix) == 0)
            {
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public string AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }
            set
            {
                // The new prefix takes effect at once for IsAccessValid and
                // DynamicAttributeNameWithPrefix, since both read this field on each call.
                m_AccessPrefix = value;
            }
        }

        /// <inheritdoc />
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            // No compile-time checks are done for these attributes: the message cell is always
            // null and the result always true.
            messageCell = null;
            return true;
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The helper handles yes/no display of booleans and falls back to base.ConvertTo for
            // other conversions.
            return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool IsDefaultValue
        {
            get
            {
                bool bRet = false;

                switch (AttributeName)
                {
                    case "IecCheck":
                        // IecCheck counts as default when it is false; this cast requires
                        // PropertyValue to return a bool for IecCheck.
                        bRet = !(bool)PropertyValue;
                        break;
                    case "SecondaryType":
                        // SecondaryType and OBInterfaceType always count as default, and every
                        // attribute without a case never does.
                        bRet = true;
                        break;
                    case "OBInterfaceType":
                        bRet = true;
                        break;
                }
                return bRet;
            }
        }

        /// <inheritdoc />
        public override string DynamicAttributeNameWithPrefix
        {
            get
            {
                if (m_AttributeSetType != null)
                {
                    // For example, prefix "PlcLanguages.BlockLogic.CodeBlock", set type
                    // VelvoTroHeaderData and attribute HeaderName give
                    // "PlcLanguages.BlockLogic.CodeBlock.VelvoTroHeaderData.HeaderName".
                    return m_AccessPrefix + '.' + m_AttributeSetType.Name + '.' + AttributeName;
                }

                // Without a set type the name is just prefix and attribute, for example
                // "PlcLanguages.BlockLogic.CodeBlock.IecCheck".
                return m_AccessPrefix + '.' + AttributeName;
            }
        }
    }
}
