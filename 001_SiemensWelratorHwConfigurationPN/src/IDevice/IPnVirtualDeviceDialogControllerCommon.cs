using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    using System;
    using System.Xml;

    /// <summary>
    /// Interface for the PN virtual device dialog controller.
    /// </summary>
    /// <remarks>
    /// Required for PN IO consumer which exchange data with provider as well as PN virtual device consumer which behave same as a slave.
    /// </remarks>
    public interface IPnVirtualDeviceDialogControllerCommon
    {
        /// <summary>
        /// Removes the control.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <param name="controlId">The control id.</param>
        void RemoveControl(XmlNode rootNode, string controlId);

        /// <summary>
        /// Creates the thin property adapter with a unit value provider.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="getHandler">The get handler.</param>
        /// <param name="setHandler">The set handler.</param>
        /// <param name="unitTextValueProvider">The unit text value provider.</param>
        /// <returns>An instance of <see cref="PropertyAdapterBase"/>/> which is initialized with the passed parameters.</returns>
        PropertyAdapterBase CreateThinPropertyAdapter(string tag, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, Func<Automation.Basics.MultiLanguageString> unitTextValueProvider = null);

        /// <summary>
        /// Creates the thin property adapter with a unit value provider.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="getHandler">The get handler.</param>
        /// <param name="setHandler">The set handler.</param>
        /// <param name="inputValidationCallback">The input validation callback.</param>
        /// <param name="valueValidationCallback">The value validation callback.</param>
        /// <param name="isValidCallback">The is valid callback.</param>
        /// <param name="unitTextValueProvider">The unit text value provider.</param>
        /// <returns>An instance of <see cref="PropertyAdapterBase"/>/> which is initialized with the passed parameters.</returns>
        PropertyAdapterBase CreateThinPropertyAdapter(string tag, Type propertyType, GetPropertyCallback getHandler,
            SetPropertyCallback setHandler, PropertyCheckInputCallback inputValidationCallback,
            ValidateValueCallback valueValidationCallback, IsValidCallback isValidCallback, Func<Automation.Basics.MultiLanguageString> unitTextValueProvider = null);

        /// <summary>
        /// Returns the <see cref="PropertyAdapterBase"/> with the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>An instance of <see cref="PropertyAdapterBase"/>.</returns>
        PropertyAdapterBase GetPropertyAdapter(string tag);
    }
}
