using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer
{
    /// <summary>
    /// Optimises the instructions given to its input exchanger and hands them to an output.
    /// </summary>
    public interface IMC7PlusOptimizer : IDisposable
    {
        IMC7plusExchange2 GetInputExchanger();
        void Optimize(IMC7plusExchange2 output, IEnumerable<MC7PlusOptimization> optimizations);
        /// <summary>As Optimize, outpath (when not null) the folder of the run's diagnostic output.</summary>
        void Optimize(IMC7plusExchange2 output, IEnumerable<MC7PlusOptimization> optimizations, string outpath);
        void SetLifeTimesExchanger(MC7plus.LifeTimes.IExchanger litiOutput);
        void SetIndependetFragmentsExchanger(MC7plus.IndependentFragments.IExchanger indeOutput);
        bool SetProperty(string name, string value);
    }
}
