/*
 * Builds property adapters for EOM properties on a configuration object, while derived factories
 * supply the name list and the lookup by name. Each creation helper fills a ThinPropertyAdapter
 * from the given get and set callbacks and may wrap it for priority ordering or enum metadata.
 * When the derived factory has set SharedDeviceCapable, the adapter is also passed through the
 * "AccessRestrictedProperties" edit action, and the adapter that action leaves in its property
 * container is returned instead.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.ComponentModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Automation.Basics.GenericLog;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
    abstract class BaseEomPropertyAdapterFactory : IEomPropertyAdapterFactory 
    {
        public abstract IList<string> GetAllPropertyAdapterNames();
 
        public abstract IPropertyAdapter GetPropertyAdapter(string name);

        /// <summary>
        /// Derived factories set this. While it is true, every adapter built here goes through the
        /// access-restriction edit action unless the caller passes ignoreSharedDeviceAssignment.
        /// </summary>
        protected bool SharedDeviceCapable { get; set; }

        /// <summary>
        /// Builds a plain adapter with no priority. The type converter always comes from
        /// TypeDescriptor for propertyType, and no value validation is attached.
        /// </summary>
        protected IPropertyAdapter CreatePropertyAdapter(object owner, IConfigBase configObject, string propertyName, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, bool readOnly, bool ignoreSharedDeviceAssignment = false)
        {
            IPropertyAdapter pa = new ThinPropertyAdapter(this, configObject.CoreObject)
            {
                ReadOnly = readOnly,
                Browsable = true,
                PropertyOwner = owner,
                PropertyName = propertyName,
                PropertyType = propertyType,
                TypeConverter = TypeDescriptor.GetConverter(propertyType),
                GetHandler = getHandler,
                SetHandler = setHandler,
                PropertyValidationValidateValue = null,
                PropertyValidationIsValid = null
            };

            if (SharedDeviceCapable && !ignoreSharedDeviceAssignment)
            {
                // The edit action gets the adapter as its only item and may replace it, so the
                // result is looked up again by name in the action's property container.
                GeneralUtilities.ExecuteEditAction(configObject,new []{pa},out var actionData, "AccessRestrictedProperties");
                pa = actionData.PropertyContainer[pa.PropertyName];
            }
            return pa;
        }

        /// <summary>
        /// Same steps as the overload above, but the thin adapter is wrapped in
        /// PriorityProviderPropertyAdapterWrapper with the given priority. The caller may also pass
        /// a converter (TypeDescriptor is used when it is null), a validation callback and the
        /// Enable state, which defaults to true.
        /// </summary>
        protected IPropertyAdapter CreatePropertyAdapter(object owner, IConfigBase configObject, string propertyName, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, bool readOnly, int priority, bool ignoreSharedDeviceAssignment = false, TypeConverter typeConverter = null, ValidateValueCallback validateValueCallback = null, bool enable = true)
        {
            IPropertyAdapter pa = new PriorityProviderPropertyAdapterWrapper(new ThinPropertyAdapter(this, configObject.CoreObject)
            {
                Enable = enable,
                ReadOnly = readOnly,
                Browsable = true,
                PropertyOwner = owner,
                PropertyName = propertyName,
                PropertyType = propertyType,
                TypeConverter = typeConverter ?? TypeDescriptor.GetConverter(propertyType),
                GetHandler = getHandler,
                SetHandler = setHandler,
                PropertyValidationValidateValue = validateValueCallback,
                PropertyValidationIsValid = null
            }, priority);

            if (SharedDeviceCapable && !ignoreSharedDeviceAssignment)
            {
                GeneralUtilities.ExecuteEditAction(configObject, new[] { pa }, out var actionData, "AccessRestrictedProperties");
                pa = actionData.PropertyContainer[pa.PropertyName];
            }

            return pa;
        }

        /// <summary>
        /// Wraps the result of the non-priority overload so it also carries enumName. Because
        /// wrapping happens after any access-restriction step, the enum wrapper sits outside the
        /// adapter taken from the container.
        /// </summary>
        protected IPropertyAdapter CreateEnumPropertyAdapter(object owner, IConfigBase configObject, string propertyName, Type propertyType, string enumName, GetPropertyCallback getHandler, SetPropertyCallback setHandler, bool readOnly, bool ignoreSharedDeviceAssignment = false)
        {
            return new OpennessEnumPropertyAdapter(CreatePropertyAdapter(owner, configObject, propertyName, propertyType, getHandler, setHandler, readOnly, ignoreSharedDeviceAssignment), enumName);
        }

        /// <summary>
        /// Priority variant of the enum helper. It has no validation or enable parameter, so those
        /// keep the priority overload's defaults of null and true.
        /// </summary>
        protected IPropertyAdapter CreateEnumPropertyAdapter(object owner, IConfigBase configObject, string propertyName, Type propertyType, string enumName, GetPropertyCallback getHandler, SetPropertyCallback setHandler, bool readOnly, int priority, bool ignoreSharedDeviceAssignment = false, TypeConverter typeConverter = null)
        {
            return new OpennessEnumPropertyAdapter(CreatePropertyAdapter(owner, configObject, propertyName, propertyType, getHandler, setHandler, readOnly, priority, ignoreSharedDeviceAssignment, typeConverter), enumName);
        }

        /// <summary>
        /// By default, priority-based queries get the full name list; derived factories can
        /// override this to narrow it.
        /// </summary>
        public virtual IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            return GetAllPropertyAdapterNames();
        }
    }
}
