/*
 * Contract for collecting a data member's contribution to an interface signature into a
 * caller-supplied ValueDatas container rather than returning a value; IsOfCombinedType lets
 * callers tell collector kinds apart.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IDataMemberInterfaceSignatureCollector
    {
        bool IsOfCombinedType { get; }
        /// <summary>
        /// interfacePos gives the member's position, and the relevancy checker with
        /// onlyExplicitValue governs what is collected; results are only visible through
        /// valueDatas.
        /// </summary>
        void CollectForInterfaceSignature(IFDataMember fDataMember, ICompileInterfaceMember compileInterfaceMember, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValue, ValueDatas valueDatas);
    }
}
