using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching
{
    /// <summary>
    /// Provides caching of data for different building strategy instances.
    /// </summary>
    internal interface IDataForStrategies
    {
        /// <summary>
        /// Cached flag telling whether the plain user block is know-how protected and locked.
        /// </summary>
        bool IsPlainUserKnowHowProtectedAndLocked { get; }
        /// <summary>
        /// Reverse lookup from an offline block to its plain name.
        /// </summary>
        IDictionary<IOfflineBlockBase, string> ReversedPlainNameLut { get; }
    }
}
