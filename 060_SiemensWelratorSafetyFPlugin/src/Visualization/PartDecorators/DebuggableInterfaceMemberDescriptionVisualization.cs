/*
 * Builds member description infos by packing the value type and part entity into a new
 * MemberDescriptionInfo, a new object on every call.
 */
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.Visualization.PartDecorators
{
    internal class DebuggableInterfaceMemberDescriptionVisualization : IInterfaceMemberDescriptionBuild
    {
        public IMemberDescriptionInfo CreateInterfaceMemberPartInfo(InterfaceMemberValueType valueType, string partEntity)
        {
            return new MemberDescriptionInfo(valueType, partEntity);
        }
    }
}
