using Siemens.Automation.Basics.Browsing;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection
{
    /// <summary>
    /// Represents any kind of object or selection, which provides multiple browseable project texts.
    /// </summary>
    public interface IProjectTextSelection
    {
        /// <summary>
        /// Returns "TextsToolWindowPropertyPage" browsebles which browse project texts.
        /// </summary>
        /// <returns>An enumeration of "TextsToolWindowPropertyPage" browseables which can browse project texts.</returns>
        IEnumerable<IBrowsable> GetProjectTextBrowsable();

    }
}
