/*
 * Builds the rows of a user grid from the active users that the wrapper reports. Each user becomes
 * a browsable with four property adapters: name, icon, a check box and a user type. An optional
 * browsing filter then narrows the result. The check box starts checked only when the same user,
 * matched by name and type, is in the wrapper's full-access list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable
{
    internal class AdminSetUpUserBrowsableProvider : IUserBrowsableProvider
    {
        private readonly ICoreObject m_Cpu;
        private readonly IUmacAdminSetUpConfigurationWrapper m_Wrapper;

        internal AdminSetUpUserBrowsableProvider(ICoreObject cpu, IUmacAdminSetUpConfigurationWrapper wrapper)
        {
            m_Cpu = cpu;
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Returns an empty collection when the wrapper gives null or no users. Otherwise it
        /// converts every user, and when a filter is given the unfiltered collection is replaced by
        /// a filtered copy, so the caller gets exactly one collection to own.
        /// </summary>
        BrowsableCollection IUserBrowsableProvider.GetUiBrowsableCollection(IBrowsingFilter filter)
        {
            IEnumerable<IUmcUserHwcnModel> allActiveUsers = m_Wrapper.GetAllActiveUsers();

            if (allActiveUsers == null || !allActiveUsers.Any())
            {
                return new BrowsableCollection();
            }

            BrowsableCollection browsableCollection = ConvertToUIBrowsableCollection(allActiveUsers);
            if (filter != null)
            {
                browsableCollection = GetFilteredBrowsables(filter, browsableCollection);
            }

            return browsableCollection;
        }

        /// <summary>
        /// Copies each browsable that the filter matches into a new collection and then disposes
        /// the input collection, so callers must use only the returned one. A filter that matches
        /// nothing yields an empty collection.
        /// </summary>
        private BrowsableCollection GetFilteredBrowsables(IBrowsingFilter filter, BrowsableCollection browsableCollection)
        {
            var filteredCollection = new BrowsableCollection();
            foreach (var filteredBrowsable in browsableCollection.Cast<IBrowsable>().Where(browsable => filter.MatchesFilter(browsable)))
            {
                filteredCollection.Add(filteredBrowsable);
            }
            browsableCollection?.Dispose();

            return filteredCollection;
        }

        private BrowsableCollection ConvertToUIBrowsableCollection(IEnumerable<IUmcUserHwcnModel> activeUsers)
        {
            var umcCollection = new BrowsableCollection();

            foreach (var user in activeUsers)
            {
                var userName = new SimplePropertyAdapter("Name", typeof(string))
                {
                    Enable = true, PropertyValue = user.UmcUserName
                };

                var userIcon = new SimplePropertyAdapter("UserIcon", typeof(ImageResource))
                {
                     PropertyValue = user.UserIcon
                };

                // The check and type adapters are editable and are built with the cpu core object,
                // unlike the name and icon adapters.
                var userCheck = new SimplePropertyAdapter(m_Cpu, "UserCheck", typeof(CheckState))
                {
                    ReadOnly = false, Enable = true, PropertyValue = IsUserHavingFullAccess(user) ? CheckState.Checked : CheckState.Unchecked
                };

                var userType = new SimplePropertyAdapter(m_Cpu, "UserType", typeof(UmcUserType))
                {
                    ReadOnly = false, Enable = true, PropertyValue = user.TypeOfUmcUser
                };

                // The list order (check, icon, name, type) is the order in which
                // UmacActiveUserBrowsable reports its Properties.
                IBrowsable umcUserBrowsable = new UmacActiveUserBrowsable(new List<IPropertyAdapter>()
                                                                                       {
                                                                                           userCheck,
                                                                                           userIcon,
                                                                                           userName,
                                                                                           userType
                                                                                       });

                umcCollection.Add(umcUserBrowsable);
            }

            return umcCollection;
        }
      
        /// <summary>
        /// Fetches the full-access list again for each user and matches on an ordinal,
        /// case-sensitive name plus an equal user type. So "Admin" and "admin" of the same type do
        /// not match, and neither does the same name with a different type.
        /// </summary>
        private bool IsUserHavingFullAccess(IUmcUserHwcnModel user)
        {
            return m_Wrapper.GetUsersWithFullAccessRights().Any(x => x.UmcUserName.Equals(user.UmcUserName, StringComparison.Ordinal) && x.TypeOfUmcUser.Equals(user.TypeOfUmcUser));
        }

    }
}
