using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A list of configuration objects.</summary>
    public interface IBaseConfigObjectCollection : IList<IConfigObject>, System.Collections.ICollection
    {
        /// <summary>The number of objects (one member for both collection interfaces).</summary>
        new int Count { get; }
    }
}
