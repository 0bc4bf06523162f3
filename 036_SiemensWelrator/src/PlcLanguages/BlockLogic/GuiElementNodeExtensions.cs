using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// What the instruction task card, the favourites and the auto-completion read from a gui node: its texts, its big
    /// image, and the identifier an element is found by again (the same for all library versions of one type).
    /// </summary>
    public static class GuiElementNodeExtensions
    {
        public static MultiLanguageString GetDisplayString(this IGuiNode node)
        {
            return node.GetDisplayName();
        }

        public static MultiLanguageString GetToolTip(this IGuiNode node)
        {
            return node.GetDescription();
        }

        public static ImageResource GetBigImage(this IGuiNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            return ImageListResourceFactory.Create(node.BigImageResourceAssembly, node.BigImageResourceName, node.BigIconIndex);
        }

        /// <summary>
        /// The element's type GUID; an element of no library type is identified by its command and argument.
        /// </summary>
        public static string GetIdentifier(this IGuiElementNode element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return element.TypeGUID != Guid.Empty
                ? element.TypeGUID.ToString()
                : element.CommandId + "|" + element.ArgumentKey + "=" + element.ArgumentValue;
        }
    }
}
