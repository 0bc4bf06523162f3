/*
 * Converts native-register idents to and from an XML element for the debug block ident cache, and
 * re-creates them through the ident depository. Writing emits a "NativeRegister" element holding
 * the reference id, the operand attributes shared by the base class, and a Register attribute.
 * Reading parses the same attributes, deposits a register with that name and type class, and then
 * checks the result against the width and bit size it read. Caching deposits a register built from
 * the given one's name and type class and requires equal content. The public IIdentHelper methods
 * cast the IIdent and pass it to private typed counterparts.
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
	internal class NativeRegisterHelper : IdentHelperBase, IIdentHelper
	{
		/// <summary>
		/// Element name for one native register; ReadIdentXml expects the reader to be positioned
		/// on such an element.
		/// </summary>
		public const string xmlElement = "NativeRegister";
		/// <summary>
		/// Attribute that holds the register name as the enum member's text.
		/// </summary>
		public const string xmlRegister = "Register";

		public NativeRegisterHelper(
			IIdentManager identManager,
			IIdentDepository identDepository,
			IWorkingContext workingContext,
			IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
			: base(identManager, identDepository, workingContext, debugBlockIdentCache)
		{
		}

		/// <summary>
		/// The `as` cast yields null if the depository returns something that is not an
		/// INativeRegister, and HasSameContent then reports a mismatch.
		/// </summary>
		private INativeRegister CreateNativeRegister(RegisterName register, TypeClass operandType)
		{
			return this.IdentDepository.DepositNativeRegister(register, operandType) as INativeRegister;
		}

		/// <summary>
		/// Builds "NativeRegister_" followed by the register name, for example "NativeRegister_"
		/// plus the enum text. Any other ident kind gets string.Empty.
		/// </summary>
		protected override string GetNameForIdent(IIdent ident)
		{
			var name = string.Empty;

			if (ident is INativeRegister nativeRegister)
			{
				name = $"NativeRegister_{nativeRegister.RegisterName}";
			}

			return name;
		}

		/// <summary>
		/// Two registers count as equal when their register names and operand software types match;
		/// a null on either side gives false.
		/// </summary>
		private bool HasSameContent(INativeRegister nativeRegister1, INativeRegister nativeRegister2)
		{
			if (nativeRegister1 == null || nativeRegister2 == null)
			{
				return false;
			}

			if (nativeRegister1.RegisterName != nativeRegister2.RegisterName)
			{
				return false;
			}

			if (HasSameContentOperandSoftwareType(nativeRegister1.Type, nativeRegister2.Type)
				== false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Attributes go out in this order: reference id, operand attributes, then Register. All of
		/// them are written before WriteEndElement closes the element.
		/// </summary>
		private void WriteIdentXml(XmlWriter writer, int refId, INativeRegister nativeRegister)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (nativeRegister == null)
			{
				throw new ArgumentNullException("nativeRegister");
			}

			writer.WriteStartElement(xmlElement);
			this.WriteIdentXmlRefId(writer, refId);
			this.WriteOperandAttributes(writer, nativeRegister);

			// The enum's ToString gives the member name, which Enum.Parse in ReadIdentXmlInternal
			// turns back into the value.
			writer.WriteAttributeString(xmlRegister, nativeRegister.RegisterName.ToString());

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads attributes from the element the reader is on; refId is set before any parsing that
		/// can throw.
		/// </summary>
		private INativeRegister ReadIdentXmlInternal(XmlReader reader, out int refId)
		{
			INativeRegister nativeRegister = null;

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			refId = this.ReadIdentXmlRefId(reader);

			TypeClass type;
			string name;
			int numElements;
			OperandWidth width;
			uint bitSize;

			// Fills the operand attributes written by WriteOperandAttributes; only type, width and
			// bitSize are used below.
			ReadOperandAttributes(reader, out type, out name, out numElements, out width, out bitSize);

			// read specific attribute
			var registerName = (RegisterName)Enum.Parse(typeof(RegisterName), reader.GetAttribute(xmlRegister));

			// create native register
			nativeRegister = CreateNativeRegister(registerName, type);

			// compare ident content
			CompareOperandAttributesThrowExceptionOnError(nativeRegister, type, width, bitSize);

			return nativeRegister;
		}

		/// <summary>
		/// Re-deposits a register from the given register's name and type class. It throws
		/// DebugBlockIdentCacheException when the deposited result differs, which also covers a
		/// null result from CreateNativeRegister.
		/// </summary>
		private INativeRegister CacheNativeRegister(INativeRegister nativeRegisterToCache)
		{
			if (nativeRegisterToCache == null)
			{
				throw new ArgumentNullException("nativeRegisterToCache");
			}

			var nativeRegister = this.CreateNativeRegister(nativeRegisterToCache.RegisterName, nativeRegisterToCache.Type.TypeClass);

			if (!this.HasSameContent(nativeRegisterToCache, nativeRegister))
			{
				throw new DebugBlockIdentCacheException("Caching the INativeRegister was not successfull.");
			}
			return nativeRegister;
		}

		/// <summary>
		/// The result depends only on the register name and type class of identToCache. The cast
		/// throws InvalidCastException for other ident kinds.
		/// </summary>
		public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
		{
			return this.CacheNativeRegister((INativeRegister)identToCache);
		}

		public bool HasSameContent(IIdent ident1, IIdent ident2)
		{
			return this.HasSameContent((INativeRegister)ident1, (INativeRegister)ident2);
		}

		/// <summary>
		/// Only the single ident is written here.
		/// </summary>
		public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
		{
			this.WriteIdentXml(writer, refId, (INativeRegister)ident);
		}

		public IIdent ReadIdentXml(XmlReader reader, out int refId)
		{
			return this.ReadIdentXmlInternal(reader, out refId);
		}
	}
}
