/*
 * Supplies ACP root objects for data blocks. Core objects other than data block data raise
 * ArgumentException; all others get a BusinessLogicObject that builds the root id when the
 * provider is requested. The id is "Siemens.Simatic.Lang.DataBlock", with the core object's
 * Subtype appended after a dot when that subtype is non-empty.
 */
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.Lang.BlockHandling.Umac.DAC
{
    internal class DataBlockAcpRootObject : IBusinessLogicObjectFactory
    {
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject acpRootCoreObject, int serviceCookie)
        {
            if (acpRootCoreObject.IsTypeOf<Siemens.Welrator.Lang.Model.Blocks.DataBlockData>())
            {
                // The closure captures the core object, so Subtype is read at request time, not at
                // creation. serviceCookie is not used.
                return new BusinessLogicObject(() => GetAcpRootObject(acpRootCoreObject));
            }

            throw new ArgumentException($"{GetType().FullName} does not know how to provide AcpRootObject for CoreObject {acpRootCoreObject}");
        }

        private IAcpRootObjectProvider GetAcpRootObject(ICoreObject acpRootCoreObject)
        {
            var acpRootId = "Siemens.Simatic.Lang.DataBlock";
            var subType = GetSubType(acpRootCoreObject);
            // Example: subtype "X" gives "Siemens.Simatic.Lang.DataBlock.X", while a null or empty
            // subtype keeps the base id.
            if(!string.IsNullOrEmpty(subType))
            {
                acpRootId += "." + subType;
            }

            return AcpRootObjectProviderFactory.Create(new AcpRootObject(acpRootId));
        }

        private string GetSubType(ICoreObject acpRootCoreObject)
        {
            return acpRootCoreObject.GetAttributeSet<ICoreAttributes>().Subtype;
        }
    }
}
