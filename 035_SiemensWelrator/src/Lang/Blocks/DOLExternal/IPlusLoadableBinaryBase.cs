using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// LBIN (Loadable Binary) abstraction for HighSpeed Cpus (S7+)
    /// </summary>
    [PublicUse]
    public interface IPlusLoadableBinaryBase : IBaseLoadableBinary
    {
        /// <summary>
        /// Sets the OMSP structure data.
        /// </summary>
        /// <param name="omspStructData">Specific structure data for OMSP based cpu's.</param>
        /// <returns>true, if structure data have been set, otherwise false.</returns>
        bool SetOmspStructData(List<byte[]> omspStructData);

        /// <summary>
        /// Gets the OMSP structure data.
        /// </summary>
        /// <returns>Specific structure data for OMSP based cpu's</returns>
        List<byte[]> GetOmspStructData();

        /// <summary>
        /// Gets or sets the work memory required after downloading this block.
        /// </summary>
        /// <value>The work memory required.</value>
        long WorkMemoryRequired { get; set; }

        /// <summary>
        /// Gets or sets the load memory required.
        /// </summary>
        /// <value>The load memory required.</value>
        long LoadMemoryRequired { get; set; }

        /// <summary>
        /// Gets or sets the last time the binary has been downloaded to a cpu.
        /// </summary>
        /// <value>The download time.</value>
        DateTime DownloadTime { get; set; }    
    }
}
