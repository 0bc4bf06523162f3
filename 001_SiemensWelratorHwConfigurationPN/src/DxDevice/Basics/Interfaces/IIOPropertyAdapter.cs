using System;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Property adapter for DX IO communication. Values are read and written through the GetHandler
    /// and SetHandler delegates rather than stored in the adapter. Input passes through
    /// FirstLevelValidator for a previewed value, then SecondLevelValidator for the final value. As
    /// IServiceProvider it can supply services to the bound control. Refresh direction depends on
    /// isControlRefresh: false pushes the object value to the control, true writes the control
    /// value back to the object.
    /// </summary>
    public interface IIOPropertyAdapter : IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        ///  Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the get handler (delegate).
        /// </summary>
        IOGetPropertyCallback GetHandler { get; set; }

        /// <summary>
        /// Gets or sets the set handler (delegate).
        /// </summary>
        IOSetPropertyCallback SetHandler { get; set; }

        /// <summary>
        /// Property first method which is called when there is the preview wanted value.
        /// </summary>
        PropertyCheckInputCallback FirstLevelValidator { get; set; }

        /// <summary>
        /// Property second method which is called when there is a given wanted value.
        /// </summary>
        PropertyValidateValueCallback SecondLevelValidator { get; set; }

        /// <summary>
        /// This method is used for refresh the control of the propertyadapter.
        /// </summary>
        /// <param name="reason">The Refresh reason</param>
        /// <param name="isControlRefresh">Defines that the refresh called from a control.</param>
        /// <remarks>The value refreshing from the object to the control in case isControlRefresh == false, else it's from control to the object.</remarks>
        void Refresh(PropertyChangedReason reason, Boolean isControlRefresh);

        /// <summary>
        /// Indicates whether the property should be included in the value handling
        /// </summary>
        bool Browsable { get; set; }

        /// <summary>
        /// Indicates the value handling for this property
        /// </summary>
        TypeConverter TypeConverter { get; set; }

        /// <summary>
        /// Indicates if a property has a read-only value.
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// Indicates the type of the property to improve type safety in the handling.
        /// </summary>
        Type PropertyType { get; set; }

        /// <summary>
        /// Indicates the Name of the property.
        /// </summary>
        string PropertyName { get; set; }

        /// <summary>
        ///  The same as PropertyContainer, but not generic - use, when working with interfaces.
        /// </summary>
        object PropertyOwner { get; set; }
    }
}
