using System;
using Siemens.Welrator.Safety.Interface.KnowHow.IecpTranslator;
using Siemens.Welrator.Safety.Interface.Management.Storage;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Specialized FBlock methods.
    /// </summary>
    public interface IFLibraryBlock : ILibraryBlock, IFBlockExtension
    {
        /// <summary>
        /// Returns the name of the library part that is being referenced. Valid inside parent library context.
        /// Note that it will also return the content of OriginalPartName, when the value is not set.
        /// </summary>
        string LibraryPartDisplayName { get; }

        /// <summary>
        /// Originally this just returned true. It was a lazy implementation, but was working, as long as
        /// the different implementations were not capsulated into different classes.
        /// </summary>
        bool HasSourceType { get; }

        /// <summary>
        /// Originally this just returned true. It was a lazy implementation, but was working, as long as
        /// the different implementations were not capsulated into different classes.
        /// </summary>
        bool HasDestinationType { get; }

        /// <summary>
        /// Type of the function source code that is connected with the library block.
        /// </summary>
        TypeClass SourceType { get; }

        /// <summary>
        /// Type of the function destination code that is connected with the library block.
        /// </summary>
        TypeClass DestinationType { get; }

        /// <summary>
        /// Provides access to the name of the original block as stored in the library.
        /// </summary>
        string OriginalPartName { get; }

        /// <summary>
        /// Returns the fblock that is located in the safety lib belonging to the current lib context.
        /// If not found returns null.
        /// </summary>
        IOfflineBlockBase GetFomBlockInProjectLib();

        /// <summary>
        /// Access to fPLC_flavour class instance
        /// </summary>
        IFailsafeLibraryInstruction GetFailsafeLibraryInstruction();
    }
}
