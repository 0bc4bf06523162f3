using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Infrastructure.DOLComponent
{
    /// <summary>
    /// The array bounds, as its users call it.
    /// </summary>
    public interface IArrayBounds
    {
        int Count { get; }

        int Dimension { get; }

        TypeConverter TypeConverter { get; }

        /// <summary>Whether every dimension's upper bound is at least its lower one.</summary>
        bool IsValid { get; }
    }
}
