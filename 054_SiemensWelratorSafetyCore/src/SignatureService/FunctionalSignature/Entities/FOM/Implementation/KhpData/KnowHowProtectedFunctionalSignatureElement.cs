using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData
{
    /// <summary>
    /// Implements <see cref="IKnowHowProtectedFunctionalSignatureElement"/>
    /// </summary>
    internal class KnowHowProtectedFunctionalSignatureElement : IKnowHowProtectedFunctionalSignatureElement
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KnowHowProtectedFunctionalSignatureElement"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="identityValue">The identity value.</param>
        /// <param name="systemIdentityValue">The system identity value.</param>
        /// <param name="functionalElementType">The functional element type.</param>
        public KnowHowProtectedFunctionalSignatureElement(string name, uint identityValue, uint systemIdentityValue, string functionalElementType)
        {
            // Raised through the setters, but no handler can be attached yet, so nothing is
            // notified during construction.
            this.Name = name;
            IdentityValue = identityValue;
            SystemIdentityValue = systemIdentityValue;
            FunctionalElementType = functionalElementType;
        }

        #endregion

        #region IKnowHowProtectedFunctionalSignatureElement interface implementation

        /// <summary>
        /// Gets or sets the name of the dependant element (Function, Data block or Instance block).
        /// </summary>
        /// <value>The name of the function.</value>
        public string Name
        {
            get { return this.m_Name; }
            set 
            { 
                this.m_Name = value;
                // Raised on every set, even when the value is unchanged.
                ObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the identity value of the dependant element (Function, Data block or Instance block) at the time the reference was created.
        /// </summary>
        /// <value>The identity value of the function.</value>
        public uint IdentityValue
        {
            get { return this.m_IdentityValue; }
            set 
            { 
                this.m_IdentityValue = value;
                ObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the system identity value of the dependant element (Function, Data block or Instance block) at the time the reference was created.
        /// </summary>
        /// <value>The system identity value of the function.</value>
        public uint SystemIdentityValue
        {
            get { return this.m_SystemIdentityValue; }
            set
            {
                this.m_SystemIdentityValue = value;
                ObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the type of the dependant element (Function, Data block or Instance block).
        /// </summary>
        /// <value>The functional element type.</value>
        public string FunctionalElementType
        {
            get { return this.m_FunctionalElementType; }
            set
            {
                this.m_FunctionalElementType = value;
                ObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        private string m_Name;
        private uint m_IdentityValue;
        private uint m_SystemIdentityValue;
        private string m_FunctionalElementType;

        #endregion

        #region Comparison
        /// <summary>
        /// Overloaded Equals method.
        /// </summary>
        /// <param name="other">The other element.</param>
        /// <returns>True if both elements contains the same data, otherwise false.</returns>
        public bool Equals(IKnowHowProtectedFunctionalSignatureElement other)
        {
            // The strings are compared ordinal and case-sensitive. The other element's Name and
            // FunctionalElementType must not be null, since Equals is called on them.
            if(other != null &&
               other.Name.Equals(this.Name) &&
               other.IdentityValue.Equals(this.IdentityValue) &&
               other.SystemIdentityValue.Equals(this.SystemIdentityValue) &&
               other.FunctionalElementType.Equals(this.FunctionalElementType))
            {
                return true;    
            }
            return false;
        }

        /// <summary>
        /// Override the virtual function Equals(object) in base class Object.
        /// </summary>
        /// <param name="obj">The other element as <see cref="object"/>.</param>
        /// <returns>True if both elements contains the same data, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // An object of another type becomes null and compares as unequal.
            return this.Equals(obj as IKnowHowProtectedFunctionalSignatureElement);
        }

        /// <summary>
        /// Override the virtual function GetHashCode() in base class Object.
        /// </summary>
        /// <returns>The HashCode of this element.</returns>
        public override int GetHashCode()
        {
            // Name and FunctionalElementType must not be null here. The hash follows the mutable
            // properties, so an element must not change while it is a key in a hash-based
            // collection. Equal identity values cancel: 7 ^ 7 is 0.
            return Name.GetHashCode()         ^
                   IdentityValue.GetHashCode()^
                   SystemIdentityValue.GetHashCode() ^
                   FunctionalElementType.GetHashCode();
        }

        #endregion

        #region Events
        /// <summary>
        /// Occurs when there is any change to the element.
        /// </summary>
        public event EventHandler ObjectChanged;
        #endregion
    }
}
