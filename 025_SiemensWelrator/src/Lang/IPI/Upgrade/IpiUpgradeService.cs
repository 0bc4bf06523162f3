using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Util;
using Siemens.Welrator.HwConfiguration.IPI.Core.Model;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target;
using Siemens.Welrator.Lang.IPI.Target.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;
using Siemens.Welrator.Lang.IPI.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.CommonServices.IPI.Model;

namespace Siemens.Welrator.Lang.IPI.Upgrade
{

    /// <summary>
    /// Service to upgrade IPI files serialized by Engineering version 15.0 (Framework 3.0)
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class IpiUpgradeService : AbstractDlc, IConvertPhaseHook, ICoreHook, IBusinessLogicObjectFactory
    {
        #region Fields

        /// <summary>
        /// Loaded in OnPostAttach; OnConvert and the convert steps rely on that having happened
        /// first.
        /// </summary>
        private ICorePersistence m_CorePersistence;
        private bool m_IsIpiProjectUpgrade;
        private bool m_IsLibraryUpgrade;
        private ICoreObject m_RootObject;

        /// <summary>
        /// Name of the convert whose finished state gates the IPI convert.
        /// </summary>
        private const string s_ConvertStringOfIecplConvert = "Siemens.Welrator.Lang.NullConvert";
        #endregion

        #region IConvertPhaseHook Members

        public bool OnConvert(IConvertInfo conversionInfo)
        {
            if (conversionInfo == null)
            {
                throw new ArgumentNullException("conversionInfo");
            }

            // Do not handle conversion in IPI project
            if (m_IsIpiProjectUpgrade || m_IsLibraryUpgrade)
            {
                return true;
            }

            // Check for project or library upgrade. In a library upgrade the project root is also available, so
            // the project content will be upgraded twice for a library release.
            // Wait some cycles before we start converting in a project upgrade to have the project object 
            // fully accessible in all conversion hooks to make sure that the convert of in all objects is
            // available.
            if (conversionInfo.GetAlreadyPassedHookCycle(m_RootObject) > 2
                && IECPLConvertFinished(conversionInfo.GetConvertStates()))
            {
                RunIpiConvert(conversionInfo);
                return true;
            }
            return false;
        }

        private static bool IECPLConvertFinished(IConvertStates conversionStates)
        {
            return conversionStates.IsFinished(s_ConvertStringOfIecplConvert);
        }

        private void RunIpiConvert(IConvertInfo conversionInfo)
        {
            // Check if the DotNet Project is already upgraded to a new version
            // IPI support is serialized in version 16.0. So no need for upgrading in a old version.
            var objectType = m_CorePersistence.Meta.GetObjectType(IPIControllerTargetData.TypeId);
            var oldVersion = conversionInfo.GetOldVersion(objectType);
            var newVersion = conversionInfo.GetNewVersion(objectType);
            // Equal defaults for both versions mean no version information, and nothing is
            // converted.
            if (oldVersion == new Version() && newVersion == new Version())
            {
                // No version information available, the model does not change in current v17 release.
                return;
            }

            var query = "SELECT OBJECTS FROM DERIVED(" + IPIControllerTargetData.FullName + ")";
            var queryExpression = m_CorePersistence.CreateQuery(query);
            using (var matchingCoreObjects = m_CorePersistence.ProjectContext.GetCoreObjectCollection(
                queryExpression, CollectionFlag.None))
            {
                // Without controller targets the instance timestamps are not fixed either, because
                // this return skips AdaptIpiTargetInstanceObjects.
                if (matchingCoreObjects.Count == 0)
                {
                    return;
                }
                AdaptIpiTargetInstances(matchingCoreObjects);
            }
            AdaptIpiTargetInstanceObjects();
        }

        private static void AdaptIpiTargetInstances(ICoreObjectCollection coreObjectCollection)
        {
            foreach (ICoreObject coreObj in coreObjectCollection)
            {
                // Targets of another type or with an empty sub-persistence id are skipped.
                if (IsValidIpiControllerTargetForUpgrade(coreObj))
                {
                    // Stored structure items are deleted before the instances are recreated from
                    // the file target.
                    DeleteIpiStructureItems(coreObj);
                    CreateRemainingIpiTargetInstances(coreObj);
                }
            }
        }

        private static bool IsValidIpiControllerTargetForUpgrade(ICoreObject ipiControllerTargetData)
        {
            if (!IsValidType(ipiControllerTargetData))
            {
                return false;
            }

            if (!IsSubPersistenceIdSet(ipiControllerTargetData))
            {
                return false;
            }

            return true;
        }

        private static bool IsValidType(ICoreObject ipiControllerTargetData)
        {
            return ipiControllerTargetData.GetObjectType().IsTypeOf(IPIControllerTargetData.FullName);
        }

        private static bool IsSubPersistenceIdSet(ICoreObject ipiControllerTargetData)
        {
            IPersistenceProxyAttributes proxyAttributes = ipiControllerTargetData.TryGetAttributeSet<IPersistenceProxyAttributes>();

            if (proxyAttributes == null)
            {
                return false;
            }

            // Guid.Empty counts as not set.
            return !proxyAttributes.SubPersistenceId.Equals(Guid.Empty);
        }

        private static void CreateRemainingIpiTargetInstances(ICoreObject ipiControllerTargetData)
        {
            var ipiInstances = GetFileInstanceProxies(ipiControllerTargetData);
            if (ipiInstances == null)
            {
                return;
            }

            foreach (var ipiInstance in ipiInstances)
            {
                // Passing true to GetCoPersistenceInstance for each file instance; the result is
                // discarded, only the side effect is used.
                ipiInstance.GetCoPersistenceInstance(true);
            }
        }

        private static IEnumerable<IIpiInstanceProxy> GetFileInstanceProxies(ICoreObject targetProxy)
        {  
            ICoreObject fileIpiTarget = targetProxy.GetFileTargetFromDeviceProxy();
            IIpiFileAccessService ipiFileAccessService = fileIpiTarget?.GetIpiFileAccessService();
            // Null is returned when there is no file target or no access service; the caller then
            // does nothing.
            return ipiFileAccessService?.GetIpiInstances();
        }

        private static void DeleteIpiStructureItems(ICoreObject ipiControllerTargetData)
        {
            // IncludeDeleted also gathers instances already marked as deleted.
            using (ICoreObjectCollection fileInstances = ipiControllerTargetData.TryGetLinkedObjects(IpiTargetInstance.InRelations.IpiTargetInstances, GetLinkedObjectsFlags.IncludeDeleted))
            {
                if (fileInstances == null)
                {
                    return;
                }

                foreach (ICoreObject fileInstance in fileInstances)
                {
                    using (ICoreObjectCollection ipiStructureItems = fileInstance.TryGetLinkedObjects(IpiTargetInstance.Members, GetLinkedObjectsFlags.IncludeDeleted))
                    {
                        if (ipiStructureItems == null)
                        {
                            // A null item collection skips only this file instance; the remaining
                            // file instances are still processed.
                            continue;
                        }

                        foreach (ICoreObject ipiStructureItem in ipiStructureItems)
                        {
                            ipiStructureItem.Delete();
                        }
                    }
                }
            }
        }

        private void AdaptIpiTargetInstanceObjects()
        {
            var query = "SELECT OBJECTS FROM DERIVED(" + IpiTargetInstance.FullName + ")";
            var queryExpression = m_CorePersistence.CreateQuery(query);
            using (var matchingCoreObjects = m_CorePersistence.ProjectContext.GetCoreObjectCollection(
                queryExpression, CollectionFlag.None))
            {
                if (matchingCoreObjects.Count == 0)
                {
                    return;
                }
                FixNonUtcTimestampsOfIpiTargetInstanceObjects(
                    from core in matchingCoreObjects.Cast<ICoreObject>() select core.GetAttributeSet<IIpiTargetInstance>());
            }
        }

        private static void FixNonUtcTimestampsOfIpiTargetInstanceObjects(IEnumerable<IIpiTargetInstance> ipiTargetInstances)
        {
            foreach (var ipiTargetInstance in ipiTargetInstances)
            {
                // ToUniversalTime treats Unspecified values as local time; an already UTC value is
                // left unchanged.
                if(ipiTargetInstance.Modified.Kind != DateTimeKind.Utc)
                {
                    // The timestamp was incorrectly serialized in a non UTC format and has to be fixed.
                    ipiTargetInstance.Modified = ipiTargetInstance.Modified.ToUniversalTime();
                }
                if (ipiTargetInstance.InterfaceModified.Kind != DateTimeKind.Utc)
                {
                    // The timestamp was incorrectly serialized in a non UTC format and has to be fixed.
                    ipiTargetInstance.InterfaceModified = ipiTargetInstance.InterfaceModified.ToUniversalTime();
                }
            }
        }

        #endregion

        #region AbstractDlc Members

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            m_CorePersistence = (ICorePersistence)WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            // Get root persistence
            var rootObjects = m_CorePersistence.RootObjects;
            // The root is looked up as Project, then Library, then IpiProjectData; the first one
            // found decides the upgrade kind.
            m_RootObject = rootObjects.GetObject("Project", false);
            
            if (m_RootObject == null)
            {
                m_RootObject = rootObjects.GetObject("Library", false);
                if (m_RootObject != null)
                {
                    // V14/WELRATOR lib - there is no IPIProjectData and IPI can be ignored for this upgrade.
                    m_IsLibraryUpgrade = true;
                }
                else
                {
                    // in theory a normal .AP11 is openend in V18 or greater. In this case
                    // the "ProjectData" is used (s. above). In any other case the library AS/group
                    // (also called ".AP"/"Blub.AP" file/folder tuple)
                    // is opened as root and the "LibraryData" will be used (s. above). 
                    // Now we are in the situation that the "IpiProjectData" is opened
                    // or we are in trouble because a new version has been introduced
                    m_IsIpiProjectUpgrade = rootObjects.GetObject("IpiProjectData", false) != null;
                    // Any other root throws, which stops attaching this service.
                    if (!m_IsIpiProjectUpgrade)
                    {
                        // This is not supported by this class
                        throw new InvalidOperationException("Unexpected environment in SPL upgrade: No ProjectData, LibraryData or IpiProjectData root object is available.");
                    }
                }
            }
        }

        #endregion

        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // Always null: this factory creates no business logic objects.
            return null;
        }
    }
}
