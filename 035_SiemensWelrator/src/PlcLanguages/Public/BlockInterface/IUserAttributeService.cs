using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Value type of a user defined attribute.</summary>
    [PublicUse]
    public enum UdaType
    {
        /// <summary>UDA is a string type.</summary>
        String = 0,
        /// <summary>UDA is a boolean type.</summary>
        Bool,
        /// <summary>UDA is of unknown type.</summary>
        Undefined,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BOOL = 3,
        Boolean = 4,
        Enum = 5,
        Null = 6,
        Other = 7,
        OtherSimpleType = 8,
        UdtUnknown = 9,
    }

    /// <summary>User defined attributes.</summary>
    [PublicUse]
    public interface IUserAttributeService
    {
        /// <summary>Gets the list of user defined attributes supported for member.</summary>
        IList<UDA> SupportedAttributes { get; }

        /// <summary>Gets the value of the required attribute from member.</summary>
        /// <param name="udaId">The unique identifier of the UDA.</param>
        /// <exception cref="ArgumentException">When is thrown if UDA id does not exists.</exception>
        /// <returns>The uda value for the required parameter or empty string if the attribute is of boolean type.</returns>
        string GetAttributeValue(string udaId);

        /// <summary>Gets the type of the uda (only strings and booleans are supported currently).</summary>
        /// <param name="udaId">The unique identifier of the uda.</param>
        /// <returns>The type of the UDA.</returns>
        UdaType GetAttributeType( string udaId );

        /// <summary>Sets the value of the required uda on interface member.</summary>
        /// <param name="udaId">The unique identifier of the UDA.</param>
        /// <param name="attributeValue">The uda value to be set.</param>
        /// <returns>True if value is successfully set, otherwise false.</returns>
        /// <remarks>
        ///   If an attribute holds a boolean value then as a attributeValue parameter we can pass enum values,
        ///   integer values (1 or 0) or string "true" or "false", otherwise false will be returned.
        /// </remarks>
        /// <exception cref="ArgumentException">When is thrown if UDA id does not exists.</exception>
        bool SetAttributeValue(string udaId, string attributeValue);

        /// <summary>Checks if this service supports the required uda.</summary>
        /// <param name="udaId">The unique identifier of the UDA.</param>
        /// <returns>True if uda is supported.</returns>
        bool IsAttributeSupported(string udaId);

        /// <summary>Check if a certain attribute is derived.</summary>
        bool IsAttributeDerived(string udaId);

        /// <summary>Check if a certain attribute is readonly.</summary>
        bool IsAttributeReadOnly(string udaId);

        /// <summary>Gets the locally set value of the required attribute.</summary>
        /// <param name="udaId">The unique identifier of the UDA.</param>
        /// <exception cref="ArgumentException">When is thrown if UDA id does not exists.</exception>
        string GetLocalAttrValue(string udaId);

        /// <summary>Gets the displayname of the given attribute.</summary>
        /// <param name="userAttributeName">Actual name of the UDA.</param>
        /// <returns>Displayname of the given UDA.</returns>
        /// <exception cref="ArgumentNullException">When parameter userAttributeName is null.</exception>
        string GetAttributeDisplayName(string userAttributeName);
    }
}
