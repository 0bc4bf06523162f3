namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;

    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

    /// <summary>
    /// This class is inherited from User Management SUA interface
    /// </summary>
    internal class UserContainer : IUserContainer
    {
        /// <summary>
        /// Keyed by user name, so a name can appear only once; the key is ordinal and
        /// case-sensitive.
        /// </summary>
        private IDictionary<string, IOpcUaUser> m_ContentDictionary = new Dictionary<string, IOpcUaUser>();
        private IPropertyAdapter m_ContainerAdapter;
        /// <summary>
        /// While set, WriteToConfigObject does nothing, so filling the container from the stored
        /// blob never writes the blob back.
        /// </summary>
        private bool m_IsDeserializeInProgress;

        private event Action m_OpcUaUsersUpdated;

        private IOpcUaUserFactory m_OpcUaUserFactory;

        /// <summary>
        /// Gets or sets the ConfigObject to which this container is attached
        /// </summary>
        public IConfigBase ConfigObject
        {
            get;
            set;
        }

        /// <summary>
        /// Implements Openness
        /// </summary>
        /// <param name="configObject">OPCUA submodule</param>
        /// <param name="userContainerPropertyAdapter">PropertyAdapter to access the container attribute</param>
        /// <param name="opcUaUserFactory">Factory for creating user instances</param>
        void IUserContainer.InitializeContainer(IConfigBase configObject, IPropertyAdapter userContainerPropertyAdapter, IOpcUaUserFactory opcUaUserFactory)
        {
            // The factory is required because Deserialize creates every stored user through it.
            if (opcUaUserFactory == null)
            {
                throw new ArgumentNullException(nameof(opcUaUserFactory));
            }

            if (userContainerPropertyAdapter == null)
            {
                throw new ArgumentNullException(nameof(userContainerPropertyAdapter));
            }

            // A null config object keeps any earlier ConfigObject; Deserialize casts ConfigObject
            // to IConfigObject and reads from it.
            if (configObject != null)
            {
                this.ConfigObject = configObject;
            }

            this.m_OpcUaUserFactory = opcUaUserFactory;

            // Openness specific
            if (userContainerPropertyAdapter.PropertyName.Equals("OpcUaUserContainer"))
            {
                // Only the "OpcUaUserContainer" adapter is kept and loaded; with any other adapter
                // the container stays empty and never writes to the configuration.
                this.m_ContainerAdapter = userContainerPropertyAdapter;

                // We have to deserialize the CoreBlob as well in Openness to get the
                // Container updated with the respective content
                this.Deserialize();
            }
        }

        /// <summary>
        /// Creates a new user in OPC UA
        /// </summary>
        /// <param name="newUser">New user object</param>
        public void CreateUser(IOpcUaUser newUser)
        {
            if (newUser == null)
            {
                throw new ArgumentNullException(nameof(newUser));
            }

            // A duplicate name is ignored without error and without writing; callers that need a
            // failure check UserNameExistsRule first.
            if (this.m_ContentDictionary.ContainsKey(newUser.Name))
            {
                return;
            }

            // Add user to the user container
            this.m_ContentDictionary.Add(newUser.Name, newUser);

            // Every change is written back at once so the configuration attribute matches the
            // dictionary.
            this.WriteToConfigObject();
        }

        private void Clear()
        {
            this.m_ContentDictionary.Clear();
        }

        /// <inheritdoc />
        public IEnumerator<IOpcUaUser> GetEnumerator()
        {
            return this.m_ContentDictionary.Values.GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.m_ContentDictionary.Values.GetEnumerator();
        }

        /// <summary>
        /// Gets the user instance with the associated name
        /// </summary>
        /// <param name="name">Username used for fetching the userobject</param>
        /// <returns>UserObject if user exists, else returns null </returns>
        public IOpcUaUser this[string name]
        {
            get
            {
                IOpcUaUser userObject;
                if (this.m_ContentDictionary.TryGetValue(name, out userObject))
                {
                    return userObject;
                }

                // The user with the specified user name was not found in the collection and
                //  a null object is returned.
                return null;
            }
        }

        /// <summary>
        /// Gets the total number of users in the user container
        /// </summary>
        public int Count
        {
            get { return this.m_ContentDictionary.Count; }
        }

        /// <summary>
        /// Raised when user is added or deleted or password is changes
        /// </summary>
        public event Action OpcUaUsersUpdated
        {
            // Subscribers are accepted only once an adapter is attached; before that, both adding
            // and removing do nothing.
            add
            {
                if (this.m_ContainerAdapter != null)
                {
                    // Each subscription adds the adapter handler once more, so the handler runs
                    // once per subscriber and raises every subscriber each time.
                    this.m_ContainerAdapter.PropertyChanged += this.UserContainerPropertyAdapter_PropertyChanged;
                    this.m_OpcUaUsersUpdated += value;
                }
            }

            remove
            {
                if (this.m_ContainerAdapter != null)
                {
                    this.m_ContainerAdapter.PropertyChanged -= this.UserContainerPropertyAdapter_PropertyChanged;
                    this.m_OpcUaUsersUpdated -= value;
                }
            }
        }

        /// <summary>
        /// Removes the user from the container
        /// </summary>
        /// <param name="user">User to be removed</param>
        public void Remove(IOpcUaUser user)
        {
            // Removing an unknown name is a no-op, but the blob is still rewritten.
            this.m_ContentDictionary.Remove(user.Name);

            this.WriteToConfigObject();
        }

        /// <summary>
        /// Creates CoreBlob with data of UserContainer instance
        /// </summary>
        /// <returns>CoreBlob with serialized values</returns>
        protected CoreBlob Serialize()
        {
            var creator = new ExtendedBlobCreator();

            // Always serialize version as the first item
            creator.Serialize(new Version(1, 0, 0, 0));

            // Then the number of users
            creator.Serialize(this.Count);

            foreach (var user in this.m_ContentDictionary.Values)
            {
                creator.Serialize(user.Name);
                creator.Serialize(user.Password);
                creator.Serialize(user.IsEmptyPw);
            }

            // The UMAC flags follow all the user records, and Deserialize reads them the same way;
            // both loops must visit users in the same order.
            foreach (var user in this.m_ContentDictionary.Values)
            {
                creator.Serialize(user.IsUmacUser);
            }

            return creator.ToBlob();
        }

        /// <summary>
        /// Sets the data of UserContainer instance from the given CoreBlob
        /// </summary>
        protected void Deserialize()
        {
            // Set first so that property setters on the created users cannot trigger a write of a
            // half-read container.
            this.m_IsDeserializeInProgress = true;

            var attributeAccessCode = new AttributeAccessCode();

            var coreBlob = ((IConfigObject)this.ConfigObject).AttributeAccess.GetAnyAttribute<CoreBlob>("OpcUaUserContainer", attributeAccessCode, null);

            // A missing, unreadable or empty attribute leaves the current users in place and
            // clears the flag before returning.
            if (!attributeAccessCode.IsOkay || (null == coreBlob) || (0 == coreBlob.Length))
            {
                this.m_IsDeserializeInProgress = false;
                return;
            }

            var deserializer = new ExtendedBlobCreator(coreBlob);

            if (!deserializer.DeSerialize<Version>().Equals(new Version(1, 0, 0, 0)))
            {
                this.m_IsDeserializeInProgress = false;
                throw new System.Runtime.Serialization.SerializationException();
            }

            var count = deserializer.DeSerialize<int>();

            // Cleared only after the header has been read, so the dictionary is replaced rather
            // than merged.
            this.Clear();

            for (var i = 0; i < count; ++i)
            {
                var user = this.m_OpcUaUserFactory.Create();

                user.Name = deserializer.DeSerialize<string>();
                user.Password = deserializer.DeSerialize<byte[]>();
                user.IsEmptyPw = deserializer.DeSerialize<bool>();

                // A repeated name in the blob keeps the first record, and the later duplicate is
                // dropped.
                if (!this.m_ContentDictionary.ContainsKey(user.Name))
                {
                    this.m_ContentDictionary.Add(user.Name, user);
                }
            }

            for (var i = 0; i < count; ++i)
            {
                // A blob without trailing UMAC flags still loads; those users keep the factory's
                // default flag.
                if (!deserializer.CanDeserialize)
                {
                    continue;
                }

                // The i-th flag is matched to the i-th dictionary entry, which relies on
                // enumeration order matching insertion order.
                var userInstance = this.m_ContentDictionary.Values.ElementAt(i);
                if (userInstance != null)
                {
                    userInstance.IsUmacUser = deserializer.DeSerialize<bool>();
                }
            }

            // Deserialization is completed
            this.m_IsDeserializeInProgress = false;
        }

        /// <summary>
        /// This method is public for the Openness scenario so that the UserContainer object of this NetAddIn instance can be refreshed
        /// after any CRUD operations in openness.
        /// In openness only, outprocserver namespace will update the UserContainer of the CFeature.
        /// Openness has multiple COM server instances which needs to be updated once changes are made to it.
        /// </summary>
        public void Refresh()
        {
            // Builds a new dictionary from the same user objects and keeps their current names as
            // keys.
            IDictionary<string, IOpcUaUser> newUserCollection = new Dictionary<string, IOpcUaUser>();
            foreach (var user in this.m_ContentDictionary.Values)
            {
                newUserCollection.Add(user.Name, user);
            }

            this.m_ContentDictionary.Clear();
            this.m_ContentDictionary = newUserCollection;
        }

        /// <summary>
        /// Serializes the container object to blob for openness. UM serializes the object differently
        /// So always serialize the container into object before writing it into configObject
        /// </summary>
        public void WriteToConfigObject()
        {
            // Writes happen only when nothing is being deserialized and an adapter is attached;
            // otherwise changes stay in memory.
            if (!this.m_IsDeserializeInProgress)
                {
                if (this.m_ContainerAdapter != null)
            {
                    // Setting the adapter value raises PropertyChanged, which raises
                    // OpcUaUsersUpdated.
                    this.m_ContainerAdapter.PropertyValue = this.Serialize();
                }
            }
        }

        private void UserContainerPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            this.m_OpcUaUsersUpdated?.Invoke();
        }
    }
}
