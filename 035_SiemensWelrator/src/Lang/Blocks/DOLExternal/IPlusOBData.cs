using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// OB-specific data (+).
    /// </summary>
    [PublicUse]
    public interface IPlusOBData
    {
        /// <summary>
        /// Gets the OB interface kind.
        /// </summary>
        /// <value>The OB interface kind.</value>
        OBInterfaceKind OBInterfaceKind { get; }
        /// <summary>
        /// Gets the OB kind.
        /// </summary>
        /// <value>The OB kind.</value>
        OBKind Kind { get; }

        /// <summary>
        /// Gets the OB type.
        /// </summary>
        /// <value>The OB type.</value>
        IOBType OBType { get; }

        /// <summary>
        /// Gets or sets the process image partition which is used by this OB.
        /// </summary>
        /// <value>
        /// The PI P.
        /// </value>
        uint PIP { get; set; }

        /// <summary>
        /// Sets the default process image partition value for the current ob
        /// OB10-13 => PIP 65
        /// OB20-30 => PIP 2
        /// </summary>
        void SetDefaultPip();

        /// <summary>
        /// Gets the event properties.
        /// </summary>
        /// <value>
        /// The event.
        /// </value>
        /// <remarks> Reading or writing this property actually works only for reading or writing the properties
        /// TD/Period, Offset, Threshold, Priority, Max Buffered Events. </remarks>
        IOBEventBase Event { get;  }
    }
}
