using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Some extension methods helpful for Shared IDevice.
    /// </summary>
    internal static class Extensions
    {
        #region Extensions for IConfigBase

        /// <summary>
        /// Gets an attribute or returns the given default value, if the attribute is not set.
        /// </summary>
        /// <typeparam name="T">The attribute type.</typeparam>
        /// <param name="configBase">The ConfigBase.</param>
        /// <param name="attributeName">The attribute name in XML.</param>
        /// <param name="defaultValue">The default value, if the attribute is not set.</param>
        /// <returns>The <see cref="AttributeValue{T}"/>.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="configBase"/> is <c>null</c></exception>
        public static AttributeValue<T> GetAttribute<T>(this IConfigBase configBase, string attributeName, T defaultValue)
        {
            // Rejected up front because the cast below would otherwise fail.
            if (configBase == null)
                throw new ArgumentNullException(nameof(configBase));
            var accessCode = new AttributeAccessCode();
            // The access code is filled in by the read and tells callers whether the default was
            // used.
            return new AttributeValue<T>(((IConfigObject)configBase).AttributeAccess.GetAnyAttribute(attributeName, accessCode, defaultValue), accessCode);
        }


        /// <summary>
        /// Gets the linked config objects as enumerable.
        /// <para>This method uses generic method resolution for <see cref="RelationId"/> generic types.</para>
        /// </summary>
        /// <param name="configBase">The ConfigBase.</param>
        /// <param name="relationId">The relationship id.</param>
        /// <returns>The enumerable of the linked objects.</returns>
        public static IEnumerable<IConfigBase> GetLinkedObjects(this IConfigBase configBase, RelationId relationId)
        {
            if (configBase == null)
                throw new ArgumentNullException(nameof(configBase));

            // A null type info means links of every type are returned; the cast throws if
            // configBase is not an IConfigObject.
            return ((IConfigObject)configBase).LinkAccess.GetLinkedObjects(relationId.Id, (IConfigObjectTypeInfo)null).Cast<IConfigBase>();
        }

        /// <summary>
        /// Gets the linked config object, if any.
        /// <para>This method uses generic method resolution for <see cref="RelationId"/> generic types.</para>
        /// </summary>
        /// <param name="configBase">The ConfigBase.</param>
        /// <param name="relationId">The relationship id.</param>
        /// <returns>The linked object.</returns>
        public static IConfigBase GetLinkedObject(this IConfigBase configBase, RelationId relationId)
        {
            // Returns the first linked object, or null when there is none; any further links are
            // ignored.
            return GetLinkedObjects(configBase, relationId).FirstOrDefault();
        }
        #endregion

        #region Extensions for ICoreObject
        /// <summary>
        /// Gets an attribute or returns the given default value, if the attribute is not set.
        /// </summary>
        /// <typeparam name="T">The attribute type.</typeparam>
        /// <param name="coreObject">The core object.</param>
        /// <param name="attributeName">The attribute name in XML.</param>
        /// <param name="attributeSet">The attribute set.</param>
        /// <param name="defaultValue">The default value, if the attribute is not set.</param>
        /// <param name="useMeta">if set to <c>true</c>, use meta for attribute access.</param>
        /// <returns>The <see cref="AttributeValue{T}"/>.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="coreObject"/> is <c>null</c></exception>
        public static AttributeValue<T> GetAttribute<T>(this ICoreObject coreObject, string attributeName, Type attributeSet, T defaultValue, bool useMeta)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));
            // The fast access writes the value and reports through the access code whether the
            // default was used.
            CoreAttributeAccess.AccessCode accessCode = CoreAttributeAccess.GetAttributeFast(coreObject, attributeName, attributeSet, out T value, defaultValue, useMeta);
            return new AttributeValue<T>(value, accessCode);
        }
        #endregion
    }
}
