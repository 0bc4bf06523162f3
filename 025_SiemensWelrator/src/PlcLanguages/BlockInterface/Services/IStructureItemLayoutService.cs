using System;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Services
{
    /// <summary>
    /// A Service providing utilities for IPi Handling of blockinterface operations
    /// </summary>
    public interface IStructureItemLayoutService
    {
        /// <summary>
        /// Gets if using the IPI, the corressponding section of a structure item.
        /// e.g. "static" for non-ancestral items, "parentname" for inherited items or "localstatic" for temp members.
        /// </summary>
        /// <returns>the ipi section</returns>
        String GetRootSection();
    }
}
