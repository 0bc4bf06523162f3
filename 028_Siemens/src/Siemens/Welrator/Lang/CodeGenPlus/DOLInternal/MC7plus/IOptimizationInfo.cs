using System;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The optimisation information of a block, filled through its exchangers.
    /// </summary>
    public interface IOptimizationInfo : IDisposable
    {
        LifeTimes.IExchanger GetLifeTimes();
        IndependentFragments.IExchanger GetIndependentFragments();
        SingleAttributes.IExchanger GetSingleAttributes();
        ArrayLength.IExchanger GetArrayLength();

        /// <summary>Writes what the exchangers were given, as the controller loads it with the block.</summary>
        void Write(System.IO.Stream output);
    }
}
