/*
 * Assembly-level attribute usable many times; its constructor stores nothing at all.
 */
namespace vc.cppcli.attributes.v
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0) {}
    }
}
