/*
 * Cover block accessor extending the block accessor with its direction, its diverse F-module, and
 * a partner cover of the same accessor type.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public interface ICoverBlockInfoAccessor : IBlockInfoAccessor
    {
        DirectionType GetDirectionType();
        IDiverseFModule GetModule();
        ICoverBlockInfoAccessor GetPartnerCover();
    }
}
