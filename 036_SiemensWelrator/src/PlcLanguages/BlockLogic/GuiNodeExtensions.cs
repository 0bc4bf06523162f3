using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class GuiNodeExtensions
    {
        public static ImageResource GetSmallImage(this IGuiNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            return ImageListResourceFactory.Create(node.SmallImageResourceAssembly, node.SmallImageResourceName, node.SmallIconIndex);
        }

        public static MultiLanguageString GetDisplayName(this IGuiNode node)
        {
            // The null-conditional lets a null node reach GetResourceText, which throws
            // ArgumentNullException instead of a NullReferenceException.
            return GetResourceText(node, node?.NameResId);
        }

        public static MultiLanguageString GetDescription(this IGuiNode node)
        {
            return GetResourceText(node, node?.ToolTipResId);
        }

        private static MultiLanguageString GetResourceText(this IGuiNode node, string resId)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            return GetResourceText(resId, node.StringResourceAssembly, node.StringResourceName);
        }
        /// <summary>
        /// Used by adapter implementer in order to return localized strings from their IGuiNode implementations.
        /// </summary>
        /// <param name="resId">The resource id</param>
        /// <param name="assemblyName">The resource assembly</param>
        /// <param name="resourceName">The resource name</param>
        /// <param name="ignoreErrors">True, causes this method to return null if no translation is available.
        /// If an empty resource id is specified and no ignoreErrors is specified the method will return an
        /// invalid instance of type MultiLanguageString. If an unknown resource id is specified, the method
        /// will return the resource id. The returned string can be used as parameter for the various "GetName"
        /// methods. If <c>null</c> is returned these methods will throw an exception.</param>
        /// <returns>a valid or invalid instance of type <see cref="MultiLanguageString"/>.</returns>
        public static MultiLanguageString GetResourceText(this string resId, string assemblyName, string resourceName, bool ignoreErrors = false)
        {
            // Quick exit. We need these parameters to fulfill the task.
            if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(resourceName) || string.IsNullOrEmpty(resId))
            {
                // With ignoreErrors set, missing inputs give an empty string; without it, the
                // result holds the resource id, or an empty string when the id is null.
                if (ignoreErrors)
                {
                    resId = null;
                }
                return new MultiLanguageString(resId ?? string.Empty);
            }

            MultiLanguageString mlString = new MultiLanguageString(resId, assemblyName, resourceName);

            if (!ignoreErrors)
            {
                return mlString;
            }

            // if there aren't translations execute the to string
            string str = mlString.ToString();
            if (!mlString.IsValid)
            {
                return new MultiLanguageString(string.Empty);
            }
            return mlString;
        }
    }
}
