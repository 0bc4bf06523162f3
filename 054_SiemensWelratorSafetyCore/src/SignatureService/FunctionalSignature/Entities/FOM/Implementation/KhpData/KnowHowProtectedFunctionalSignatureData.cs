using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData
{
    /// <summary>
    /// Implementation of the interface <see cref="IKnowHowProtectedFunctionalSignatureData"/>.
    /// </summary>
    internal class KnowHowProtectedFunctionalSignatureData : IKnowHowProtectedFunctionalSignatureData
    {
        #region Constructors

        /// <summary>
        /// Constructor. Creates a new EFA4KH Data Object for the current Version and a empty dedicated reference list.
        /// </summary>
        public KnowHowProtectedFunctionalSignatureData()
        {
            // Raised through the setter, but no handler can be attached yet, so nothing is
            // notified during construction.
            Version = KnowHowProtectedFunctionalSignatureDataVersion.V3;
            // The list must exist before the handler is attached, and the property is get-only, so
            // this subscription stays paired with the removal in Dispose.
            DedicatedReferenceList = new KnowHowProtectedFunctionalSignatureElementList();
            ((KnowHowProtectedFunctionalSignatureElementList)DedicatedReferenceList).ObjectChanged += KnowHowProtectedFunctionalSignature_ObjectChanged;
        }

        /// <summary>
        /// Copy constructor used by Clone. It calls this() first so the new list exists and is
        /// already forwarding its changes before the values are copied in.
        /// </summary>
        private KnowHowProtectedFunctionalSignatureData(IKnowHowProtectedFunctionalSignatureData initData)
            : this()
        {
            DedicatedReferenceList.CheckSum = initData.DedicatedReferenceList.CheckSum;
            // The list is rebuilt from each source element's name, identity value, system identity
            // value and type, not by adding the source element objects.
            foreach (IKnowHowProtectedFunctionalSignatureElement element in initData.DedicatedReferenceList.FunctionalSignatures)
            {
                DedicatedReferenceList.AddFunctionalSignature(element.Name, element.IdentityValue, element.SystemIdentityValue, element.FunctionalElementType);
            }
            // Overwrites the V3 set by this(), so a copy keeps the version of its source.
            m_Version = initData.Version;
            // Fields are written directly, so no ObjectChanged is raised per copied value.
            m_ReferenceSystemSignatureImpactDebugString = initData.ReferenceSystemSignatureImpactDebugString;
            m_ElementSignatureOfBlock = initData.ElementSignatureOfBlock;
            m_ExternalReferencesSystemSignature = initData.ExternalReferencesSystemSignature;
            m_SystemSignatureOfBlock = initData.SystemSignatureOfBlock;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the list dedicated references.
        /// </summary>
        public IKnowHowProtectedFunctionalSignatureElementList DedicatedReferenceList
        {
            get; 
        }

        /// <summary>
        /// Sets or gets the debug string containing additional message returned by the presigniture service.
        /// </summary>
        public string ReferenceSystemSignatureImpactDebugString
        {
            get { return this.m_ReferenceSystemSignatureImpactDebugString; }
            set
            {
                this.m_ReferenceSystemSignatureImpactDebugString = value;
                // Raised on every set, even when the value is unchanged.
                ObjectChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sets or gets the system signature of the external references.
        /// </summary>
        public uint ExternalReferencesSystemSignature
        {
            get { return this.m_ExternalReferencesSystemSignature; }
            set
            {
                this.m_ExternalReferencesSystemSignature = value;
                ObjectChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sets or gets the element signature of the block.
        /// </summary>
        public uint ElementSignatureOfBlock
        {
            get { return this.m_ElementSignatureOfBlock; }
            set
            {
                this.m_ElementSignatureOfBlock = value;
                ObjectChanged?.Invoke(this, new EventArgs());
            }
        }


        /// <summary>
        /// Sets or gets the system signature of the block.
        /// </summary>
        /// <value>The system signature of the block.</value>
        public uint SystemSignatureOfBlock
        {
            get { return this.m_SystemSignatureOfBlock; }
            set 
            { 
                this.m_SystemSignatureOfBlock = value;
                ObjectChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sets or gets a value indicating the versioning of this data object.
        /// </summary>
        public KnowHowProtectedFunctionalSignatureDataVersion Version
        {
            get { return this.m_Version; }
            set 
            { 
                this.m_Version = value;
                ObjectChanged?.Invoke(this, new EventArgs());
            }
        }

        private KnowHowProtectedFunctionalSignatureDataVersion m_Version;
        private string m_ReferenceSystemSignatureImpactDebugString;
        private uint m_ExternalReferencesSystemSignature;
        private uint m_ElementSignatureOfBlock;
        private uint m_SystemSignatureOfBlock;

        #endregion

        #region Comparison and Digest
        /// <summary>
        /// Overloaded Equals method.
        /// </summary>
        /// <param name="other">The other element.</param>
        /// <returns>True if both elements contains the same data, otherwise false.</returns>
        public bool Equals(IKnowHowProtectedFunctionalSignatureData other)
        {
            // Only the reference list, ElementSignatureOfBlock and SystemSignatureOfBlock are
            // compared. Version, the debug string and ExternalReferencesSystemSignature do not
            // affect equality.
            if (other != null &&
                other.DedicatedReferenceList.Equals(this.DedicatedReferenceList) &&
                other.ElementSignatureOfBlock.Equals(this.ElementSignatureOfBlock) &&
                other.SystemSignatureOfBlock.Equals(this.SystemSignatureOfBlock))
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
            // An object that does not implement the interface becomes null and compares as
            // unequal.
            return this.Equals(obj as IKnowHowProtectedFunctionalSignatureData);
        }

        /// <summary>
        /// Override the virtual function GetHashCode() in base class Object.
        /// </summary>
        /// <returns>The HashCode of this element.</returns>
        public override int GetHashCode()
        {
            // Uses the same three values as Equals, so equal objects give equal hashes. Equal
            // signatures cancel in the XOR: 5 ^ 5 is 0, leaving only the list's hash.
            return this.DedicatedReferenceList.GetHashCode()
                       ^ this.ElementSignatureOfBlock.GetHashCode()
                       ^ this.SystemSignatureOfBlock.GetHashCode();
        }

        #endregion

        #region Clone
        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public IKnowHowProtectedFunctionalSignatureData Clone()
        {
            // The copy starts with no ObjectChanged handlers; handlers on this object are not
            // carried over.
            return new KnowHowProtectedFunctionalSignatureData(this);
        }

        #endregion

        #region IDisposable Members


        /// <summary>
        /// Release all allocated ressources.
        /// </summary>
        public void Dispose()
        {
            ((KnowHowProtectedFunctionalSignatureElementList)DedicatedReferenceList).ObjectChanged -= KnowHowProtectedFunctionalSignature_ObjectChanged;
            (this.DedicatedReferenceList as IDisposable)?.Dispose();
        }

        #endregion

        #region Events
        /// <summary>
        /// Occurs when there is any change to the list or its elements.
        /// </summary>
        public event EventHandler ObjectChanged;

        /// <summary>
        /// Forwards list and element changes with this object as sender and the list's EventArgs
        /// unchanged.
        /// </summary>
        private void KnowHowProtectedFunctionalSignature_ObjectChanged(object sender, EventArgs e)
        {
            ObjectChanged?.Invoke(this, e);
        }
        #endregion
    }
}
