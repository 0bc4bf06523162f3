using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// A row of the OPC UA user management grid: a user of the container, whose Name and Password
    /// the grid edits through its adapters. The grid's root is a UserBrowsable too; its children are
    /// the user rows.
    /// </summary>
    internal class UserBrowsable : IBrowsable, IPropertyContainer, IServiceProvider, IOpcUaUser
    {
        private const string c_NameProperty = "Name";
        private const string c_PasswordProperty = "Password";
        private const string c_PasswordMask = "*************";

        private readonly IUserContainer m_UserContainer;
        private readonly IWorkingContext m_WorkingContext;
        private readonly BrowsableCollection m_ChildBrowsables = new BrowsableCollection();
        private List<UmPropertyAdapter> m_PropertyAdapters;

        internal UserBrowsable(IUserContainer userContainer, IWorkingContext workingContext)
        {
            m_UserContainer = userContainer;
            m_WorkingContext = workingContext;
        }

        /// <summary>The user rows under this root.</summary>
        internal BrowsableCollection ChildBrowsables => m_ChildBrowsables;

        #region IOpcUaUser

        public string Name { get; set; }

        /// <summary>The password as its digest.</summary>
        public byte[] Password { get; set; }

        public bool IsUmacUser { get; set; }

        public bool IsEmptyPw { get; set; }

        /// <summary>Keeps the digest of the password and writes the container to the configuration.</summary>
        public void SetUserPassword(SecureString password)
        {
            Password = SecurityHelper.CalcuatePasswordForUserManagement(m_UserContainer.ConfigObject, password, 2);
            IsEmptyPw = password == null || password.Length == 0;
            m_UserContainer.WriteToConfigObject();
        }

        #endregion

        /// <summary>
        /// Whether no other user of the container has the name (letter case ignored), so this user
        /// may take it.
        /// </summary>
        internal bool IsNameUnique(string name)
        {
            return !m_UserContainer.Any(user => !ReferenceEquals(user, this) && string.Equals(user.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        #region IBrowsable

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return null;
        }

        /// <summary>The user rows for the child relation; null for any other relation.</summary>
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return relationNames != null && relationNames.Contains("GetChildBrowsables") ? m_ChildBrowsables : null;
        }

        #endregion

        #region IPropertyContainer

        public IPropertyAdapter this[string name] => PropertyAdapters.FirstOrDefault(adapter => adapter.PropertyName == name);

        public IList<string> Properties => PropertyAdapters.Select(adapter => adapter.PropertyName).ToList();

        public event EventHandler ObjectChanged;

        /// <summary>The adapters of the row, made when first asked for: the name, and the password shown masked.</summary>
        private List<UmPropertyAdapter> PropertyAdapters
        {
            get
            {
                if (m_PropertyAdapters == null)
                {
                    var nameAdapter = new UmPropertyAdapter(c_NameProperty, Name ?? string.Empty, this, m_WorkingContext);
                    nameAdapter.PropertyChanged += NameAdapterPropertyChanged;
                    m_PropertyAdapters = new List<UmPropertyAdapter>
                    {
                        nameAdapter,
                        new UmPropertyAdapter(c_PasswordProperty, c_PasswordMask, this, m_WorkingContext)
                    };
                }
                return m_PropertyAdapters;
            }
        }

        /// <summary>A name taken in the grid becomes the user's name, and the container is written anew.</summary>
        private void NameAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Name = ((IPropertyAdapter)sender).PropertyValue as string;
            m_UserContainer.Refresh();
            m_UserContainer.WriteToConfigObject();
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyContainer) ? this : null;
        }
    }
}
