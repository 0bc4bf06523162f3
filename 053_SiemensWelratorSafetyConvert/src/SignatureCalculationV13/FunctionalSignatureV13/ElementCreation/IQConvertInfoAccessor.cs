/*
 * Looks up QConvertInfo for a diverse F channel using the Try pattern; false means nothing is
 * known for it.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IQConvertInfoAccessor
    {
        bool TryGetQConvertInfoFor(IDiverseFChannel diverseFChannel, out QConvertInfo qConvertInfo);
    }
}
