using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    /// <summary>
    /// Decides how much fingerprint data is written for a container, from nothing, through validity
    /// only, to the full algorithm data.
    /// </summary>
    internal enum FingerprintComputeMode
    {
        /// <summary>No data needs to be stored in the SW</summary>
        Nothing,
        /// <summary>Only validity information needs to be stored for this container</summary>
        Invalid,
        /// <summary>
        /// Data according to fingerprint algorithm type
        /// </summary>
        All,
    }

    /// <summary>
    /// Undef is zero and so is the value of an unset field; the other modes must be chosen
    /// explicitly.
    /// </summary>
    public enum FingerprintInfrastructureOperationMode
    {
        /// Undefined, the default operation mode
        Undef = 0,

        /// <summary>Normal mode of operation. Fingerprint containers are created if needed and all functionalities available</summary>
        Standard,

        /// <summary>The CA will not create missing fingerprint containers.
        /// Fingerprint Acting functions, like Updates,  are limited because modifying functions like instance creation are symptomatically disabled (like containers not existing at all).
        /// The DCE will refuse to load the DLLs and so all functions will act as there are no DLL related fingerprint containers.</summary>
        ReadOnly,

        /// <summary>The CA will not create missing fingerprint containers.
        /// Fingerprint Acting functions will act as if the SW is not affected by CA and DCE (e.g. CA always delivers TRUE without a test about it).
        ///  Modification restrictions are canceled. The DCE will refuse to load the DLLs and so all functions will act as there are no DLL related fingerprint containers.</summary>
        UnsupportedContainer
    };

    /// <summary>Interface for kinds of data verifications</summary>
    internal interface IFingerprintAlgorithm: IDisposable
    {
        /// <summary>
        /// Data to be hashed is written to this stream before the hash is computed.
        /// </summary>
        System.IO.Stream Stream { get; }
        /// <summary>
        /// The hash covers what was written to the stream; the object is disposable, so it is
        /// released after use.
        /// </summary>
        byte[] ComputeHash();
    }

    /// <summary>Version contains and exposes a version.</summary>
    internal interface IVersionDescription
    {
        /// <summary>Version value</summary>
        System.Version Version { get; }

        /// <summary>Version value as string</summary>
        string VersionString { get; }
    }

    /// <summary>
    /// Stored as a single byte, matching the byte-typed validity state on the database abstraction.
    /// </summary>
    internal enum ValidityState : byte
    {
        /// <summary>
        /// Zero is the default, so a state that was never set reads as invalid.
        /// </summary>
        Invalid = 0,
        Valid = 1
    };
}
