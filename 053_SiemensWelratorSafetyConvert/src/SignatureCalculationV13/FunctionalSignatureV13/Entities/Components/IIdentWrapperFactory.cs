/*
 * Builds surrogate ident wrappers, one kind for an accessed system block and one kind for a label
 * name.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IIdentWrapperFactory
    {
        IIdentWrapper GetIdentWrapperSurrogateForSystemBlock(IFBlock accessedBlock);

        IIdentWrapper GetIdentWrapperSurrogateForLabel(string labelName);
    }
}
