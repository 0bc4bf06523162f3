using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// A nice and small class containing all relevant information for an interface value
    /// </summary>
    class MemberDescriptionInfo : IMemberDescriptionInfo
    {
        public InterfaceMemberValueType  InterfaceMemberValueType { get; }

        public string InfoData { get; }

        /// <summary>
        /// Shared placeholder with type Unknown and empty info. It must stay immutable because it
        /// is shared.
        /// </summary>
        public static readonly MemberDescriptionInfo Empty = new MemberDescriptionInfo(InterfaceMemberValueType.Unknown, string.Empty);
        public MemberDescriptionInfo(InterfaceMemberValueType interfaceMemberValueType, string infoData)
        {
            InterfaceMemberValueType = interfaceMemberValueType;
            InfoData = infoData;          
        }
    }
}
