using System;

namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// Names the condition (e.g. "SettableWhenOffline") under which a block property may be set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class SettableWhileAttribute : Attribute
    {
        public SettableWhileAttribute(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; }
    }
}
