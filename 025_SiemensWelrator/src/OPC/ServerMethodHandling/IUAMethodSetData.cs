using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    /// <summary>
    /// Provide user defined data for UAMethod export
    /// </summary>
    internal interface IUAMethodSetData
    {
        /// <summary>
        /// Set a variable to be exported.
        /// </summary>
        /// <param name="uamType">see <see cref="ServerMethodVariableType"/></param>
        bool AddMethodVariable(IStructureItem uamVariable, ServerMethodVariableType uamType);
    }

    /// <summary>
    /// UAMethod member types.
    /// </summary>
    public enum ServerMethodVariableType
    {
        /// <summary>
        /// The Pre variable.
        /// </summary>
        Pre,
        /// <summary>
        /// The Post variable.
        /// </summary>
        Post,
        /// <summary>
        /// The UAMethod_InParameters variable.
        /// </summary>
        InParameter,
        /// <summary>
        /// The UAMethod_OutParameters variable.
        /// </summary>
        OutParameter
    }
}
