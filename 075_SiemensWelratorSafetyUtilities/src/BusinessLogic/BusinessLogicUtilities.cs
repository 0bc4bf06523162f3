using System;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Content.InformationModel.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Utilities.Common;
using IServiceContainer = Siemens.Welrator.Safety.Interface.ServiceContainer.IServiceContainer;

namespace Siemens.Welrator.Safety.Utilities.BusinessLogic
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Static service class containing frequently used helper functions.
    /// </summary>
    public static class BusinessLogicUtilities
    {
        /// <summary>
        /// Gets the service broker.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Service broker.</returns>
        public static IServiceContainer GetServiceContainer(this object source)
        {
            // Only these two source types are accepted. The container is read from a private
            // property named "ServiceContainer".
            if (source is IDlc || source is AbstractFactory)
            {
                return source.GetPrivateProperty<IServiceContainer>("ServiceContainer");
            }

            throw new InvalidOperationException("Source is not of type " + typeof(IDlc).Name + " or " + typeof(AbstractFactory).Name + ".");
        }

        /// <summary>
        /// Gets the value of the child attribute inside the xml element.
        /// Transforms it based on the target type.
        /// </summary>
        /// <typeparam name="T">Target type.</typeparam>
        /// <param name="xElement">Xml element containing different subelements.</param>
        /// <param name="childElementName">Name of the subelement we are looking for.</param>
        /// <returns>Value of the subelement in the target type.</returns>
        public static T ElementValue<T>(this XContainer xElement, string childElementName)
        {
            if (xElement == null)
            {
                throw new ArgumentNullException("xElement");
            }

            // Single throws if the child element is missing or appears more than once, so exactly
            // one child is required.
            var resultString = xElement.Elements(childElementName).Single().Value;

            if (typeof(T).IsEnum)
            {
                // Enum.Parse accepts member names (case-sensitive) or numeric strings, and throws
                // on anything else.
                return (T)Enum.Parse(typeof(T), resultString);
            }

            // Guid is handled separately because Convert.ChangeType cannot convert a string to
            // Guid.
            if (typeof(T) == typeof(Guid))
            {
                return (T)(object)Guid.Parse(resultString);
            }

            // Convert.ChangeType uses the current culture, so decimal separators in numbers depend
            // on it.
            return (T)Convert.ChangeType(resultString, typeof(T));
        }

        /// <summary>
        /// Sets the block attributes.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="subtypeSafety">if set to <c>true</c> [subtype safety].</param>
        public static void SetBlockAttributes(ICoreObject coreObject, bool subtypeSafety)
        {
            ICoreAttributes coreAttributes = coreObject.GetCoreAttributes(true);

            if (subtypeSafety)
            {
                // The check stops ".Safety" from being appended twice when the block is already a
                // safety subtype.
                if (!coreObject.IsSafetySubtype())
                {
                    coreAttributes.Subtype += ".Safety";
                }
            }
            else
            {
                if (coreObject.IsSafetySubtype())
                {
                    // Replace removes every occurrence of ".Safety" in the subtype, not just a
                    // trailing one.
                    coreAttributes.Subtype = coreAttributes.Subtype.Replace(".Safety", string.Empty);
                }
            }
        }
    }
}
