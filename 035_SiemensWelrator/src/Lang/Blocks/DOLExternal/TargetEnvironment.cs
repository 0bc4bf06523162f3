using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Represents block target environments.
    /// </summary>
    [PublicUse]
    public enum TargetEnvironment : byte
    {
        /// <summary>
        /// Offline Project.
        /// </summary>
        OfflineProject,

        /// <summary>
        /// Type Library.
        /// </summary>
        TypeLibrary,

        /// <summary>
        /// Master Copy.
        /// </summary>
        MasterCopy,

        /// <summary>
        /// PlcLib Element in Offline Project.
        /// </summary>
        PlcLibraryOfflineProject,

        /// <summary>
        /// Plc Library.
        /// </summary>
        PlcLibrary,

        /// <summary>
        /// Online Project.
        /// </summary>
        OnlineProject,

        /// <summary>
        /// Life List.
        /// </summary>
        LifeList,

        /// <summary>
        /// Card Reader.
        /// </summary>
        CardReader,
    }
}
