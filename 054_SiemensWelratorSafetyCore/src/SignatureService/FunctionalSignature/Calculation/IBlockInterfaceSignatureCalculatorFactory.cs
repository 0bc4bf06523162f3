/*
 * Supplies the collaborators that a block interface signature calculation is built from. Several
 * getters take the calling block interface calculator as an argument. The UDT calculators and
 * calculation data they produce can therefore call back into it while descending into nested
 * members.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IBlockInterfaceSignatureCalculatorFactory
    {
        IBlockInterfaceAccessor GetBlockInterfaceAccessor();

        IDataTypeMapper GetDataTypeMapper();

        /// <summary>
        /// Get data member interface sig calculator for specific interface member
        /// </summary>
        /// <returns></returns>
        ICompileInterfaceMemberInterfaceSignatureCollectorFactory GetDataMemberInterfaceSignatureCalculatorFactory();

        /// <summary>
        /// The checker is bound to a signature type group and the root block; the optional block
        /// argument defaults to null.
        /// </summary>
        IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyChecker(FSignatureTypeGroup fSignatureTypeGroup, IFBlock rootBlock, IFBlock block = null);

        IValueDataCalculator GetValueDataCalculator(FSignatureTypeGroup fSignatureTypeGroup);

        /// <summary>
        /// The start value and definition UDT calculators come from separate getters but share one
        /// interface and the same caller argument.
        /// </summary>
        IUdtInterfaceSignatureCalculator GetUdtInterfaceStartValueSignatureCalculator(IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator);

        IUdtInterfaceSignatureCalculator GetUdtInterfaceDefinitionSignatureCalculator(IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator);

        IBisCalculationData GetBisCalculatorData(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember);

        /// <summary>
        /// The coded variant needs the coded calculator, a children lookup and the coded compile
        /// interface member next to the plain one, matching IBisCalculationDataCoded.
        /// </summary>
        IBisCalculationData GetBisCalculatorDataCoded(IBlockInterfaceSignatureCalculatorInternalCoded blockInterfaceSignatureCalculator, IBisChildrenLookup bisChildrenLookup, IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember, ICompileInterfaceMember compileInterfaceMemberCoded);
    }
}
