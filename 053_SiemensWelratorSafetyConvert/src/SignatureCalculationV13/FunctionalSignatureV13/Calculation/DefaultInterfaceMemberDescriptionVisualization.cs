using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// default visualization that does nothing but returning empty strings
    /// </summary>
    internal class DefaultInterfaceMemberDescriptionVisualization : IInterfaceMemberDescriptionBuild
    {
        /// <summary>
        /// Creates the member info
        /// </summary>
        /// <param name="valueType">InterfaceMemberValueType</param>
        /// <param name="partEntity">Part name</param>
        public IMemberDescriptionInfo CreateInterfaceMemberPartInfo(InterfaceMemberValueType valueType, string partEntity)
        {
            // Always returns the same shared Empty instance, so descriptions hold no information
            // when debug info is off.
            return MemberDescriptionInfo.Empty;
        }
    }
}
