/*
 * Supplies the ACP root object for document handles. Only DocumentHandleData core objects are
 * accepted, and any other type raises ArgumentException. Unlike the block factories, this one uses
 * a fixed root id and ignores any subtype.
 */
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.Lang.BlockHandling.Umac.DAC
{
    public class DocumentAcpRootObject : IBusinessLogicObjectFactory
    {
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject acpRootCoreObject, int serviceCookie)
        {
            if (acpRootCoreObject.IsTypeOf<Siemens.Welrator.Lang.Model.Documents.DocumentHandleData>())
            {
                // The lambda does not capture the core object, so each provider request builds a
                // fresh root object with the same id.
                return new BusinessLogicObject(() => GetAcpRootObject());
            }

            throw new ArgumentException($"{GetType().FullName} does not know how to provide AcpRootObject for CoreObject {acpRootCoreObject}");
        }

        private IAcpRootObjectProvider GetAcpRootObject()
        {
            var acpRootId = "Siemens.Simatic.Lang.Documents.UI.Browsables.DocumentBrowsableTypeInfo";

            return AcpRootObjectProviderFactory.Create(new AcpRootObject(acpRootId));
        }
    }
}
