using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Represents the safety editor mode that defines the operation mode of the safety program
    /// </summary>
    public enum FailsafeEditorMode
    {
        /// <summary>
        /// In this mode the user can program "normally"
        /// </summary>
        Normal,

        /// <summary>
        /// In this mode the user can't work normally on the safety program
        /// In case of a lifelist the safety program is only for info purpose available
        /// </summary>
        LifeList,

        /// <summary>
        /// In this mode the user can't work normally on the safety program
        /// In case of a reference project the safety program is only for info purpose available
        /// </summary>
        ReferenceProject,

        /// <summary>
        /// Unknown - SymConnector or PlcIDatabaseExt couldn't be located
        /// </summary>
        Unknown
    };
}
