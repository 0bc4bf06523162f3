using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents an Alarm reference
    /// </summary>
    [PublicUse]
    public interface IAlarm :IConstant
    {
        /// <summary>
        /// Gets name of the BlockParameterInfo.
        /// </summary>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "GET_BlockParameterInfoName", UseCaseDescription = "As a client I will get the name of the BlockParameterInfo.",
            Requirement = "IAlarm_Data", RequirementDescription = "Data to represent a Alarm ident.")]
        string BlockParameterInfoName { get; }

        /// <summary>
        /// Gets ref id of alarm AufDB or MultInstAccess if FB is used as Multi instance.
        /// </summary>
        /// <value>
        /// InstanceRefID to AufDB/MultInstAccess
        /// </value>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "GET_InstanceRefID", UseCaseDescription = "As a client I will get the RefId to alarm AufDB or MultInstAccess if FB is used as Multi instance.",
            Requirement = "IAlarm_Data", RequirementDescription = "Data to represent a Alarm ident.")]
        int InstanceRefID { get; }
    }
}
