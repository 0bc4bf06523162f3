/*
 * Business logic service for instruction proxy objects. It creates an
 * InstructionProxyBusinessLogic for each core object that is not deleted, and it hooks creation
 * and copying. OnCreate links a new proxy to the instruction passed as the custom initializer, and
 * OnCopy removes a copied proxy whose link did not survive the copy.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.InstructionProxyBL
{
    /// <summary>
    /// Business logic object service for the ECPL instruction proxy
    /// </summary>
    internal sealed class InstructionProxyService
        : BusinessLogicDlc, ICopyHook, ICoreHook, ICreateHook
    {
        public static void CheckAndDeleteInstructionProxy(ICoreObject proxyObject)
        {
            if (!proxyObject.IsTypeOf(typeof(IECPLInstructionProxyData)))
                return;

            // Besides being of the proxy type, an object is deleted only if it has no
            // IsDerivedFrom link, is not a TRef, and is neither deleted nor in the middle of
            // deletion, so repeated calls do not delete it twice.
            bool isProxyObjectWithoutTarget = !proxyObject.HasLinks(Automation.ObjectFrame.CoreObject.IsDerivedFrom);

            if (isProxyObjectWithoutTarget && !proxyObject.IsTRef && !(proxyObject.IsDeleted || proxyObject.IsDeleting))
                proxyObject.Delete();
        }

        protected override Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            // Deleted objects get no business logic object; null is returned instead.
            if (coreObject.IsDeleted)
                return null;

            return new InstructionProxyBusinessLogic(coreObject, serviceCookie);
        }

        void ICopyHook.OnCopy(Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            if (sourceObject == null)
                throw new ArgumentNullException("sourceObject");
            if (copyContext == null)
                throw new ArgumentNullException("copyContext");

            // If the instruction the source proxy points to was copied in the same operation, the
            // copied proxy is kept. Otherwise the copy is checked and deleted if it ended up
            // without a target.
            ICoreObject source = sourceObject.GetTarget();
            if ((source != null) && (copyContext.GetCopy(source) != null))
                return;

            CheckAndDeleteInstructionProxy(targetObject);
        }

        void ICreateHook.OnCreate(ICoreObject createdObject, object customInitializer)
        {
            if (createdObject == null)
                throw new ArgumentNullException("createdObject");

            // Without an ICoreObject initializer the proxy is created unlinked.
            var targetInstructionData = customInitializer as ICoreObject;
            if (targetInstructionData != null)
            {
                createdObject.AddLink(Automation.ObjectFrame.CoreObject.IsDerivedFrom, targetInstructionData);
            }
        }
    }
}
