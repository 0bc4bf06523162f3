using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A relation of a configuration object, watched: it tells when an object is linked or unlinked through it.</summary>
    public interface IObjectLink : IDisposable
    {
        /// <summary>The object linked through the relation; setting it replaces the link (null removes it).</summary>
        IConfigObject LinkedObject { get; set; }

        event ConfigObjectEventHandler ObjectAdded;

        event ConfigObjectEventHandler ObjectRemoved;

        /// <summary>The link is disposed together with the object it belongs to.</summary>
        void RegisterForAutoDispose();
    }
}
