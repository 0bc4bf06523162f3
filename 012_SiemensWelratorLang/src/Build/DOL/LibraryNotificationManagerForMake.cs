namespace Siemens.Welrator.Lang.Build.DOL
{
    using PlcLanguages.BlockLogic;
    using Automation.ObjectFrame;
    using DOLInternal;
    using System;
    using System.Linq;

    /// <summary>
    /// This class manages consistency events around Library UDT's for MakeLevels.
    /// </summary>
    internal class LibraryNotificationManagerForMake
    {
        private IService m_Service;
        private IMDDServiceFactoryInternal m_MddServiceFactoryInternal;
        internal interface IService
        {
            IMDDServiceFactoryInternal MddServiceFactoryInternal { get; }
            ISplMakeState GetSplMakeStateDomainObject(byte[] coreObjectId);
            ISplMakeDependency GetSplMakeDependencyDomainObject(byte[] coreObjectId);
        }

        public LibraryNotificationManagerForMake(IService service)
        {
            m_Service = service ?? throw new ArgumentNullException(nameof(service));
            // Checked up front because Subscribe and UnSubscribe attach to an event on this
            // factory.
            m_MddServiceFactoryInternal = service.MddServiceFactoryInternal ?? throw new ArgumentException("MddServiceFactoryInternal cannot be null", nameof(service));
        }

        /// <summary>
        /// Subscribes to UserDefinedLibraryTypesUpdated for consistency during OMS Library updates.
        /// </summary>
        internal void Subscribe()
        {
            this.m_MddServiceFactoryInternal.UserDefinedLibraryTypesUpdated += UserDefinedLibraryTypesUpdated;
        }

        /// <summary>
        /// UnSubscribes to UserDefinedLibraryTypesUpdated
        /// </summary>
        internal void UnSubscribe()
        {
            this.m_MddServiceFactoryInternal.UserDefinedLibraryTypesUpdated -= UserDefinedLibraryTypesUpdated;
        }

        /// <summary>
        /// On library type updates, marks the direct dependents of each changed type for
        /// recompiling.
        /// </summary>
        private void UserDefinedLibraryTypesUpdated(object sender, UserDefinedLibraryTypesUpdatedEventArgs userDefinedLibraryTypesUpdatedEventArgs)
        {
            if (userDefinedLibraryTypesUpdatedEventArgs.UpdateBL)
            {
                //OMS consistency triggers of changes made in TIA
                //Since DOL has to recalculate make levels, not needed
                return;
            }

            //The concept here is to change udt make state based on the make state changes of its dependency.
            //The below foreach loops are needed since recursive udt dependency chain should be updated.
            foreach (var eachUpdatedObject in userDefinedLibraryTypesUpdatedEventArgs.UpdatedObjects)
            {
                // Entries with a null list are skipped.
                if (eachUpdatedObject.Value != null)
                {
                    foreach (var updatedList in eachUpdatedObject.Value)
                    {
                        //get iSplMakeDependency domain object for the changed BLObject
                        var updatedObjectId = updatedList.Id.ToByteArray();
                        // Only types whose own interface or externals are pending can change their
                        // dependents.
                        if (IsUpdateObjectValidForDependencyMakeLevelSet(updatedObjectId))
                        {
                            var iSplMakeDependency = this.m_Service.GetSplMakeDependencyDomainObject(updatedObjectId);
                            if (iSplMakeDependency != null)
                            {
                                //for given udt get all dependent udts
                                foreach(var dependencyObject in iSplMakeDependency.DependencyFrom)
                                {
                                    //for each of its dependency update make level
                                    var splMakeState = this.m_Service.GetSplMakeStateDomainObject(dependencyObject.Id.ToArray());

                                    //It is difficult to know the dependency object alone is consistent/compiled
                                    //So we set as externals+interface
                                    //Since the expectated BL consistency stage is only interface
                                    //This will trigger make consistency loop
                                    if (splMakeState != null)
                                    {
                                        splMakeState.MakeLevel = SplMakeLevel.Externals | SplMakeLevel.Interface;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when a make state exists and its level holds Interface or Externals; for
        /// example Externals alone is enough.
        /// </summary>
        private bool IsUpdateObjectValidForDependencyMakeLevelSet(byte[] updatedObjectId)
        {
            var udtMakeStateObject = this.m_Service.GetSplMakeStateDomainObject(updatedObjectId);

            if (udtMakeStateObject == null)
            {
                return false;
            }

            //Here we need to consider two values for makelevel - Interface and Externals
            //If either of them is set, the interface needs to be recalculated for this object,
            //which may change the make level and alter the dependency chain.
            var level = udtMakeStateObject.MakeLevel;
            if (level.HasFlag(SplMakeLevel.Interface) || level.HasFlag(SplMakeLevel.Externals))
            {
                return true;
            }

            return false;
        }
    } 
}
