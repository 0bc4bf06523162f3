/*
 * Implements IVarTableDeletedMessage with no state or members, so an instance carries only its
 * type.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    internal class VarTableDeletedMessage : IVarTableDeletedMessage
    {
        public VarTableDeletedMessage()
        {
        }
    }
}
