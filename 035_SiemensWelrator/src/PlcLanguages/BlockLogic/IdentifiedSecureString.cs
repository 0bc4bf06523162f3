using System;
using System.Security;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// IdentifiedSecureString is a struct that combines values of <see cref="System.Security.SecureString"/>  and string which is represents its unique id.
    /// </summary>
    [PublicUse]
    public struct IdentifiedSecureString
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifiedSecureString" /> class.
        /// </summary>
        /// <param name="secureString">The value.</param>
        /// <param name="stringId">The string id.</param>
        public IdentifiedSecureString( SecureString secureString, string stringId )
        {
            // Only the secure value is required; the id may be null.
            if( secureString == null )
            {
                throw new ArgumentNullException( "secureString" );
            }

            StringId = stringId;
            SecureStringValue = secureString;
        }

        /// <summary>
        /// Gets the identifier of the string.
        /// </summary>
        /// <value>The string identifier.</value>
        public string StringId { get; }

        /// <summary>
        /// Gets the secure string value.
        /// </summary>
        /// <value>The secure string value.</value>
        public SecureString SecureStringValue { get; }
    }
}
