using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories
{
    /// <summary>
    /// The business logic factory of software units, under the id that 035's SwUnit and 036's service container load it by: a
    /// controller target that holds a program units folder (a PLC with software units) gets one unit manager, kept while the
    /// target lives, whose units are its default unit (the target's program) and the units of the folder; a unit of the folder
    /// gets its unit. Other services of units (code elements, accessibility checks, online caches) are created by none here.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Lang.ProgUnit.BusinessLogicFactories.ServiceFactory")]
    internal sealed class ServiceFactory : DlcBase, ISplSwUnitServiceFactory
    {
        const string ProgramUnitsFolder = "ProgramUnitsFolder";

        readonly ConditionalWeakTable<ICoreObject, SplSwUnitManager> m_Managers = new ConditionalWeakTable<ICoreObject, SplSwUnitManager>();

        public T GetService<T>(ICoreObject coreObject) where T : class, DOLExternal.ISwUnitBase => GetSplUnitService<T>(coreObject);

        public T GetSplUnitService<T>(ICoreObject coreObject) where T : class, DOLExternal.ISwUnitBase
        {
            if (coreObject == null || coreObject.IsDeleted)
            {
                return null;
            }
            if (typeof(T).IsAssignableFrom(typeof(SplSwUnitManager)))
            {
                return Manager(coreObject) as T;
            }
            if (typeof(T).IsAssignableFrom(typeof(SplSwUnit)) && coreObject.IsTypeOf(Model.ProgUnit.UnitData.FullName))
            {
                return Manager(coreObject.GetTarget())?.FindUnit(coreObject) as T;
            }
            return null;
        }

        public bool CanCreateBusinessLogic<T>(ICoreObject coreObject)
        {
            return coreObject != null && (typeof(T).IsAssignableFrom(typeof(SplSwUnitManager)) ? Manager(coreObject) != null
                : typeof(T).IsAssignableFrom(typeof(SplSwUnit)) && coreObject.IsTypeOf(Model.ProgUnit.UnitData.FullName));
        }

        /// <summary>The units here are objects of the project, complete as they are read: there is nothing to initialize.</summary>
        public void InitializeIncompleteObjectHandling(ICoreObject controllerTarget, bool useUncachedMddProperties = false)
        {
        }

        public ISplSwUnitNotificationProvider NotificationProvider => throw new NotSupportedException("no notifications of software units are served");

        /// <summary>The manager of a controller target that holds a program units folder; null for any other object.</summary>
        SplSwUnitManager Manager(ICoreObject target)
        {
            if (target == null || !target.IsTypeOf(ControllerTargetData.FullName))
            {
                return null;
            }
            ICoreObject folder = null;
            foreach (ICoreObject child in target.GetLinkedObjects(FolderParentData.Folders))
            {
                if (child.IsTypeOf(FolderData.FullName) && child.GetCoreSubtype() == ProgramUnitsFolder)
                {
                    folder = child;
                }
            }
            return folder == null ? null : m_Managers.GetValue(target, t => new SplSwUnitManager(t, folder));
        }
    }
}
