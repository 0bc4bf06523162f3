using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel
{
    /// <summary>
    /// The name of a system library element with its namespace (A.B.Name).
    /// </summary>
    public static class SystemLibraryElementExtensions
    {
        public static string GetFullyQualifiedName(this ISystemLibraryElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            return NamespaceUtilities.GetFullyQualifiedName(element.EntityName, element.Namespace);
        }
    }
}
