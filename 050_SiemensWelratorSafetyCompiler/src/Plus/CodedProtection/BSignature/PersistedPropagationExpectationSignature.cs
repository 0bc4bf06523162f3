/*
 * Represents a persisted propagation expectation signature, whose expectation value is the stored
 * B signature value and whose expectation index comes from its descriptor. It is written to XML as
 * value, local constant name and index, and the XML constructor rebuilds the descriptor from the
 * index and the local constant name only.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
	internal class PersistedPropagationExpectationSignature : PersistedBSignatureBase<IPersistedPropagationExpectationSignatureDescriptor, IPersistedPropagationExpectationSignature>, IPersistedPropagationExpectationSignature, IPropagationExpectationSignature, IBSignature, IPersistedBSignature, IXmlPersist, IEquatable<IPersistedBSignature>
	{
		/// <summary>
		/// Alias for BSignatureValue, so the two always agree.
		/// </summary>
		public int ExpectationValue => BSignatureValue;

		public int ExpectationIndex => SignatureDescriptorBase.ExpectationIndex;

		protected override string ElementName => "PropagationSignature";

		protected override IEnumerable<KeyValuePair<string, Func<IPersistedPropagationExpectationSignature, object>>> ToXmlFunctions
		{
			get
			{
				yield return new KeyValuePair<string, Func<IPersistedPropagationExpectationSignature, object>>("BSignatureValue", (IPersistedPropagationExpectationSignature s) => s.BSignatureValue);
				yield return new KeyValuePair<string, Func<IPersistedPropagationExpectationSignature, object>>("LocalConstantName", (IPersistedPropagationExpectationSignature s) => s.LocalConstantDefinition.LocalConstantName);
				yield return new KeyValuePair<string, Func<IPersistedPropagationExpectationSignature, object>>("ExpectationIndex", (IPersistedPropagationExpectationSignature s) => s.ExpectationIndex);
			}
		}

		public PersistedPropagationExpectationSignature(IPersistedPropagationExpectationSignatureDescriptor signatureDescriptor, int signatureValue)
			: base(signatureDescriptor, signatureValue)
		{
		}

		public PersistedPropagationExpectationSignature(XElement xElement, IPersistedSignatureDescriptorDeterminer descriptorDeterminer)
			: base(xElement)
		{
			base.SignatureDescriptorBase = new PersistedPropagationExpectationSignatureDescriptor(descriptorDeterminer, ExpectationIndexFromXml(xElement), LocalConstantNameFromXml(xElement));
		}

		private int ExpectationIndexFromXml(XElement xElement)
		{
			// Parses an int from the ExpectationIndex child element.
			return BSignatureXmlConstants.ParseIntValueOfChildElement(xElement, "ExpectationIndex");
		}

		protected override int GetHashCodeInternal()
		{
			// XOR of two int hashes, which equal the ints themselves: value 5 with index 3 gives
			// 6, and so does value 3 with index 5, a pair EqualsInternal still tells apart.
			return ExpectationValue.GetHashCode() ^ ExpectationIndex.GetHashCode();
		}

		protected override bool EqualsInternal(IPersistedBSignature other)
		{
			// Accepts any IPropagationExpectationSignature, not only persisted ones, and requires
			// both value and index to match.
			if (other is IPropagationExpectationSignature propagationExpectationSignature)
			{
				if (propagationExpectationSignature.ExpectationValue.Equals(ExpectationValue))
				{
					return propagationExpectationSignature.ExpectationIndex.Equals(ExpectationIndex);
				}
				return false;
			}
			return false;
		}
	}
}
