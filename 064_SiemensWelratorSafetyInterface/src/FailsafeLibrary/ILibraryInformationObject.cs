using Siemens.Welrator.HwConfiguration.FHwcn.F;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Base interface for all library information objects.
    /// </summary>
    internal interface ILibraryInformationObject
    {
        /// <summary>
        /// Gets the FCpu this library information is for. (Due to different failsafe system libraries in offline and in online
        /// we need to differ, sigh).
        /// </summary>
        Siemens.Welrator.Safety.Interface.FOM.IFCpu FCpu { get; }
    }

    /// <summary>
    /// Callers should check IsValid before asking for a core object, because some descriptors get
    /// no answer.
    /// </summary>
    internal interface ILibraryInformationObjectWithInvalidGettingCoreObject
    {
        /// <summary>
        /// For some library descriptors the safety system does not answer to getting Core object.
        /// </summary>
        bool IsValid();
    }
}
