using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{  
    /// <summary>
    /// Gathers the values of one data member, and of its children, into the value data of an
    /// interface signature.
    /// </summary>
    internal interface IDataMemberInterfaceSignatureCollector
    {
        /// <summary>
        /// Indicates if udt type is composed of other udt's
        /// </summary>
        bool IsOfCombinedType { get; }

        /// <summary>
        /// IInterfaceMember.ProgramFileInterfaceMemberSection from FDataMember 
        /// or value from IInterfaceMember.ProgramFileInterfaceMemberPos + interfacePos from root udt (only relevant for udt's which are root into a db)
        /// </summary>
        /// <param name="interfacePos"> to add up - only relevant for udt's which are root into a db or we need blockstruct values</param>
        /// <param name="interfaceMemberRelevancyChecker">checker if data type matches current signature type </param>
        /// /// <param name="onlyExplicitValue">values will be stored in valueDatas also if they are default values </param>
        /// <param name="valueDatas">initial values which will be added</param>
        void CollectForInterfaceSignature(IBisCalculationData bisCalculationData, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValue, ValueDatas valueDatas);
    }
}
