namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.DeviceItem;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using System;
    using System.Text;

    /// <summary>
    /// This class represents the LeanAttributeProvider for Topology.  
    /// </summary>
    internal class PnTopoLeanAttributeProvider : DlcBase, ILeanAttributeProvider
    {
        /////<summary>
        /////initializes a new instance of the <see cref="PnTopoLeanAttributeProvider"/> class.
        /////</summary>
        internal PnTopoLeanAttributeProvider() { }

        /// <summary>
        /// Attempts to retrieve an attribute given a lean config object.
        /// </summary>
        /// <typeparam name="T">Generic array type parameter.</typeparam>
        /// <param name="context">The leanproviderContext object.</param>
        /// <param name="leanConfigObject">Lean configuration object reference for the attribute.</param>
        /// <param name="attributeName">Name of the attribute to retrieve.</param>
        /// <param name="accessCode">Indicates whether the user wants to know if the access succeded or the type of error on failure.</param>
        /// <param name="arrayValue">Arry value defined.</param>
        /// <param name="defaultValue">Default value to be used if an attribute is not present.</param>
        /// <returns>
        ///   <c>true</c> if [is ar object] [the specified lean configuration object]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="NotSupportedException">Thrown because PnTopoLeanAttributeProvider does not support array attributes.</exception>
        bool ILeanAttributeProvider.TryGetArrayAttribute<T>(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode,
            IArrayAccess<T> defaultValue, out IArrayAccess<T> arrayValue)
        {
            // Only scalar cable-data attributes are provided; asking for an array always throws.
            throw new NotSupportedException("PnTopoLeanAttributeProvider does not support array attributes");
        }

        /// <summary>
        /// Gets the attribute for the specified attribute name for a given LeanConfigObject with static type.
        /// </summary>
        /// <typeparam name="T">Type of the attribute.</typeparam>
        /// <param name="context">The leanproviderContext object.</param>
        /// <param name="leanConfigObject">Lean configuration object reference for the attribute.</param>
        /// <param name="attributeName">Name of the attribute to retrieve.</param>
        /// <param name="accessCode">Indicates whether the user wants to know if the access succeded or the type of error on failure.</param>
        /// <param name="value">Value of the attribute that is retrieved.</param>
        /// <param name="defaultValue">Default value to be used if an attribute is not present.</param>
        /// <returns><c>true</c> if the attribute was succeded, otherwise, <c>false</c>.</returns>
        /// <exception cref="ConfigException">Thrown when the attribute has non-equal type.</exception>
        bool ILeanAttributeProvider.TryGetAttribute<T>(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, T defaultValue, out T value)
        {
            bool success = true;

            // The type has to be equal, otherwise we don't know how to retrieve such an attribute.
            if (context.Type != typeof(T))
            {
                // Callers that pass an access code get the default value and a status code.
                // Without an access code, a type mismatch throws instead.
                if (accessCode != null)
                {
                    value = defaultValue;
                    accessCode.Set(AttributeAccessCode.AccessCode.SpecifiedTypeNotEqual);
                }
                else
                {
                    throw new ConfigException(string.Format("Attribute {0} has type {1}, but is requested as {2}", attributeName, context.Type.FullName, typeof(T).FullName));
                }
            }
            else
            {
                object objectValue;
                success = this.InternalGetAttribute(leanConfigObject, accessCode, defaultValue, out objectValue);

                // cast the object to a T (see "is" comparison between type T and context.Type)
                value = success ? (T)objectValue : defaultValue;
            }

            return success;
        }

        /// <summary>
        /// Attempts to retrieve an attribute given a lean config object without a static type.
        /// </summary>
        /// <param name="context">The leanproviderContext object.</param>
        /// <param name="leanConfigObject">Lean configuration object reference for the attribute.</param>
        /// <param name="attributeName">Name of the attribute to retrieve.</param>
        /// <param name="accessCode">Indicates whether the user wants to know if the access succeded or the type of error on failure.</param>
        /// <param name="defaultValue">Default value to be used if an attribute is not present.</param>
        /// <param name="value">Value parameter to fill.</param>
        /// <returns><c>true</c> if the try get generic attribute functions returns ok; otherwise, <c>false</c>.</returns>
        bool ILeanAttributeProvider.TryGetGenericAttribute(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, object defaultValue, out object value)
        {
            // Unlike the typed path, this one does no type check against context.Type.
            return this.InternalGetAttribute(leanConfigObject, accessCode, defaultValue, out value);
        }

        /// <summary>
        /// Clones the provider instance.
        /// Lean Attribute providers don't need to be thread safe. Therefore, we need to clone
        /// a provider instance before we call it concurrently from different threads.
        /// </summary>
        /// <param name="workingContext">Working context to attach to.</param>
        /// <returns>
        /// Instance of the LeanAttributeProvider that is independant from the current provider instance (e.g. not using the same providers).
        /// </returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // Each clone is attached to its own working context, so instances used concurrently
            // share no state.
            PnTopoLeanAttributeProvider clone = new PnTopoLeanAttributeProvider();

            ((IDlc)clone).Attach(workingContext);

            return clone;
        }

        /// <summary>
        /// gets and process the cable data for a given lean  configobject
        /// </summary>
        /// <param name="leanConfigObject">the lean config object reference</param>
        /// <param name="accessCode">incdicates whether</param>
        /// <param name="defaultValue">this value is not used in in the case of cable data.</param>
        /// <param name="value">value to copy the data into for get attribute operations</param>
        /// <returns><c>true</c> if the attribute is found ; otherwise, <c>false</c>.</returns>
        private bool InternalGetAttribute(ILeanConfigObject leanConfigObject, AttributeAccessCode accessCode, object defaultValue, out object value)
        {
            value = defaultValue;
            // if the connection is not mult-point and when the device is ready for the deletion 
            //then we don't need to return any cable data.
            if (leanConfigObject.CoreObject.IsDeleted)
            {
                if (accessCode != null)
                {
                    accessCode.Set(AttributeAccessCode.AccessCode.DeletedObject);
                }

                return true;
            }
            object isMPM = AttributeUtilities.GetAttribute(leanConfigObject.CoreObject, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIsMultipleConnectionEnabled");

            // A missing multiple-connection attribute counts as false. With it enabled, the
            // placeholder text is returned, since no single partner port exists.
            if (!(isMPM != null ? Convert.ToBoolean(isMPM) : false))
            {
                //fetch the ports connected to the currently ongoing port.
                ICoreObjectCollection col = leanConfigObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.PortToPorts);
                if (col != null)
                {
                    //if cable data are supported, return the localised roperty string.
                    if (col.Count == 1 && PortUtility.AreCableDataSupported(leanConfigObject.CoreObject, col[0]))
                    {
                        value = this.GetCableDataAsString(leanConfigObject);
                    }
                }
            }
            else
            {
                value = "- - -";
            }

            return true;
        }

        /// <summary>
        /// gets the cable data string.
        /// </summary>
        /// <param name="port">lean config object of the port selected.</param>
        /// <returns>a string with the cable data.</returns>
        private string GetCableDataAsString(ILeanConfigObject port)
        {
            string line = string.Empty;
            bool useDelayTimeManually = PortUtility.IsSignalTimeManuallySet(port);

            // With a manually set delay, the length part stays empty and the text becomes "
            // (delay)".
            line = useDelayTimeManually ? line : this.GetLineLength(port);
            string delay = PortUtility.GetSignalDelayTime(port);
            // If the delay is not manual and no line length is specified, the placeholder is shown
            // instead of a partial value.
            if (!useDelayTimeManually && !PortUtility.IsLineLengthSpecified(port))
            {
                return "- - -";
            }
            StringBuilder value = new StringBuilder(line);
            value.Append(" (");
            value.Append(delay);
            value.Append(")");
            return value.ToString();
        }

        /// <summary>
        /// gets the cable data string.
        /// </summary>
        /// <param name="port">lean config object of the port selected.</param>
        /// <returns>a string with the cable data.</returns>
        private string GetLineLength(ILeanConfigObject port)
        {
            // A missing or unreadable length reads as 0, since the access code is a throwaway.
            string retVal = PortUtility.GetCableData(Convert.ToInt32(port.GetAttributeLean<UInt32>("PnIrtLineLength", new AttributeAccessCode(), 0)));
            return retVal;
        }
    }
}
