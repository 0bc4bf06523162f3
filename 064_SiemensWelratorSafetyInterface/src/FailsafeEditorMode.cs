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
        Unknown,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Deleted = 4,
        DiagnosisReadonly = 5,
        FSO = 6,
        Offline = 7,
        OfflineEditor = 8,
        OfflineEditorOfOnlinePlc = 9,
        Online = 10,
        OnlineAndOfflineEditor = 11,
        OnlineEditor = 12,
        OnlineReadOnly = 13,
        ScopeLifeList = 14,
        Monitoring = 15,
        ReferenceProjectEditing = 16,
    };
}
