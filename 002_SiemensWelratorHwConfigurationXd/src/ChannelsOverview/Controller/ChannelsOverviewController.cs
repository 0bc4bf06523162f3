using System;
using System.Security.Cryptography;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.Browsing;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Controller
{
    /// <summary>
    /// Class to handle Hierarchical and Non Hierarchical Channel
    /// </summary>
    internal abstract class ChannelsOverviewController : IChannelsOverviewController
    {
        public abstract IBrowsable ChannelParentBrowsable { get; }

        public abstract Dictionary<int, List<IBrowsable>> AssociatedBrowsables { get; }

        public IConfigBase ConfigObject { get; set; }

        /// <summary>
        /// This method  will fetch the number of channels based on Absolute channel number and map the values at each channel
        /// </summary>
        /// <param name="source"> Source Browsable list from Device configuration</param>
        /// <param name="target">Target Browsable list</param>
        /// <param name="selectedColumns">List of select Paramter Columns</param>
        public void SetChannels(IList<IBrowsable> source, IList<IBrowsable> target, IList<string> selectedColumns)
        {
            // channelNumber is the 1-based source channel paired with the current target. It wraps
            // back to 1 when the source runs out, so the sources repeat in a cycle. For example,
            // with 2 sources and 5 targets the pairing is 1,2,1,2,1.
            int channelNumber = 1;
            for (int index = 0; index < target.Count; index++)
            {
                if (source.Count < channelNumber)
                {
                    channelNumber = 1;
                }
                // This is false only when the source list is empty, and in that case no target is
                // changed.
                if (source.Count >= channelNumber)
                {
                    var sourceChannelProperty = source[channelNumber - 1] as IPropertyContainer;
                    var destinationChannelProperty = target[index] as IPropertyContainer;

                    //Copy the Channel Parameters
                    if (sourceChannelProperty != null && destinationChannelProperty != null)
                    {
                        foreach (string selectedColumn in selectedColumns)
                        {
                            // A selected column that either channel lacks gives a null adapter,
                            // and that cell is skipped.
                            IPropertyAdapter sourceAdapter = sourceChannelProperty[selectedColumn];
                            IPropertyAdapter destinationAdapter = destinationChannelProperty[selectedColumn];
                            if (sourceAdapter != null && destinationAdapter != null)
                            {
                                // Check the value in the enumerator
                                if (!destinationAdapter.ReadOnly && CheckEnumarator(destinationAdapter, sourceAdapter.PropertyValue.ToString()))
                                {
                                    destinationAdapter.PropertyValue = sourceAdapter.PropertyValue;
                                }
                            }
                        }
                    }
                    // The source index moves forward even when a pair is skipped, so the pairing
                    // stays aligned with the target positions.
                    channelNumber++;
                }
            }
        }

        #region protected methods

        /// <summary>
        /// Get Attribute dynamically based on property and attribute name
        /// </summary>
        /// <typeparam name="T">Type of attribute</typeparam>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="attributeName">Name of the attribute</param>
        /// <returns>The attribute as their original type</returns>
        protected T GetCompositeAttribute<T>(String propertyName, String attributeName)
        {
            ICompositeAttribute comonlyPropertyAttribute = null;
            //Non hierarchical channel
            comonlyPropertyAttribute = ConfigObject.AttributeAccess.
            GetAnyAttribute<ICompositeAttribute>(("Xdd:" + propertyName + "/" + attributeName), new AttributeAccessCode(), null);
            if (comonlyPropertyAttribute == null)
            {
                // A missing attribute throws rather than returning a default. Callers building the
                // grid rely on STYLE and HELP being present.
                throw new ConfigException(propertyName + " does not have" + attributeName);
            }
            if (typeof(T) == typeof(int))
            {
                comonlyPropertyAttribute.GetValueAsInt32(out int styleValue);
                return (T)(object)styleValue;
            }
            if (typeof(T) == typeof(string))
            {
                comonlyPropertyAttribute.GetValueAsString(out string styleValue);
                return (T)(object)styleValue;
            }
            // Any type other than int or string gives default(T).
            return default(T);
        }

        /// <summary>
        /// Method to Generate Help ID
        /// </summary>
        /// <param name="helpId">Help ID/ Help Topic</param>
        /// <returns></returns>
        protected string GetHelpID(string helpId)
        {
            string predefinedHelpString = "oh-hlp:CTHWC/{0}";

            //Format the Help Id if it contains a hash
            if (helpId.Contains("#"))
            {
                return "oh-hlp:" + helpId.Replace("#", "/");
            }
            //Format the string by the Prefix and append the Id
            return string.Format(predefinedHelpString, helpId);
        }

        /// <summary>
        /// Get the Enumarator of Property Adaptor based on the name of xddProperty
        /// </summary>
        /// <param name="propertyAdaptor">Instance of property adaptor</param>
        /// <param name="valueToCheck">Value in the cell of grid</param>
        /// <returns>True if the value is in the enumerator's list or the property has no enumerator with more than one element; otherwise false</returns>
        public bool CheckEnumarator(IPropertyAdapter propertyAdaptor, string valueToCheck)
        {
            if (ConfigObject != null)
            {
                var enumarator = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + propertyAdaptor.PropertyName + "/" + "Enumerated", new AttributeAccessCode(), null);
                // With no enumeration, or one with at most one element, the check does not
                // restrict the value and any value is accepted.
                if (enumarator == null || enumarator.Count <= 1)
                {
                    return true;
                }
                foreach (ICompositeAttribute element in enumarator.Children)
                {
                    // The comparison is exact and case-sensitive against each element's string
                    // form.
                    if (element.Value.ToString().Equals(valueToCheck, StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
            // This is reached when ConfigObject is null or the value matches no element, and in
            // both cases the copy is refused.
            return false;
        }

        #endregion
    }
}
