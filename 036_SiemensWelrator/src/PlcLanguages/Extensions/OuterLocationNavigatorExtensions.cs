using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.Extensions
{
    /// <summary>
    /// Implements a lot of useful extensions to <see cref="IOuterLocationNavigator"/>
    /// </summary>
    public static class OuterLocationNavigatorExtensions
    {
        /// <summary>
        /// Gets the text for showing the line number position in a block. 
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        /// <param name="lineNumber">The line number.</param>
        /// <returns>MultiLanguageString of the description.</returns>
        /// <exception cref="ArgumentNullException">If navigator is null.</exception>
        public static MultiLanguageString DescriptionNetworkLineNumber(this IOuterLocationNavigator navigator, int lineNumber)
        {
            if (navigator == null)
            {
                throw new ArgumentNullException(nameof(navigator));
            }

            MultiLanguageString description = navigator.Description;
            // The line number is passed as a format argument to the resource text, which is looked
            // up by key, assembly and resource base name.
            MultiLanguageString headingLineNumber = new MultiLanguageString("HeadingLineNumber", "Siemens.Simatic.Lang.BlockEditorFrame.dll", "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Resources.GeneralResources", lineNumber);

            // The result is the navigator description, then a single space, then the formatted
            // line-number heading.
            return description + " " + headingLineNumber;
        }
    }
}
