using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Validity, protection and capability state of an object.
    /// </summary>
    [PublicUse]
    public interface IObjectState
    {
        bool IsUserReadOnly { get; }
        ProtectionLevel ProtectionLevel{ get; }
        bool IsSupported { get; }
        bool IsReadOnly { get; }
        bool IsWriteProtected { get; }
        ProjectVersion CompatibilityVersion { get; }
        /// <summary>
        /// The only settable member here; all other state is derived and read-only.
        /// </summary>
        Boolean IsPublished { get; set; }
        bool CanDownload { get; }
        bool CanUpload { get; }
        bool CanUseInProgram { get; }

        /// <summary>
        /// Indicates if the user may perform modifications for the properties
        /// that can be modified. The properties do not only include the real programs but
        /// also the meta information.
        /// </summary>
        bool CanEdit { get; }

        /// <summary>
        /// Contains the reason the object is invalid, if any.
        /// </summary>
        IMessageCell Reason { get; }

        /// <summary>
        /// Invalidates the object state while shortly setting it back to valid.
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Checks the current object state and invalidates it if it has changed, as object
        /// parameters may have an influence on the validity of other dependant objects.
        /// </summary>
        /// <param name="insideUndo">Should be true if called from inside an undo, false otherwise.</param>
        void CheckSupportState(bool insideUndo = false);
    }
}
