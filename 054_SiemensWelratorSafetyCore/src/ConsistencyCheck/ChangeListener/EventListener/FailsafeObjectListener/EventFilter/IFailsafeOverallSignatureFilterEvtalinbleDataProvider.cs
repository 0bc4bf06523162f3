using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    /// <summary>
    /// Gives filters access to all CPU providers. A HashSet keeps each provider at most once.
    /// </summary>
    internal interface IFailsafeOverallSignatureFilterEvtalinbleDataProvider
    {
        /// <summary>
        /// multi cpu providing tree based on fsw unit (see Filterfactory) 
        /// </summary>
        HashSet<IFailsafeOverallSignatureChangedObjectsCpuProvider> CpuProvider { get; }
    }
}
