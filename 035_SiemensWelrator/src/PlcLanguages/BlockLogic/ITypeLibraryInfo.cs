using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Type Information
    /// </summary>
    [PublicUse]
    public interface ITypeLibraryInfo
    {
        /// <summary>
        /// Flag if block is editable
        /// </summary>
        bool InWork { get; }

        /// <summary>
        /// typename V13
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// version V13
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Returns the version as IVersionObject
        /// </summary>
        IVersionObject VersionObject { get; }
    }
}
