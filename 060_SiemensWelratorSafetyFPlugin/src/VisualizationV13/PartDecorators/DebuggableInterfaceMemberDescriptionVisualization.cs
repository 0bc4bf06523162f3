using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13.PartDecorators
{
    /// <summary>
    /// Builds description infos for interface members that are shown in debug visualization.
    /// </summary>
    internal class DebuggableInterfaceMemberDescriptionVisualization : IInterfaceMemberDescriptionBuild
    {
        /// <summary>
        /// Each call returns a new description info that only carries the value type and entity
        /// text passed in.
        /// </summary>
        public IMemberDescriptionInfo CreateInterfaceMemberPartInfo(InterfaceMemberValueType valueType, string partEntity)
        {
            return new MemberDescriptionInfo(valueType, partEntity);
        }
    }
}
