using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Openness.Attribute;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    /// <summary>
    /// Helper browsable to get the BaseId from a safety cpu.
    /// </summary>
    internal class SafetyBaseIdProvider : BaseOpennessPropertyContainer, IAttributeProvider
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Siemens.Welrator.Safety.Openness.Browsable.SafetyBaseIdProvider" /> class.
        /// </summary>
        public SafetyBaseIdProvider(IBrowsable parent, IWorkingContext workingContext, IFCpu fCpu)
            : base(parent, workingContext, GetSupportedProperties())
        {
            // A null FCpu is rejected at construction, so GetFCpu never returns null from this
            // object.
            m_FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the FCpu containing the SafetyBaseIdProvider.
        /// </summary>
        public override IFCpu GetFCpu()
        {
            return m_FCpu;
        }

        /// <summary>
        /// Gets the related objects of the specified relation name matching the browsing filter and behaviors.
        /// </summary>
        protected override IBrowsableCollection OnGetRelatedObjects(string relationName, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
        {
            // There are no related objects; null is returned for every relation name.
            return null;
        }

        /// <summary>
        /// Gets an property adapter of the SafetyBaseIdProvider by name.
        /// </summary>
        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            // No property is supported, matching the empty list from GetSupportedProperties.
            return null;
        }

        /// <summary>
        /// Gets the supported properties of the SafetyBaseIdProvider object.
        /// </summary>
        private static IEnumerable<string> GetSupportedProperties()
        {
            return new List<string>();
        }
        #endregion

        #region Dynamic Attributes

        /// <summary>
        /// Always null, so no dynamic attribute is ever offered by name.
        /// </summary>
        IAttribute IAttributeProvider.GetAttribute(string name, IAttributeProviderSupport support)
        {
            return null;
        }

        IEnumerable<IAttribute> IAttributeProvider.GetAttributes(IAttributeProviderSupport support)
        {
            // A new empty list on each call, never null.
            return new List<IAttribute>();
        }
        #endregion

        #region Members
        private readonly IFCpu m_FCpu;
        #endregion
    }
}
