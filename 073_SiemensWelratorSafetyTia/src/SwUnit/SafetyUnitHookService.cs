/*
 * Guards a safety software unit's core object against copy and delete, and passes clipboard work
 * through to that core object. A unit counts as a safety unit when it is a safety host but not a
 * system library blocks host. Copying or deleting such a unit is refused, with two exceptions:
 * copying is allowed when the copy context reports the source's target as a source object, and
 * deleting is allowed once the target is deleted or being deleted. Cut is never allowed.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Tia.SwUnit
{
    internal class SafetyUnitHookService : IBusinessLogicObject, IServiceProvider, IClipboardSource, ICanDeleteHook, ICoreHook, ICanCopyHook
    {
        private readonly IClipboardSource m_ClipboardSource;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ISwUnit m_SwUnit;

        internal SafetyUnitHookService(ISwUnit swUnit, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_SwUnit = swUnit;
            CoreObject = swUnit.ExtractEncapsulatedCoreObject();
            m_FailsafeObjectFactory = failsafeObjectFactory;
            // The cast throws if the core object does not implement IClipboardSource, so the hook
            // cannot be built for such an object.
            m_ClipboardSource = (IClipboardSource)CoreObject;
        }

        #region IBusinessLogicObject member

        public ICoreObject CoreObject { get; set; }

        #endregion

        #region ICanCopyHook Members

        public bool CanCut => false;


        /// <summary>
        /// Tests the unit this hook was built for, while OnCanCopy tests the object passed in.
        /// </summary>
        public bool CanCopy => !IsSafetySwUnit(m_SwUnit);

        #endregion

        public DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
        {
            return m_ClipboardSource.DoBeginDrag(formatterCache);
        }

        /// <summary>
        /// Answers only for the three hook interfaces, all served by this same instance, and
        /// returns null for any other type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType != typeof(IClipboardSource) &&
                serviceType != typeof(ICanDeleteHook) &&
                serviceType != typeof(ICanCopyHook))
            {
                return null;
            }

            return this;
        }

        public bool OnCanCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject,
            ICopyContext copyContext)
        {
            if (sourceObject == null)
            {
                throw new ArgumentNullException(nameof(sourceObject));
            }

            if (targetObject == null)
            {
                throw new ArgumentNullException(nameof(targetObject));
            }

            if (copyContext == null)
            {
                throw new ArgumentNullException(nameof(copyContext));
            }

            // Copy is allowed when either test passes. A source from which no failsafe ISwUnit can
            // be made counts as not a safety unit, so it may be copied.
            if (copyContext.IsSourceObject(sourceObject.GetTarget()) || !IsSafetySwUnit(sourceObject))
            {
                return true;
            }

            return false;
        }

        public bool OnCanDelete(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
            if (objectToDelete == null)
            {
                throw new ArgumentNullException(nameof(objectToDelete));
            }

            return CanBeDeleted(objectToDelete);
        }

        public void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {
            m_ClipboardSource.ProvideCopyData(formatterCache, byRef);
        }

        public void ProvideCutData(IFormatterCache formatterCache, bool byRef)
        {
            m_ClipboardSource.ProvideCutData(formatterCache, byRef);
        }

        private bool CanBeDeleted(ICoreObject objectToDelete)
        {
            // A safety unit whose target is already deleted or being deleted may still be deleted,
            // and otherwise only objects that are not safety units may be.
            return objectToDelete.GetTarget().IsDeleted || objectToDelete.GetTarget().IsDeleting ||
                   !IsSafetySwUnit(objectToDelete);
        }

        private bool IsSafetySwUnit(ICoreObject co)
        {
            // Objects for which TryCreate fails are treated as not safety units.
            return m_FailsafeObjectFactory.TryCreate(co, out ISwUnit swUnit) && IsSafetySwUnit(swUnit);
        }

        private bool IsSafetySwUnit(ISwUnit swUnit)
        {
            return swUnit.IsSafetyHost
                   && !swUnit.IsSystemLibraryBlocksHost;
        }
    }
}
