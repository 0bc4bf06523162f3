using System;

namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// Gives a block property the alias (e.g. "@ADDR@") under which it is addressed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; }
    }
}
