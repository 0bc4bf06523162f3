/*
 * Immutable record of a Type, an object and an Overwritable flag, of the kind the transformer
 * hands as a sequence to the identifier context's SetBlock, created directly or through
 * CreateContextElement.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class ContextElement : IContextElement
	{
		public ContextElement(Type elementType, object elementObject, bool overwritable = false)
		{
			this.ElementType = elementType;
			this.ElementObject = elementObject;
			this.Overwritable = overwritable;
		}

		public Type ElementType { get; }
		public object ElementObject { get;}

		public bool Overwritable { get; }

		public static IContextElement CreateContextElement(Type elementType, object elementObject, bool overwritable = false)
		{
			return new ContextElement(elementType, elementObject, overwritable);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}
			var otherContextElement = other as ContextElement;
			if (otherContextElement == null)
			{
				return false;
			}
			// ElementObject is compared by reference, so two elements wrapping equal but distinct
			// objects are unequal; the hash stays consistent with this because equal references
			// give equal hashes.
			return ElementObject == otherContextElement.ElementObject && ElementType == otherContextElement.ElementType && Overwritable == otherContextElement.Overwritable;
		}

		public override int GetHashCode()
		{
			// ElementType and ElementObject must be non-null here, or computing the hash throws
			// NullReferenceException.
			return (ElementType.GetHashCode() * 13) ^ (ElementObject.GetHashCode() * 17) ^ (Overwritable.GetHashCode() * 23);
		}
	}
}
