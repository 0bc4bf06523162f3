using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// Provides convenient method for all underlying sources.
    /// To access this information, you have to cast an ObjectFrame object
    /// to this interface.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// the maximal amount of alarms,
        /// that can be send by the system diagnosis block
        /// or the general diagnostic block (FC) per cycle.
        /// Valid Range: 1..10
        /// </summary>
        System.Int32 MaxNumberOfParallelMessages { get; }

        int GlobalDBParam { get; }
        string DTAFile();

        int MaximalGlobalDBsForAWLCodeGen { get;  }
    }

}
