using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>This is the description of a button of the language editor for the ButtonSupport feature in the
    /// network editor or library info region.</summary>
    [PublicUse]
    public interface IEditorOpenCmdInfo
    {
        /// <summary>Get the button number in the order of the buttons starting with 0.</summary>
        int GetButtonPosition();

        /// <summary>Provides the images of the button states.</summary>
        Bitmap GetButtonDisabledBitmap();

        /// <summary>Provides the images of the button states.</summary>
        Bitmap GetButtonEnabledBitmap();

        /// <summary>Provides the images of the button states.</summary>
        Bitmap GetButtonHoveredBitmap();

        /// <summary>Provides the images of the button states.</summary>
        Bitmap GetButtonPressedBitmap();

        /// <summary>Provides the accessible name of the button for screen readers.</summary>
        string GetButtonAccessibleName();

        /// <summary>Get the translated button name.</summary>
        MultiLanguageString GetButtonLabelText();

        /// <summary>Get the translated button tooltip.</summary>
        MultiLanguageString GetButtonTooltipText();

        /// <summary>Get the translated cascaded button tooltip.</summary>
        MultiLanguageString GetButtonTooltipCascadedText();

        /// <summary>Gets the related objects shown in the dropdown menu of the button.
        /// Null or empty list are ignored.</summary>
        List<IEditorOpenCmdRelatedObjectInfo> GetRelatedObjects();

        /// <summary>Determines whether the button command can be invoked for the given parameter name and
        /// related object.</summary>
        bool CanInvokeButtonCommand(string parameterName, ICoreObject currentRelatedObject);

        /// <summary>Invokes the button command for the current related object.</summary>
        /// <param name="currentRelatedObject">Current related core object (device or block), or null if no
        /// object is related.</param>
        CommandResult InvokeButtonCommand(ICoreObject currentRelatedObject);
    }
}
