/*
 * Serializes simple-access idents to a "SimpleAccess" XML element and re-creates them through the
 * ident depository. The element holds the reference id, the shared operand attributes, IsByteBool
 * from SimaticStorageHelper, the ident name, and the range, absolute offset, simple-access
 * modifier and access modifier. Reading parses these attributes and deposits a simple access built
 * from type class, width, range, address and modifier, then checks width and bit size. Caching
 * deposits an equivalent entry and runs CompareBinaryCoding followed by a seven-field content
 * comparison that throws on mismatch. The public IIdentHelper methods cast and delegate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
	internal class SimpleAccessHelper : SimaticStorageHelper, IIdentHelper
	{
		public const string xmlElement = "SimpleAccess";

		/// <summary>
		/// Attribute names used both by the writer and by the reader in ReadIdentXmlInternal;
		/// changing one breaks reading of existing XML.
		/// </summary>
		private const string xmlAddress = "Address";
		private const string xmlRange = "Range";
		private const string xmlSimAccModifier = "SimAccModifier";
		private const string xmlAccessModifier = "AccessModifier";

		public SimpleAccessHelper(
			IIdentManager identManager,
			IIdentDepository identDepository,
			IWorkingContext workingContext,
			IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
			: base(identManager, identDepository, workingContext, debugBlockIdentCache)
		{
		}

		/// <summary>
		/// The depository takes its arguments in a different order (range, address, width,
		/// modifier, type). The `as` cast gives null for an unexpected result type.
		/// </summary>
		private ISimpleAccess CreateSimpleAccess(TypeClass type, OperandWidth width, OperandRange range
			, uint address, SimpleAccessModifier modifier)
		{
			return this.IdentDepository.DepositSimpleAccess(range, address, width, modifier, type)
				as ISimpleAccess;
		}

		/// <summary>
		/// The offset passed as address is AbsOffset, the same value that is written to the Address
		/// attribute. CompareBinaryCoding runs before the content check.
		/// </summary>
		private ISimpleAccess CacheSimpleAccess(ISimpleAccess simpleAccessToCache)
		{
			if (simpleAccessToCache == null)
			{
				throw new ArgumentNullException("simpleAccessToCache");
			}

			var simpleAccess = this.CreateSimpleAccess(simpleAccessToCache.Type.TypeClass, simpleAccessToCache.Width
				, simpleAccessToCache.Range, simpleAccessToCache.AbsOffset, simpleAccessToCache.SimAccModifier);

			this.CompareBinaryCoding(simpleAccessToCache, simpleAccess);

			if (!HasSameContent(simpleAccessToCache, simpleAccess))
			{
				throw new DebugBlockIdentCacheException("Caching the ISimpleAccess was not successfull.");
			}

			return simpleAccess;
		}

		/// <summary>
		/// Compares range, offset, software type, simple-access modifier, bit size, accessed area
		/// and width. The access modifier and name are not compared.
		/// </summary>
		private bool HasSameContent(ISimpleAccess simpleAccess1, ISimpleAccess simpleAccess2)
		{
			if (simpleAccess1 == null || simpleAccess2 == null)
			{
				return false;
			}

			if (simpleAccess1.Range != simpleAccess2.Range)
			{
				return false;
			}

			if (simpleAccess1.AbsOffset != simpleAccess2.AbsOffset)
			{
				return false;
			}

			if (HasSameContentOperandSoftwareType(simpleAccess1.Type, simpleAccess2.Type)
				== false)
			{
				return false;
			}

			if (simpleAccess1.SimAccModifier != simpleAccess2.SimAccModifier)
			{
				return false;
			}

			if (simpleAccess1.BitSize != simpleAccess2.BitSize)
			{
				return false;
			}

			if (simpleAccess1.AccessedArea != simpleAccess2.AccessedArea)
			{
				return false;
			}

			if (simpleAccess1.Width != simpleAccess2.Width)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Attributes are fetched by name, so their order in the element does not matter. A missing
		/// Range, Address or AccessModifier attribute makes the parse calls throw.
		/// </summary>
		private ISimpleAccess ReadIdentXmlInternal(XmlReader reader, out int refId)
		{
			ISimpleAccess simpleAccess;

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// Standard attributes
			refId = this.ReadIdentXmlRefId(reader);

			TypeClass type;
			string name;
			int numElements;
			OperandWidth width;
			uint bitSize;

			ReadOperandAttributes(reader, out type, out name, out numElements, out width, out bitSize);

			// indent name may not exist
			ReadIdentName(reader);

			// simatic storage attributes
			bool isByteBool;
			ReadSimaticStorageAttributes(reader, out isByteBool);

			// Specific attributes
			OperandRange range = (OperandRange)Enum.Parse(typeof(OperandRange), reader.GetAttribute(xmlRange));
			uint address = uint.Parse(reader.GetAttribute(xmlAddress));
			// Uses the same converter as WriteIdentXml, so the modifier text round-trips.
			SimpleAccessModifier modifier = SimpleAccessModifierXmlValueConvert.FromXmlValue(reader.GetAttribute(xmlSimAccModifier));
			AccessModifier accessModifier = (AccessModifier)Enum.Parse(typeof(AccessModifier), reader.GetAttribute(xmlAccessModifier));

			// Deposit in IIdentDepository
			simpleAccess = CreateSimpleAccess(type, width, range, address, modifier);

			// compare ident content
			CompareOperandAttributesThrowExceptionOnError(simpleAccess, type, width, bitSize);

			return simpleAccess;
		}

		/// <summary>
		/// Attribute writes must stay between WriteStartElement and WriteEndElement. Each one here
		/// has a matching read in ReadIdentXmlInternal.
		/// </summary>
		private void WriteIdentXml(XmlWriter writer, int refId, ISimpleAccess simpleAccess)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (simpleAccess == null)
			{
				throw new ArgumentNullException("simpleAccess");
			}

			writer.WriteStartElement(xmlElement);
			this.WriteIdentXmlRefId(writer, refId);
			this.WriteOperandAttributes(writer, simpleAccess);
			this.WriteSimaticStorageAttributes(writer, simpleAccess);
			this.WriteIdentName(writer, simpleAccess);

			writer.WriteAttributeString(xmlRange, simpleAccess.Range.ToString());
			// AbsOffset is written in decimal and read back with uint.Parse.
			writer.WriteAttributeString(xmlAddress, simpleAccess.AbsOffset.ToString());
			writer.WriteAttributeString(xmlSimAccModifier, SimpleAccessModifierXmlValueConvert.ToXmlValue(simpleAccess.SimAccModifier));
			writer.WriteAttributeString(xmlAccessModifier, simpleAccess.AccessModifier.ToString());

			writer.WriteEndElement();
		}

		/// <summary>
		/// The cast throws InvalidCastException for idents that are not ISimpleAccess.
		/// </summary>
		public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
		{
			return this.CacheSimpleAccess((ISimpleAccess)identToCache);
		}

		public bool HasSameContent(IIdent ident1, IIdent ident2)
		{
			return this.HasSameContent((ISimpleAccess)ident1, (ISimpleAccess)ident2);
		}

		public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
		{
			this.WriteIdentXml(writer, refId, (ISimpleAccess)ident);
		}

		public IIdent ReadIdentXml(XmlReader reader, out int refId)
		{
			return this.ReadIdentXmlInternal(reader, out refId);
		}
	}
}
