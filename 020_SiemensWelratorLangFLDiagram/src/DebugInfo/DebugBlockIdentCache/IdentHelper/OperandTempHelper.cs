/*
 * Serializes temporary operands to an "Operand" XML element and rebuilds them as new OperandTemp
 * objects, not as depository entries. The element carries only the reference id and the shared
 * operand attributes. Reading constructs an OperandTemp from the reference id, type class and bit
 * size it read, then verifies the width and bit size. Caching builds a fresh OperandTemp under the
 * cache's reference id and requires the same bit size and software type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
	internal class OperandTempHelper : IdentHelperBase, IIdentHelper
	{
		public const string xmlElement = "Operand";

		public OperandTempHelper(
			IIdentManager identManager,
			IIdentDepository identDepository,
			IWorkingContext workingContext,
			IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
			: base(identManager, identDepository, workingContext, debugBlockIdentCache)
		{
		}

		private void WriteIdentXml(XmlWriter writer, int refId, IOperand operand)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (operand == null)
			{
				throw new ArgumentNullException("operand");
			}

			writer.WriteStartElement(xmlElement);
			this.WriteIdentXmlRefId(writer, refId);
			this.WriteOperandAttributes(writer, operand);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reference ids are not compared, so two operands with different ref ids but the same bit
		/// size and software type count as equal.
		/// </summary>
		private bool HasSameContent(IOperand operand1, IOperand operand2)
		{
			if (operand1 == null || operand2 == null)
			{
				return false;
			}

			if (operand1.BitSize != operand2.BitSize)
			{
				return false;
			}

			if (HasSameContentOperandSoftwareType(operand1.Type, operand2.Type)
				== false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The reference id read here becomes part of the new operand instead of being returned
		/// separately.
		/// </summary>
		private IOperand ReadIdentXmlInternal(XmlReader reader)
		{
			OperandTemp operandTemp;

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			int refId = this.ReadIdentXmlRefId(reader);
			TypeClass type;
			string name;
			int numElements;
			OperandWidth width;
			uint bitSize;

			ReadOperandAttributes(reader, out type, out name, out numElements, out width, out bitSize);

			// create temp operand
			operandTemp = CreateOperandTemp(refId, type, bitSize);

			// compare ident content
			CompareOperandAttributesThrowExceptionOnError(operandTemp, type, width, bitSize);

			return operandTemp;
		}

		/// <summary>
		/// Note the constructor's argument order: refId, bitSize, type.
		/// </summary>
		private OperandTemp CreateOperandTemp(int refId, TypeClass type, uint bitSize)
		{
			return new OperandTemp(refId, bitSize, type);
		}

		/// <summary>
		/// The copy takes refIdOfCachedIdent, not the original's ref id. Because HasSameContent
		/// ignores ref ids, the check still passes when only the ids differ.
		/// </summary>
		private IOperand CacheOperandTemp(int refIdOfCachedIdent, IOperand operandTempToCache)
		{
			if (operandTempToCache == null)
			{
				throw new ArgumentNullException("operandTempToCache");
			}

			var operandTemp = this.CreateOperandTemp(refIdOfCachedIdent, operandTempToCache.Type.TypeClass, operandTempToCache.BitSize);

			if (!this.HasSameContent(operandTempToCache, operandTemp))
			{
				throw new DebugBlockIdentCacheException("Caching the OperandTemp was not successfull.");
			}
			return operandTemp;
		}

		/// <summary>
		/// The cast targets the concrete OperandTemp, so any other IOperand implementation throws
		/// InvalidCastException.
		/// </summary>
		public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
		{
			return this.CacheOperandTemp(refIdOfCachedIdent, (OperandTemp)identToCache);
		}

		public bool HasSameContent(IIdent ident1, IIdent ident2)
		{
			return this.HasSameContent((OperandTemp)ident1, (OperandTemp)ident2);
		}

		public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
		{
			this.WriteIdentXml(writer, refId, (OperandTemp)ident);
		}

		/// <summary>
		/// refId is taken from the rebuilt operand's RefId, which was constructed from the ref id
		/// read from the element.
		/// </summary>
		public IIdent ReadIdentXml(XmlReader reader, out int refId)
		{
			var opearndTemp = this.ReadIdentXmlInternal(reader);
			refId = opearndTemp.RefId;
			return opearndTemp;
		}
	}
}
