/*
 * Wraps one identifier string, written as an XML attribute, and bases equality and hashing on that
 * string alone.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
	[Serializable]
	public class QualifierStorage : IQualifierStorage, IEquatable<IQualifierStorage>
	{
		[System.Xml.Serialization.XmlAttribute]
		public string Identifier { get; set; }

		public bool Equals(IQualifierStorage other)
		{
			return Equals(other as QualifierStorage);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as QualifierStorage);
		}

		public bool Equals(QualifierStorage other)
		{
			return other != null && Identifier == other.Identifier;
		}

		public override int GetHashCode()
		{
			// A null Identifier makes this throw, although Equals treats two null Identifiers as
			// equal.
			return Identifier.GetHashCode();
		}
	}
}
