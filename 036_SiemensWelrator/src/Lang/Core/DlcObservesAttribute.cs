using System;

namespace Siemens.Welrator.Lang.Core
{
    /// <summary>
    /// Marks a DLC class with the id of a component whose events it observes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class DlcObservesAttribute : Attribute
    {
        public DlcObservesAttribute(string observedId)
        {
            ObservedId = observedId;
        }

        public string ObservedId { get; }
    }
}
