using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.UserAttributes
{
    /// <summary>
    /// Represents the type of a UDA.
    /// </summary>
    public interface IUserAttributeType
    {
        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// Gets the supported values of the type.
        /// </summary>
        IList<string> SupportedValues { get; }
        
        /// <summary>
        /// Gets the default value of the type.
        /// </summary>
        string DefaultValue { get; }
    }
}
