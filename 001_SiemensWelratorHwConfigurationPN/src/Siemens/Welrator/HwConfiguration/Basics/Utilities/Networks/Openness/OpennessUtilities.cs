using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness
{
    /// <summary>
    /// The public API (openness) side of an ACF: makes the property adapters of its attributes (each with the
    /// priority it has among the adapters of one property), remembers their names and hands them to a priority
    /// edit.
    /// </summary>
    public class OpennessUtilities
    {
        /// <summary>Which adapters a name list covers: those that may collide with other applications' adapters of the same property, or all.</summary>
        public enum AttributeScope
        {
            All,
            CollisionalApp
        }

        private readonly Dictionary<string, AttributeScope> m_AdapterNames = new Dictionary<string, AttributeScope>();

        /// <summary>The ACF manager of the object whose adapters are made; null before <see cref="Init"/> and after <see cref="Finalize(IAcfManager)"/>.</summary>
        public IAcfManager AcfManager { get; private set; }

        public void Init(IAcfManager acfManager)
        {
            AcfManager = acfManager;
        }

        /// <summary>Forgets the ACF manager and the adapter names (the ACF is being removed).</summary>
        public void Finalize(IAcfManager acfManager)
        {
            if (ReferenceEquals(AcfManager, acfManager))
            {
                AcfManager = null;
            }
            m_AdapterNames.Clear();
        }

        /// <summary>The names of the adapters made so far in the scope (all of them for <see cref="AttributeScope.All"/>).</summary>
        public IList<string> GetAllAdapterNames(AttributeScope scope)
        {
            return m_AdapterNames.Where(entry => scope == AttributeScope.All || entry.Value == scope).Select(entry => entry.Key).ToList();
        }

        /// <summary>An adapter of the attribute with its priority; without a set handler it is read only.</summary>
        public IPropertyAdapter CreatePropertyAdapter(object owner, ICoreObject coreObject, string propertyName, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, ValidateValueCallback secondLevelValidation, int priority)
        {
            m_AdapterNames[propertyName] = AttributeScope.CollisionalApp;
            return new PriorityProviderPropertyAdapterWrapper(new ThinPropertyAdapter(owner, coreObject)
            {
                ReadOnly = setHandler == null,
                Browsable = true,
                PropertyOwner = owner,
                PropertyName = propertyName,
                PropertyType = propertyType,
                TypeConverter = TypeDescriptor.GetConverter(propertyType),
                GetHandler = getHandler,
                SetHandler = setHandler,
                PropertyValidationValidateValue = secondLevelValidation
            }, priority);
        }

        /// <summary>An adapter of an attribute whose value the public API shows as the named enumeration.</summary>
        public IPropertyAdapter CreateEnumPropertyAdapter(object owner, ICoreObject coreObject, string propertyName, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, ValidateValueCallback secondLevelValidation, string enumName)
        {
            return new Siemens.Welrator.HwConfiguration.PNFunctions.Openness.OpennessEnumPropertyAdapter(
                CreatePropertyAdapter(owner, coreObject, propertyName, propertyType, getHandler, setHandler, secondLevelValidation, 0), enumName);
        }

        /// <summary>Hands the adapter to the priority edit with the priority it carries (0 without one); false when the edit refuses it.</summary>
        public bool AddPropertyAdapterForPriority(IActionDataPrioEditItem prioItem, IPropertyAdapter propertyAdapter)
        {
            if (prioItem == null || propertyAdapter == null)
            {
                return false;
            }
            IPriorityProvider priority = propertyAdapter as IPriorityProvider ?? propertyAdapter.GetService(typeof(IPriorityProvider)) as IPriorityProvider;
            if (!m_AdapterNames.ContainsKey(propertyAdapter.PropertyName))
            {
                m_AdapterNames[propertyAdapter.PropertyName] = AttributeScope.All;
            }
            return prioItem.TryAddPropertyAdapter(propertyAdapter, priority?.Priority ?? 0);
        }
    }
}
