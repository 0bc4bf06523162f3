using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A list of configuration objects.</summary>
    public interface IBaseConfigObjectCollection : IList<IConfigObject>, System.Collections.ICollection
    {
        /// <summary>The number of objects (one member for both collection interfaces).</summary>
        new int Count { get; }

        // The objects are taken as any configuration object (each stands in the list as its IConfigObject).
        void Add(IConfigBase item);

        bool Contains(IConfigBase item);

        bool Remove(IConfigBase item);

        int IndexOf(IConfigBase item);

        void Insert(int index, IConfigBase item);
    }
}
