/*
 * Presents one user account as a browsable object so that a grid can show the user's name and
 * icon. The object serves as its own type info, reports itself as neither a link nor deleted, and
 * has no related objects. Its property data comes through GetService: the first request for
 * IPropertyContainer fills the injected container with two read-only adapters built from the user
 * model, and later requests reuse that filled container.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class DeviceFullAccessUserAccountBrowsable : IBrowsable, IBrowsableTypeInfo, IServiceProvider
    {
        private readonly IUmcUserHwcnModel m_User;
        private readonly IDeviceUserBrowsablePropertyContainer m_BrowsablePropertyContainer;
        /// <summary>
        /// Used as the name attribute, as the localized name for any attribute asked about, and as
        /// the localized type name for both singular and plural.
        /// </summary>
        private readonly string m_GetNameOfNameAttribute = "UserName";
        /// <summary>
        /// Property name keys under which the icon and user name adapters are added and later
        /// looked up. The presence of c_UserName also marks that the container has already been
        /// filled.
        /// </summary>
        private string c_PropertyNameIcon = "Siemens.Welrator.Hwcn.XddBusinessLogic:SecurityWizard.AdministratorSetup.TagIcon";
        private string c_UserName = "Siemens.Welrator.Hwcn.XddBusinessLogic:SecurityWizard.AdministratorSetup.UserName";

        internal DeviceFullAccessUserAccountBrowsable(
            IUmcUserHwcnModel user, 
            IDeviceUserBrowsablePropertyContainer browsablePropertyContainer)
        {
            m_User = user;
            m_BrowsablePropertyContainer = browsablePropertyContainer;
        }



        #region IBrowsable Members
        bool IBrowsable.IsLink
        {
            get { return false; }
        }

        bool IBrowsable.IsDeleted
        {
            get { return false; }
        }

        bool IBrowsable.SupportsMultiRelationQuery
        {
            get { return false; }
        }
        #endregion IBrowsable Members

        #region IBrowsableTypeInfo Members
        string IBrowsableTypeInfo.TypeName
        {
            get { return GetType().FullName; }
        }
        #endregion IBrowsableTypeInfo Members

        /// <summary>
        /// No base types are reported; callers get null rather than an empty array.
        /// </summary>
        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        { 
            return null;
        }

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return null;
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            return (MultiLanguageString)m_GetNameOfNameAttribute;
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return (MultiLanguageString)m_GetNameOfNameAttribute;
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return m_GetNameOfNameAttribute;
        }

        /// <summary>
        /// Returns a fresh, empty collection whatever relations, filter, sorter or behavior are
        /// asked for.
        /// </summary>
        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection();
        }

        /// <summary>
        /// The first IPropertyContainer request adds both adapters to the container; later requests
        /// return it as it is. Any other service type yields null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Only IPropertyContainer is served. The injected container is cast to that interface,
            // so the instance passed in must implement it or the cast throws InvalidCastException.
            if (serviceType == typeof(IPropertyContainer))
            {
                // The name adapter acts as the marker: if it is present, both adapters were added
                // earlier, and returning here stops repeat requests from adding the same two
                // adapters again.
                if (((IPropertyContainer)m_BrowsablePropertyContainer).Properties.Contains(c_UserName))
                {
                    return m_BrowsablePropertyContainer;
                }

                // Values are copied from the user model when the container is first filled, so a
                // later change to the model does not show up in these adapters.
                SimplePropertyAdapter adapter = new SimplePropertyAdapter(c_UserName, typeof(string))
                {
                    PropertyValue = m_User.UmcUserName,
                    Enable = true,
                    ReadOnly = true
                };
                m_BrowsablePropertyContainer.Add(adapter);

                // The icon adapter is added second, so the container lists the name first and then
                // the icon.
                SimplePropertyAdapter adapter2 = new SimplePropertyAdapter(c_PropertyNameIcon, typeof(ImageResource))
                {
                  PropertyType  =  typeof(ImageResource),
                  PropertyValue = m_User.UserIcon,
                  Enable = true,
                  ReadOnly = true
                };
                m_BrowsablePropertyContainer.Add(adapter2);

                return m_BrowsablePropertyContainer;
            }
            return null;
        }
    }
}
