/*
 * Declares an assembly-level, repeatable attribute whose constructor ignores its string argument.
 */
namespace vc.cppcli.attributes.ab
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0) {}
    }
}
