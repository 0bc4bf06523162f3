using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The objects a configuration object links to through one relation; adding or removing one links or unlinks it (and tells the collection's listeners).</summary>
    public interface IConfigLinkCollection : IBaseConfigObjectCollection, IDisposable
    {
        /// <summary>Raised for each object added to or removed from the collection (the object comes with it).</summary>
        event ConfigObjectEventHandler CollectionChanged;

        /// <summary>Links the objects too, in their order.</summary>
        void AddRange(System.Collections.Generic.IEnumerable<IConfigObject> items);
    }
}
