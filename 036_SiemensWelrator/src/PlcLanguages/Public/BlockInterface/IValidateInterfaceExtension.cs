using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Allows block interface extension to perform specific 
    /// interface verification before compiling.
    /// </summary>
    public interface IValidateInterfaceExtension : IValidationExtension
    {
        /// <summary>
        /// Validates the BlockInterface.
        /// </summary>
        /// <param name="makeMode">make mode is done or rebuild</param>
        /// <param name="clientSpecificErrorInformation">adds client specific status information for each affected member</param>
        /// <returns>Empty if valid, otherwise a list of non-qualifying members.</returns>
        IEnumerable<ClientInfo> ValidateInterface(MakeMode makeMode, out PEDictionary<MemberID, ClientInfo> clientSpecificErrorInformation);
    }
}
