/*
 * Stores an interface member as the name of its block plus an ordered list of name entries, one
 * for each item in the member's reversed Parents sequence and then one for the member itself, in a
 * form that can be written as XML. Equality requires the same block and the same names in the same
 * order, and the hash is built from the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
	public class DataMemberStorage : IDataMemberStorage, IEquatable<IDataMemberStorage>, IEquatable<DataMemberStorage>
	{
		[XmlElement]
		public List<QualifierStorage> Elements { get; set; }

		[XmlAttribute]
		public string Block { get; set; }

		[XmlIgnore]
		IEnumerable<IQualifierStorage> IDataMemberStorage.Elements => Elements;

		public DataMemberStorage(IInterfaceMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}
			Block = member.Block.Name;
			Elements = new List<QualifierStorage>(GetMemberElements(member));
		}

		/// <summary>
		/// Leaves Block and Elements null, and both must be set before Equals or GetHashCode is
		/// called, because those methods dereference them.
		/// </summary>
		internal DataMemberStorage()
		{
		}

		public bool Equals(IDataMemberStorage other)
		{
			return Equals(other as DataMemberStorage);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as DataMemberStorage);
		}

		public bool Equals(DataMemberStorage other)
		{
			return other != null && Block == other.Block && Elements.SequenceEqual(other.Elements);
		}

		public override int GetHashCode()
		{
			// Summing the element hashes ignores their order, so the lists A,B and B,A hash alike
			// even though Equals tells them apart.
			return Elements.Aggregate(0, (int x, QualifierStorage t) => x + t.GetHashCode()) + Block.GetHashCode() * 31;
		}

		private IEnumerable<QualifierStorage> GetMemberElements(IInterfaceMember member)
		{
			// If Parents yields B and then A for member C, the stored elements are A, B, C.
			foreach (IInterfaceMember parent in member.Parents.Reverse())
			{
				yield return GetSimpleMemberElement(parent);
			}
			yield return GetSimpleMemberElement(member);
		}

		private QualifierStorage GetSimpleMemberElement(IInterfaceMember member)
		{
			return new QualifierStorage
			{
				Identifier = member.Name
			};
		}
	}
}
