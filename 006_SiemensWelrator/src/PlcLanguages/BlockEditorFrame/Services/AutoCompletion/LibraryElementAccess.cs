/*
 * Presents a library GUI element node to auto-completion as a name, a description and an icon. The
 * name and description are read from the node's display string and tooltip on each access, and
 * each is null when the node returns none. The icon resource is fetched once and kept, then
 * rendered at 16x16 logical pixels scaled to the device DPI.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Symbols.ResourceBundle;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System.ComponentModel;
    using System.Drawing;

    using Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.UI.Dpi;

    using Framework;

    internal class LibraryElementAccess : ILibraryElementAccess
    {
        private readonly IGuiElementNode m_LibraryElement;
        private ImageResource m_IconResource;

        public string Description
        {
            get
            {
                var multiString = m_LibraryElement.GetToolTip();
                return multiString?.ToString();
            }
        }

        public Image Icon
        {
            get
            {
                // A null result is not cached, so the node is asked again on the next read.
                if (m_IconResource == null)
                {
                    m_IconResource = m_LibraryElement.GetSmallImage();
                }

                if (m_IconResource?.IsValid ?? false)
                {
                    // The size is converted from logical to device pixels, unlike the fixed 16x16
                    // bitmaps in AutoCompletionContextExtensions.
                    return m_IconResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                }

                return null;
            }
        }

        public string Name
        {
            get
            {
                var multiString = m_LibraryElement.GetDisplayString();
                return multiString?.ToString();
            }
        }

        public LibraryElementAccess(IGuiElementNode libraryElement)
        {
            m_LibraryElement = libraryElement;
        }
    }
}
