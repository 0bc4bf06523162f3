/*
 * Describes an offline CPU that is also a programmable device. Its online counterpart and its tag
 * table folder are each paired with a Has flag.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents an offline CPU.
    /// </summary>
    public interface IUnspecificCpu : ICpuBase, IProgrammableDevice
    {
        IUnspecificOnlineCpu OnlineCpu { get; }

        bool HasOnlineCpu { get; }

        ITagtableFolder TagtableFolder { get; }

        bool HasTagtableFolder { get; }

        /// <summary>
        /// blockclasses defaults to null, so callers may leave the filter out.
        /// </summary>
        IEnumerable<IFObject> SoftwareObjects(BlockClass[] blockclasses = null);

        string OrderNumber { get; }
    }
}
