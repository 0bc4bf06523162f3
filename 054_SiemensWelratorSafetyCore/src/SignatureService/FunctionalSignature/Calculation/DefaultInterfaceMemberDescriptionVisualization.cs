/*
 * Description build used when no debug info is wanted: for any value type and part it returns the
 * shared MemberDescriptionInfo.Empty instance.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class DefaultInterfaceMemberDescriptionVisualization : IInterfaceMemberDescriptionBuild
    {
        public IMemberDescriptionInfo CreateInterfaceMemberPartInfo(InterfaceMemberValueType valueType, string partEntity)
        {
            return MemberDescriptionInfo.Empty;
        }
    }
}
