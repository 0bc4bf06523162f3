using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// An object the partner-port picker offers (a station, or a port below it): the core object it stands for, served as
    /// ICoreObject, and the entries shown below it (a station's selectable ports; none for a port). It is its own type,
    /// named by the object's name.
    /// </summary>
    internal class PnBrowsableWrapper : IBrowsable, IBrowsableTypeInfo, IServiceProvider
    {
        private readonly List<IBrowsable> m_Children;

        public PnBrowsableWrapper(ICoreObject coreObject)
            : this(coreObject, null)
        {
        }

        public PnBrowsableWrapper(ICoreObject coreObject, List<IBrowsable> children)
        {
            CoreObject = coreObject;
            m_Children = children ?? new List<IBrowsable>();
        }

        public ICoreObject CoreObject { get; }

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public string TypeName => GetType().Name;

        public IBrowsableTypeInfo GetBrowsableType() => this;

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection(m_Children, sorter, filter, collectionBehavior);
        }

        public IBrowsableTypeInfo[] GetBaseTypes() => new IBrowsableTypeInfo[0];

        public ImageResource GetIcon() => null;

        public MultiLanguageString GetLocalizedAttributeName(string attributeName) => new MultiLanguageString(attributeName);

        public MultiLanguageString GetLocalizedTypeName(bool plural) => new MultiLanguageString(TypeName);

        public string GetNameOfNameAttribute() => "Name";

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICoreObject))
            {
                return CoreObject;
            }
            return serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
        }

        public override string ToString() => CoreObject?.GetName() ?? string.Empty;
    }
}
