/*
 * Creates a VatServiceXRefOwner for a given core object, and only through the explicitly
 * implemented IXRefOwnerFactory interface. A null object or an object not of the VarTableData type
 * is rejected here before construction, and the owner's constructor repeats the same checks.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.VatService.Consistency.XRef
{
    /// <summary>
    /// VatService implementation of the interface IXRefOwnerFactory. Creates an XRefOwner for the given CoreObject..
    /// </summary>
    /// <version>V5</version>
    /// <since>V5</since>
    public class VatServiceXRefOwnerFactory : DlcBase, IXRefOwnerFactory
    {
        IXRefOwner IXRefOwnerFactory.CreateXRefOwner(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Throws ArgumentException instead of returning null, so callers never receive a
            // missing owner.
            if (!coreObject.IsTypeOf(VarTableData.FullName))
            {
                throw new ArgumentException("Invalid object used for initialization. Type '" + coreObject.GetType() + "' cannot be handled by VatServiceXRefOwnerFactory.", "coreObject");
            }

            return new VatServiceXRefOwner(coreObject);
        }
    }
}
