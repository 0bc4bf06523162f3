/*
 * Enumerable collection of users, indexed by name and bound to a configuration object.
 * InitializeContainer supplies the object, the property adapter and the user factory, CreateUser
 * and Remove change the set, and WriteToConfigObject writes the users to ConfigObject.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    internal interface IUserContainer : IEnumerable<IOpcUaUser>
    {
        IOpcUaUser this[string name] { get; }

        int Count { get; }

        IConfigBase ConfigObject { get; set; }

        void WriteToConfigObject();

        void InitializeContainer(IConfigBase configObject,
            IPropertyAdapter userContainerPropertyAdapter, IOpcUaUserFactory opcUaUserFactory);

        void CreateUser(IOpcUaUser user);

        void Remove(IOpcUaUser user);

        /// <summary>
        /// Re-reads the <see cref="IUserContainer" /> in the backend
        /// and updates the user container PropertyAdapter accordingly.
        /// </summary>
        void Refresh();

        /// <summary>
        /// The event carries no arguments, so handlers learn only that the users changed and must
        /// read the container again for details.
        /// </summary>
        event Action OpcUaUsersUpdated;
    }
}
