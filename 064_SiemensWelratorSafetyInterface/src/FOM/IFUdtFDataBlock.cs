using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>Public API interface for representing UDT instances in the failsafe FC/FB/UDT framework
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IFUdtFDataBlock : IFDataBlock
    {
        /// <summary>
        /// Check if UDT is set
        /// </summary>
        bool HasFUdt { get; }

        /// <summary>
        /// Gets the UDT.
        /// </summary>
        /// <value>The UDT.</value>
        IUdt FUdt { get; }
    }
}
