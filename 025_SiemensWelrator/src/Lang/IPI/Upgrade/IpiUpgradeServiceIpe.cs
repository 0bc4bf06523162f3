using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IPI.File.Model;
using Siemens.Welrator.Lang.IPI.Utilities;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.IPI.Upgrade
{
    /// <summary>
    /// This class adapts the TagTypes after project upgrades from PID
    /// to IPI framework based project.
    /// In the IPI framework (specifically in the Target Communication), the TagTypes, in the
    /// prior framework, where only used in the block converted code (compiled), are extensively
    /// used in the IPI framework. There they are used as templates for the TagInstances defined in the
    /// target communication.
    /// </summary>
    internal class IpiUpgradeServiceIpe : IConvertPhaseHook, ICoreHook, IDlc, IBusinessLogicObjectFactory
    {
        /// <summary>
        /// Major package version at or above which stored type timestamps are already UTC; projects
        /// from any lower major version get the UTC conversion.
        /// </summary>
        private const int IpiPackageVersionMajorV14 = 5;
        private IWorkingContext m_WorkingContext;
        private ICorePersistence m_CorePersistence;
        private ICoreObject m_RootObject;
        /// <summary>
        /// True only when the IpiProjectData root object was found in PostAttach; for Project or
        /// Library roots the convert hook completes immediately without touching any data.
        /// </summary>
        private bool m_IsIpiProjectUpgrade;


        /// <summary>
        /// Indicates the state of the IPI-IPE converter which is used to guarantee 
        /// that the iteration of IConvertPhaseHook.OnConvert is only called from 
        /// one ConvertPhaseHook implementation. 
        /// </summary>
        private enum UpgradeState
        {
            NotRun = 0,
            Converting = 1,
            Completed = 2,
            CompletedWithException = 3
        }

        /// <summary>
        /// Track the state of the conversion (e.g. to avoid running the conversion twice).
        /// </summary>
        private UpgradeState m_UpgradeState = UpgradeState.NotRun;


        #region IConvertPhaseHook
        /// <summary>
        /// Returns false to ask for another hook cycle and true once this hook is done. Cycle 1
        /// only registers, cycle 2 does nothing, and the work runs in the first cycle above 2. Any
        /// call after Completed or CompletedWithException throws.
        /// </summary>
        bool IConvertPhaseHook.OnConvert(IConvertInfo conversionInfo)
        {
            if (conversionInfo == null)
                throw new ArgumentNullException("conversionInfo");

            // CPU-Upgrade performs this separately in its IPE Upgrade
            if (!m_IsIpiProjectUpgrade)
            {
                m_UpgradeState = UpgradeState.Completed;
                return true;
            }

            // The cycle count is read from the root object chosen in PostAttach, so that choice
            // decides which phase numbers this hook sees.
            int currentPhase = conversionInfo.GetAlreadyPassedHookCycle(m_RootObject);
            if (m_UpgradeState == UpgradeState.Completed)
                throw new InvalidOperationException(
                    string.Format("Phase {0}: IPI-IPE convert has already been finished successfully, but the convert hook was called again.", currentPhase));
            if (m_UpgradeState == UpgradeState.CompletedWithException)
                throw new InvalidOperationException(
                            String.Format(
                                "Phase {0}: IPI-IPE convert has already been finished with an exception. Subsequent calls to the convert hook are pointless!",
                                currentPhase));


            // The Converting state set here is the only way into the execution branch, so a hook
            // that first runs after cycle 1 keeps returning false and never converts.
            if (RegistrationPhase(currentPhase))
            {
                m_UpgradeState = UpgradeState.Converting;
                return false;
            }

            // Cycle 2 falls through to return false, which makes the conversion wait at least one
            // more cycle after registration.
            if (ExecutionPhase(currentPhase) && m_UpgradeState == UpgradeState.Converting)
            {
                try
                {
                    RunIpiIpeConvert(conversionInfo);
                    m_UpgradeState = UpgradeState.Completed;
                    return true;
                }
                catch (Exception)
                {
                    // The state is recorded before rethrowing, so any later call fails fast
                    // instead of running the conversion again on partly converted data.
                    m_UpgradeState = UpgradeState.CompletedWithException;
                    throw; // rethrow the exception for logging
                }
            }

            return false;
        }

        private static bool ExecutionPhase(int currentPhase)
        {
            return currentPhase > 2;
        }

        private static bool RegistrationPhase(int currentPhase)
        {
            return currentPhase == 1;
        }


        /// <summary>
        /// Adapts the data model after the project conversion.
        /// <param name="conversionInfo">Conversion information provided by LANG.</param>
        /// </summary>
        private void RunIpiIpeConvert(IConvertInfo conversionInfo)
        {
            IObjectTypeInfo ipiObjectTypeInfo = m_CorePersistence.Meta.GetObjectType(IpiType.TypeId);
            // GetOldVersion and GetNewVersion are read for the package owning IpiType. Both are
            // compared against an empty Version, which is 0.0.
            System.Version fromVersionIpe = conversionInfo.GetOldVersion(ipiObjectTypeInfo);
            System.Version toVersionIpe = conversionInfo.GetNewVersion(ipiObjectTypeInfo);

            // #137987 Version 0.0.0.0 means that the target communication package was neither present
            //         in the project before the conversion nor will it be present in the project after
            //         conversion. Since no data is shared with this not-used package and there is no target
            //         communication after the conversion, we can interrupt the upgrade here.
            System.Version noVersion = new System.Version();
            if (fromVersionIpe == noVersion && toVersionIpe == noVersion)
            {
                return;
            }

            // Only Major is compared. For example, 4.9 is converted and 5.0 is not. A package that
            // appears only after the conversion reports 0.0 as its old version, and so it is
            // converted as well.
            if (fromVersionIpe.Major < IpiPackageVersionMajorV14)
            {
                AdaptIpiTypeObjects();
            }
        }


        /// <summary>
        /// Applies the following conversion adaptions to all TagTypes:
        /// * Modified will be converted to UTC if it is not UTC
        /// * InterfaceModified will be converted to UTC if it is not UTC
        /// </summary>
        private void AdaptIpiTypeObjects()
        {
            // DERIVED also matches subtypes of IpiType, so their timestamps are converted too.
            string queryStr = "SELECT OBJECTS FROM DERIVED(" + IpiType.FullName + ")";

            IQueryExpression iQueryExpression = m_CorePersistence.CreateQuery(queryStr);
            using (ICoreObjectCollection objectCollection = m_CorePersistence.ProjectContext.GetCoreObjectCollection(iQueryExpression, CollectionFlag.Normal))
            {
                if (objectCollection.Count == 0)
                {
                    // skip if there are no IpiTypeobjects
                    return;
                }

                // The lazy sequence is fully enumerated inside the using block; it must not be
                // stored or enumerated after the collection is disposed.
                IEnumerable<IIpiType> ipiTypes = objectCollection.Cast<ICoreObject>().Select(co => co.GetAttributeSet<IIpiType>());
                FixNonUtcTimestampsOfIpiTypeObjects(ipiTypes);
            }
        }

        /// <summary>
        /// Converts timestamps that are not UTC to UTC.
        /// </summary>
        /// <param name="ipiTypeObjectCollection">TagTypes that need re-adjustment</param>
        private void FixNonUtcTimestampsOfIpiTypeObjects(IEnumerable<IIpiType> ipiTypeObjectCollection)
        {
            foreach (IIpiType type in ipiTypeObjectCollection)
            {
                // Both Local and Unspecified kinds are converted. ToUniversalTime treats an
                // Unspecified value as local time, so it shifts by the machine's UTC offset at
                // conversion time.
                if (type.Modified.Kind != DateTimeKind.Utc)
                {
                    type.Modified = type.Modified.ToUniversalTime();
                }

                if (type.InterfaceModified.Kind != DateTimeKind.Utc)
                {
                    type.InterfaceModified = type.InterfaceModified.ToUniversalTime();
                }
            }
        }

        #endregion


        #region IDlc Implementation


        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }


        void IDlc.PostAttach()
        {
            // The persistence service is resolved here rather than in Attach, since other services
            // may not yet be loaded during Attach.
            m_CorePersistence = (ICorePersistence)m_WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");

            IRootObjectCollection rootObjects = m_CorePersistence.RootObjects;
            // Roots are checked in the order IpiProjectData, Project, Library; the first one found
            // becomes the root used for the hook cycle count.
            m_RootObject = rootObjects.GetObject("IpiProjectData", false);
            if (m_RootObject != null)
            {
                m_IsIpiProjectUpgrade = true;
                return;
            }

            m_RootObject = rootObjects.GetObject("Project", false);
            if (m_RootObject != null)
                return;

            m_RootObject = rootObjects.GetObject("Library", false);
            if (m_RootObject == null)
            {
                // Having none of the three roots is treated as an unsupported environment and
                // aborts loading.
                throw new InvalidOperationException(
                    "Unexpected environment in SPL upgrade: No ProjectData, LibraryData or IpiProjectData root object is available.");
            }
        }


        void IDlc.PreDetach()
        {
        }


        void IDlc.Detach()
        {
        }


        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return null;
        }


        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.Ok; }
        }


        string IDlc.ClassName
        {
            get { return this.GetType().Name; }
        }


        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }


        #endregion


        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return null;
        }
    }
}
