using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    /// <summary>
    /// Takes care of adding, changing and removing driver blocks related to a periphery object.
    /// </summary>
    internal interface IPeripheryBlocksUpdate : IDisposable
    {
        /// <summary>
        /// Adds, changes and removes driver blocks for the given modules.
        /// </summary>
        bool Update(IEnumerable<IFModule> modules, bool isSoftwareCompile);
    }
}
