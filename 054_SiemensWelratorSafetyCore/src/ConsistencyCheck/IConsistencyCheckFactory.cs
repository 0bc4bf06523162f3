/*
 * Declares a factory that builds consistency check objects for a given CPU, either the general
 * check or the before-download variant.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    interface IConsistencyCheckFactory
    {       
        /// <summary>
        /// Fordert ein Consistencycheck-Object
        /// </summary>
        IConsistencyCheck CreateConsistencyCheck(ICpuBase cpu);
        IConsistencyCheck CreateBeforeDownloadConsistencyCheck(ICpuBase cpu);
    }
}
