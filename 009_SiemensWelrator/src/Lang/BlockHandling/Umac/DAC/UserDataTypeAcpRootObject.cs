/*
 * Supplies ACP root objects for user data types. Core objects that are not UserTypeData raise
 * ArgumentException; all others get a BusinessLogicObject that builds the root id on demand. The
 * subtype here comes from the fail-safe check, not from the core attributes, so the id is either
 * "Siemens.Simatic.Lang.UDT.Safety" or plain "Siemens.Simatic.Lang.UDT".
 */
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.BlockHandling.Umac.DAC
{
    internal class UserDataTypeAcpRootObject : IBusinessLogicObjectFactory
    {
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject acpRootCoreObject, int serviceCookie)
        {
            if (acpRootCoreObject.IsTypeOf<Siemens.Welrator.Lang.Model.Blocks.UserTypeData>())
            {
                // The core object is captured, so the fail-safe check runs at request time.
                // serviceCookie is not used.
                return new BusinessLogicObject(() => GetAcpRootObject(acpRootCoreObject));
            }

            throw new ArgumentException($"{GetType().FullName} does not know how to provide AcpRootObject for CoreObject {acpRootCoreObject}");
        }

        private IAcpRootObjectProvider GetAcpRootObject(ICoreObject acpRootCoreObject)
        {
            var acpRootId = "Siemens.Simatic.Lang.UDT";
            var subType = GetSubType(acpRootCoreObject);
            if (!string.IsNullOrEmpty(subType))
            {
                acpRootId += "." + subType;
            }

            return AcpRootObjectProviderFactory.Create(new AcpRootObject(acpRootId));
        }

        private string GetSubType(ICoreObject acpRootCoreObject)
        {
            // For a non-fail-safe type this returns an empty string, which makes GetAcpRootObject
            // skip the suffix.
            if (acpRootCoreObject.IsFailSafeUDT())
            {
                return "Safety";
            }

            return string.Empty;
        }
    }
}
