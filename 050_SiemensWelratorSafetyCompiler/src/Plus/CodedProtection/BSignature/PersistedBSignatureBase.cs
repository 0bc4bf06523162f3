/*
 * Shared base for persisted B-signatures. It holds a typed descriptor and the integer value,
 * provides helpers that parse the child elements of a signature XML element, and writes itself
 * back using the ElementName and ToXmlFunctions a subclass supplies. CreateFromXml picks the
 * concrete class from the element name. Changing the value or the local constant name, and
 * deleting, all go through the descriptor's determiner, which persists or removes the signatures.
 * Equality and hashing use signature type, temp index, array qualifier, value and local constant
 * definition, with hooks a subclass can extend.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    [System.Diagnostics.DebuggerDisplay("SignatureType:{SignatureType} Value:{BSignatureValue} TempIndex:{TempIndex} ArrayQualifier:{ArrayQualifier}")]
    internal abstract class PersistedBSignatureBase<TDescriptor, TSignature> : IPersistedBSignature,
        System.IEquatable<IPersistedBSignature>, IPersistedBSignatureChange
        where TDescriptor : IPersistedBSignatureDescriptor
        where TSignature : IBSignature
    {
        protected abstract string ElementName { get; }
        protected abstract IEnumerable<KeyValuePair<string, System.Func<TSignature,object>>> ToXmlFunctions { get; }

        /// <summary>
        /// Set by the descriptor constructor. After the XML constructor it stays unset until the
        /// subclass assigns it, as PersistedBSignature does; every descriptor-backed property
        /// depends on that assignment.
        /// </summary>
        protected TDescriptor SignatureDescriptorBase { get; set; }

        public IPersistedBSignatureDescriptor SignatureDescriptor
        {
            get { return SignatureDescriptorBase; }
        }

        /// <summary>
        /// Dispatches on the local name only, so XML namespaces play no part. Any other name throws
        /// InvalidOperationException.
        /// </summary>
        internal static IPersistedBSignature CreateFromXml(XElement xElement,
            IPersistedSignatureDescriptorDeterminer descriptorDeterminer)
        {
            if (xElement.Name.LocalName == "FailsafeFixedBSignature")
                return new PersistedFixedBSignature(xElement, descriptorDeterminer);
            if (xElement.Name.LocalName == "PropagationSignature")
                return new PersistedPropagationExpectationSignature(xElement, descriptorDeterminer);
            if (xElement.Name.LocalName == "FailsafeBSignature")
                return new PersistedBSignature(xElement, descriptorDeterminer);
            throw new System.InvalidOperationException("element with name " + xElement.Name.LocalName + " cannot be handled.");
        }

        /// <summary>
        /// The value is stored as given; no range check happens here.
        /// </summary>
        protected PersistedBSignatureBase(TDescriptor signatureDescriptor, int signatureValue)
        {
            if (signatureDescriptor == null)
                throw new ArgumentNullException("signatureDescriptor");
            SignatureDescriptorBase = signatureDescriptor;
            BSignatureValue = signatureValue;
        }

        /// <summary>
        /// Only the value is read here; the subclass must build SignatureDescriptorBase from the
        /// remaining children.
        /// </summary>
        protected PersistedBSignatureBase(XElement xElement)
        {
            BSignatureValue = BSignatureValueFromXml(xElement);
        }

        protected FailsafeBSignatureType SignatureTypeFromXml(XElement xElement)
        {
            return BSignatureXmlConstants.ParseEnumOfChildElementAttribute<FailsafeBSignatureType>(
                xElement, "FailsafeBSignatureType", "value");
        }

        protected int TempIndexFromXml(XElement xElement)
        {
            return BSignatureXmlConstants.ParseIntValueOfChildElement(xElement, "TempIndex");
        }

        protected string SignatureNameFromXml(XElement xElement)
        {
            return BSignatureXmlConstants.GetValueAttributeFromChildElement(xElement, "Name");
        }

        protected IArrayQualifier ArrayQualifierFromXml(XElement xElement)
        {
            var qualifierString = BSignatureXmlConstants.GetValueAttributeFromChildElement(xElement,
                "ArrayQualifier");
            // A missing or empty qualifier means the signature has no array qualifier.
            if (string.IsNullOrEmpty(qualifierString))
            {
                return Compiler.Plus.CodedProtection.BSignature.ArrayQualifier.NoArrayQualifier;
            }
            // Example: "2,0" becomes the indices 2 and 0. Empty entries, as in "2,,0" or from a
            // trailing comma, are dropped, and a non-numeric entry makes Int32.Parse throw
            // FormatException.
            return Compiler.Plus.CodedProtection.BSignature.ArrayQualifier.GetArrayQualifier(qualifierString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => Int32.Parse(t)).ToArray());
        }

        protected int BSignatureValueFromXml(XElement xElement)
        {
            return BSignatureXmlConstants.ParseIntValueOfChildElement(xElement, "BSignatureValue");
        }

        protected LocalConstantDefinition LocalConstantNameFromXml(XElement xElement)
        {
            // Elements without this child get the default definition, which ObjectToXml in turn
            // writes without the child when it has no name.
            if (BSignatureXmlConstants.HasChildElement(xElement, "LocalConstantName"))
            {
                return LocalConstantDefinition.CreateDefinition(
                    BSignatureXmlConstants.GetValueAttributeFromChildElement(xElement,
                    "LocalConstantName"));
            }
            return LocalConstantDefinition.CreateDefaultDefinition();
        }

        public string SignatureName
        {
            get { return SignatureDescriptorBase.IdentifierName; }
        }

        public FailsafeBSignatureType SignatureType
        {
            get { return SignatureDescriptorBase.FailsafeBSignatureType; }
        }

        public IArrayQualifier ArrayQualifier
        {
            get { return SignatureDescriptorBase.ArrayQualifier; }
        }

        public int BSignatureValue { get; private set; }

        public string BSignature
        {
            // The invariant culture keeps the text independent of the current culture's number
            // formatting.
            get { return BSignatureValue.ToString(CultureInfo.InvariantCulture); }
        }

        public int TempIndex
        {
            get { return SignatureDescriptorBase.TempIndex; }
        }

        public LocalConstantDefinition LocalConstantDefinition
        {
            get
            {
                return SignatureDescriptorBase.LocalConstantDefinition;
            }
        }

        /// <summary>
        /// The new value is persisted at once; each call triggers PersistBSignatures on the
        /// determiner.
        /// </summary>
        public void ChangeBSignatureValue(int value)
        {
            BSignatureValue = value;
            SignatureDescriptor.DescriptorDeterminer.PersistBSignatures();
        }

        /// <summary>
        /// The name change goes to the descriptor and is then persisted through the determiner,
        /// like a value change.
        /// </summary>
        public void ChangeLocalConstantName(string localConstantName)
        {
            SignatureDescriptorBase.ChangeLocalConstantName(localConstantName);
            SignatureDescriptor.DescriptorDeterminer.PersistBSignatures();
        }

        public XElement ObjectToXml()
        {
            XElement propagationElement = new XElement(ElementName);
            AddElements(propagationElement);
            return propagationElement;
        }

        public void Delete()
        {
            // Removal is left entirely to the determiner.
            SignatureDescriptor.DescriptorDeterminer.DeleteSignature(this);
        }

        private void AddElements(XElement xElement)
        {
            foreach (var keyValuePair in ToXmlFunctions)
            {
                // The LocalConstantName entry is written only when a name exists; every other
                // entry is written every time.
                if (!keyValuePair.Key.Equals("LocalConstantName") || this.LocalConstantDefinition.HasLocalConstantName)
                {
                    var element = new XElement(keyValuePair.Key);
                    element.Add(new XAttribute("value",
                        keyValuePair.Value.Invoke((TSignature)(object) this).ToString()));
                    xElement.Add(element);
                }
            }
        }

        public bool Equals(IPersistedBSignature other)
        {
            if (other == null)
                return false;
            // SignatureName is not compared, and neither is the other object's concrete type. Only
            // this object's EqualsInternal hook is consulted.
            if (other.SignatureType.Equals(SignatureType) && other.TempIndex.Equals(TempIndex) &&
                other.ArrayQualifier.Equals(ArrayQualifier) && other.BSignatureValue.Equals(BSignatureValue) &&
                other.LocalConstantDefinition.Equals(LocalConstantDefinition) && EqualsInternal(other))
                return true;
            return false;
        }

        /// <summary>
        /// A subclass overrides this to compare its extra data; the base adds no condition.
        /// </summary>
        protected virtual bool EqualsInternal(IPersistedBSignature other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            // A non-signature object becomes null through "as" and compares unequal.
            return Equals(obj as IPersistedBSignature);
        }

        /// <summary>
        /// Must agree with Equals: uses the same fields; the local constant definition's hash
        /// leaves out its name, as a definition without a name matches any other.
        /// </summary>
        public override int GetHashCode()
        {
            // Equal objects need equal hashes, so a subclass that compares extra data in
            // EqualsInternal has to mix it in through GetHashCodeInternal.
            return SignatureType.GetHashCode() ^ TempIndex.GetHashCode() ^
                ArrayQualifier.GetHashCode() ^ BSignatureValue.GetHashCode() ^
                LocalConstantDefinition.GetHashCode() ^ GetHashCodeInternal();
        }

        protected virtual int GetHashCodeInternal()
        {
            // The base contributes a constant, which does not change which objects hash alike.
            return 13;
        }
    }
}
