/*
 * Design-time designer for the progress bar control that removes properties from the designer's
 * property list before the base designer finishes filtering them.
 */
using Microsoft.DotNet.DesignTools.Designers;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Designer;

internal class ProgressBarDesigner : ControlDesigner
{
    public ProgressBarDesigner()
    {
    }

    /// <summary>
    /// Removing a key that is not in the dictionary does nothing, so the list of names is harmless
    /// for properties the control lacks.
    /// </summary>
    protected override void PostFilterProperties(IDictionary properties)
    {
        properties.Remove("AllowDrop");
        properties.Remove("BackgroundImage");
        properties.Remove("ContextMenu");
        properties.Remove("TabStop");
        properties.Remove("TabIndex");
        properties.Remove("ImeMode");
        properties.Remove("Font");
        properties.Remove("Image");
        properties.Remove("ImageAlign");
        properties.Remove("ImageIndex");
        properties.Remove("ImageList");
        properties.Remove("Text");
        properties.Remove("TextAlign");

        // Calling the base after the removals lets the base filtering run on the reduced set.
        base.PostFilterProperties(properties);
    }
}
