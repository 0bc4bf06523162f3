/*
 * Represents a persisted B signature of a fixed type and converts it to and from XML. One
 * constructor wraps a descriptor and an already allocated value; the other rebuilds the descriptor
 * from the element's child values through the given determiner. ToXmlFunctions pairs each XML
 * element name with a getter, and the subclass part of hashing and equality looks only at
 * FixedType.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
	internal class PersistedFixedBSignature : PersistedBSignatureBase<IPersistedFixedBSignatureDescriptor, IPersistedFixedBSignature>, IPersistedFixedBSignature, IPersistedBSignature, IBSignature, IXmlPersist, IEquatable<IPersistedBSignature>, IFixedBSignature
	{
		public FailsafeFixedBSignatureType FixedType => SignatureDescriptorBase.FixedType;

		/// <summary>
		/// Yields the name and getter pairs in the order shown; the range type is not among them,
		/// so it cannot be read back from the XML.
		/// </summary>
		protected override IEnumerable<KeyValuePair<string, Func<IPersistedFixedBSignature, object>>> ToXmlFunctions
		{
			get
			{
				yield return new KeyValuePair<string, Func<IPersistedFixedBSignature, object>>("BSignatureValue", (IPersistedFixedBSignature s) => s.BSignatureValue);
				yield return new KeyValuePair<string, Func<IPersistedFixedBSignature, object>>("Name", (IPersistedFixedBSignature s) => s.SignatureName);
				yield return new KeyValuePair<string, Func<IPersistedFixedBSignature, object>>("ArrayQualifier", (IPersistedFixedBSignature s) => s.ArrayQualifier);
				yield return new KeyValuePair<string, Func<IPersistedFixedBSignature, object>>("LocalConstantName", (IPersistedFixedBSignature s) => s.LocalConstantDefinition.LocalConstantName);
				yield return new KeyValuePair<string, Func<IPersistedFixedBSignature, object>>("FailsafeBSignatureType", (IPersistedFixedBSignature s) => s.SignatureType);
				yield return new KeyValuePair<string, Func<IPersistedFixedBSignature, object>>("FailsafeFixedBSignatureType", (IPersistedFixedBSignature s) => s.FixedType);
			}
		}

		protected override string ElementName => "FailsafeFixedBSignature";

		public PersistedFixedBSignature(IPersistedFixedBSignatureDescriptor signatureDescriptor, int signatureValue)
			: base(signatureDescriptor, signatureValue)
		{
		}

		public PersistedFixedBSignature(XElement xElement, IPersistedSignatureDescriptorDeterminer descriptorDeterminer)
			: base(xElement)
		{
			// The descriptor is assigned only after the base constructor has run on the element,
			// and its range type is always Coded whatever the element contains.
			base.SignatureDescriptorBase = new PersistedFixedBSignatureDescriptor(descriptorDeterminer, SignatureNameFromXml(xElement), SignatureTypeFromXml(xElement), FixedTypeFromXml(xElement), LocalConstantNameFromXml(xElement), ArrayQualifierFromXml(xElement), FailsafeBSignatureRangeType.Coded);
		}

		private FailsafeFixedBSignatureType FixedTypeFromXml(XElement xElement)
		{
			// Reads the enum from the "value" attribute of the child element named
			// FailsafeFixedBSignatureType.
			return BSignatureXmlConstants.ParseEnumOfChildElementAttribute<FailsafeFixedBSignatureType>(xElement, "FailsafeFixedBSignatureType", "value");
		}

		protected override int GetHashCodeInternal()
		{
			return FixedType.GetHashCode();
		}

		protected override bool EqualsInternal(IPersistedBSignature other)
		{
			// Any other kind of persisted signature compares unequal here.
			if (other is IPersistedFixedBSignature persistedFixedBSignature)
			{
				return persistedFixedBSignature.FixedType.Equals(FixedType);
			}
			return false;
		}
	}
}
