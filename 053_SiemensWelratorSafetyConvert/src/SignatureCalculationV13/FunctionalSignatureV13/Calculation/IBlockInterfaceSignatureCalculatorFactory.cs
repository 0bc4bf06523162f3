/*
 * Supplies the helpers that V13 block interface signature calculation needs. These are interface
 * access, member collection, relevancy checking, value data per signature group, and UDT
 * start-value and definition calculators.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IBlockInterfaceSignatureCalculatorFactory
    {
        IBlockInterfaceAccessor GetBlockInterfaceAccessor();
         ICompileInterfaceMemberInterfaceSignatureCollectorFactory GetDataMemberInterfaceSignatureCalculatorFactory();
        /// <summary>
        /// The block parameter defaults to null when only the root block is given.
        /// </summary>
        IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyChecker(Siemens.Welrator.Safety.Interface.FOM.IFBlock rootBlock, Siemens.Welrator.Safety.Interface.FOM.IFBlock block = null);
        IValueDataCalculator GetValueDataCalculator(FSignatureTypeGroup fSignatureTypeGroup);

        /// <summary>
        /// Both UDT calculators are built around a block interface calculator supplied by the
        /// caller.
        /// </summary>
        IUdtInterfaceSignatureCalculator GetUdtInterfaceStartValueSignatureCalculator(
            IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator);

        IUdtInterfaceSignatureCalculator GetUdtInterfaceDefinitionSignatureCalculator(
            IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator);
    }
}
