using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.V13SP1
{
	internal class VarLineImportXml
	{
		private readonly VarTableImportXml m_VarTableImportXml;

		internal VarLineImportXml(VarTableImportXml varTableImportXml)
		{
			m_VarTableImportXml = varTableImportXml;
		}

		/// <summary>
		/// Imports a VarLine from a given <see cref="XmlReader"/> for the given table storage.
		/// </summary>
		internal IVarLineStorage StartImportVarLineXml(IVarTableStorage tableStorage, XmlReader reader, IList<OperandUpdateInfo> operandUpdateInfos)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (tableStorage == null)
			{
				throw new ArgumentNullException("tableStorage");
			}

			IVarLineStorage varLineStorage = ImportVarLineXml(tableStorage, reader, operandUpdateInfos);

			return varLineStorage;
		}

		/// <summary>
		/// Imports a VarLine from a given <see cref="XmlReader"/> into a new Var Line Storage.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to import from.</param>
		/// <param name="tableStorage">Is needed for TagSystemService.</param>
		/// <param name="operandUpdateInfos">Contains OperandUpdateInfos that will be needed for VarLine.</param>
		/// <returns>Returns a Var Line Storage.</returns>
		internal IVarLineStorage ImportVarLineXml(IVarTableStorage tableStorage, XmlReader reader, IList<OperandUpdateInfo> operandUpdateInfos)
		{
			if (tableStorage == null)
			{
				throw new ArgumentNullException("tableStorage");
			}

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			Dictionary<String, NameObjectCollection> varLineInitialAttributesAdditional = new Dictionary<String, NameObjectCollection>();

			int lineNum;
			int lineUId;
			// Order matters: the reader is only ever moved forward, so line data, monitor, modify
			// and force values must be read in the same order as they appear in the file.
			varLineInitialAttributesAdditional.Add("Line",
					ImportVarLineXml(tableStorage, reader, operandUpdateInfos, out lineNum, out lineUId));

			int lineValueUId;
			varLineInitialAttributesAdditional.Add("MonitorValue",
				ImportMonitorValueXml(reader, out lineValueUId));

			int modifyValueUId;
			varLineInitialAttributesAdditional.Add("ModifyValue",
				ImportModifyValueXml(reader, operandUpdateInfos, out modifyValueUId));

			int forceValueUId;
			varLineInitialAttributesAdditional.Add("ForceValue",
				ImportForceValueXml(reader, operandUpdateInfos, out forceValueUId));

			// A section whose start element is not found before the end of the input is stored as
			// a null entry under its key.
			return VarTableImportXml.CreateVarLineStorage(varLineInitialAttributesAdditional, tableStorage);
		}

		/// <summary>
		/// Imports a VarLine from a given <see cref="XmlReader"/> into a new <see cref="NameObjectCollection"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to import from.</param>
		/// <param name="tableStorage">Is needed for TagSystemService.</param>
		/// <param name="operandUpdateInfo">Contains OperandUpdateInfos that will be needed for VarLine.</param>
		/// <param name="lineNum">Number of line.</param>
		/// <param name="lineUId">UId of line.</param>
		/// <returns>Returns a NameObjectCollection.</returns>
		internal NameObjectCollection ImportVarLineXml(IVarTableStorage tableStorage, XmlReader reader, IList<OperandUpdateInfo> operandUpdateInfo, out Int32 lineNum, out Int32 lineUId)
		{
			NameObjectCollection varLineInitialAttributes = new NameObjectCollection();

			// At end of input without a Comment element, the line numbers are zero and null is
			// returned instead of an attribute set.
			reader.ReadToFollowing("Comment");
			if (reader.EOF)
			{
				lineNum = 0;
				lineUId = 0;
				return null;
			}

			// Steps past the Comment start element so the comment reader starts inside its
			// content.
			reader.Read();

			m_VarTableImportXml.ReadCommentAndAddToInitialAttributes(tableStorage.CoreObject.Context, reader, varLineInitialAttributes);

			// The following elements are read strictly by position, each
			// ReadElementContentAsString call moving to the next sibling, so their order in the
			// file is fixed. Unknown enum names throw ArgumentException, malformed numbers or
			// booleans throw FormatException.
			varLineInitialAttributes.Add("DefaultFormat", (Format)Enum.Parse(typeof(Format), reader.ReadElementContentAsString()));
			varLineInitialAttributes.Add("DisplayAddressString", reader.ReadElementContentAsString());
			varLineInitialAttributes.Add("DisplayTagString", reader.ReadElementContentAsString());
			int refId = Int32.Parse(reader.ReadElementContentAsString());
			refId = CheckRefIdWithOperandUpdateInfos(refId, operandUpdateInfo);
			varLineInitialAttributes.Add("RefId", refId);
			lineUId = Int32.Parse(reader.ReadElementContentAsString());
			varLineInitialAttributes.Add("UId", lineUId);
			// The line number is returned through the out parameter but is not stored in the
			// attributes.
			lineNum = Int32.Parse(reader.ReadElementContentAsString());
			varLineInitialAttributes.Add("Mute", Boolean.Parse(reader.ReadElementContentAsString()));
			varLineInitialAttributes.Add("Visible", Boolean.Parse(reader.ReadElementContentAsString()));

			// Optional trailing elements are scanned up to the closing VarLineData tag;
			// IsCommentLine is the only one kept.
			while (reader.Read())
			{
				if (reader.LocalName.Equals("VarLineData") && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}

				if (reader.LocalName.Equals("IsCommentLine"))
				{
					varLineInitialAttributes.Add("IsCommentLine", Boolean.Parse(reader.ReadElementContentAsString()));
				}
			}

			return varLineInitialAttributes;
		}

		/// <summary>
		/// Imports a MonitorValue from a given <see cref="XmlReader"/> into a new <see cref="NameObjectCollection"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to import from.</param>
		/// <param name="valueUId">UId of value.</param>
		/// <returns>Returns a NameObjectCollection.</returns>
		internal NameObjectCollection ImportMonitorValueXml(XmlReader reader, out Int32 valueUId)
		{
			NameObjectCollection monitorValueInitialAttributes = new NameObjectCollection();
			// Finds the next UId element in document order, wherever it appears after the line
			// data.
			reader.ReadToFollowing("UId");
			if (reader.EOF)
			{
				valueUId = 0;
				return null;
			}

			valueUId = Int32.Parse(reader.ReadElementContentAsString());
			monitorValueInitialAttributes.Add("Job", (VatJob)Enum.Parse(typeof(VatJob), reader.ReadElementContentAsString()));
			monitorValueInitialAttributes.Add("TriggerName", reader.ReadElementContentAsString());
			monitorValueInitialAttributes.Add("Format", (Format)Enum.Parse(typeof(Format), reader.ReadElementContentAsString()));
			monitorValueInitialAttributes.Add("FormatSize", Int32.Parse(reader.ReadElementContentAsString()));
			monitorValueInitialAttributes.Add("Checked", Boolean.Parse(reader.ReadElementContentAsString()));

			return monitorValueInitialAttributes;
		}

		/// <summary>
		/// Imports a ModifyValue from a given <see cref="XmlReader"/> into a new <see cref="NameObjectCollection"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to import from.</param>
		/// <param name="operandUpdateInfos">Is needed if we have an Update after an Import.</param>
		/// <param name="valueUId">UId of value.</param>
		/// <returns>Returns a NameObjectCollection.</returns>
		internal NameObjectCollection ImportModifyValueXml(XmlReader reader, IList<OperandUpdateInfo> operandUpdateInfos, out Int32 valueUId)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			NameObjectCollection modifyValueInitialAttributes = new NameObjectCollection();
			// Same search as the force value below, so a missing modify value makes the force
			// value search start from wherever this one stopped.
			reader.ReadToFollowing("InputString");
			if (reader.EOF)
			{
				valueUId = 0;
				return null;
			}

			modifyValueInitialAttributes.Add("InputString", reader.ReadElementContentAsString());
			// The reference id is remapped through the update infos, like the line's own reference
			// id.
			int refId = Int32.Parse(reader.ReadElementContentAsString());
			refId = CheckRefIdWithOperandUpdateInfos(refId, operandUpdateInfos);
			modifyValueInitialAttributes.Add("RefId", refId);
			// Skips any elements between the reference id and UId.
			reader.ReadToFollowing("UId");
			valueUId = Int32.Parse(reader.ReadElementContentAsString());
			modifyValueInitialAttributes.Add("UId", valueUId);
			modifyValueInitialAttributes.Add("Job", (VatJob)Enum.Parse(typeof(VatJob), reader.ReadElementContentAsString()));
			modifyValueInitialAttributes.Add("TriggerName", reader.ReadElementContentAsString());
			modifyValueInitialAttributes.Add("Format", (Format)Enum.Parse(typeof(Format), reader.ReadElementContentAsString()));
			modifyValueInitialAttributes.Add("FormatSize", Int32.Parse(reader.ReadElementContentAsString()));
			modifyValueInitialAttributes.Add("Checked", Boolean.Parse(reader.ReadElementContentAsString()));

			return modifyValueInitialAttributes;
		}

		/// <summary>
		/// Imports a ForceValue from a given <see cref="XmlReader"/> into a new <see cref="NameObjectCollection"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to import from.</param>
		/// <param name="operandUpdateInfo">Is needed if we have an Update after an Import.</param>
		/// <param name="valueUId">UId of value.</param>
		/// <returns>Returns a NameObjectCollection.</returns>
		internal NameObjectCollection ImportForceValueXml(XmlReader reader, IList<OperandUpdateInfo> operandUpdateInfo, out Int32 valueUId)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			NameObjectCollection forceValueInitialAttributes = new NameObjectCollection();
			reader.ReadToFollowing("InputString");
			if (reader.EOF)
			{
				valueUId = 0;
				return null;
			}

			forceValueInitialAttributes.Add("InputString", reader.ReadElementContentAsString());
			int refId = Int32.Parse(reader.ReadElementContentAsString());
			refId = CheckRefIdWithOperandUpdateInfos(refId, operandUpdateInfo);
			forceValueInitialAttributes.Add("RefId", refId);
			reader.ReadToFollowing("UId");
			valueUId = Int32.Parse(reader.ReadElementContentAsString());
			forceValueInitialAttributes.Add("UId", valueUId);
			forceValueInitialAttributes.Add("Job", (VatJob)Enum.Parse(typeof(VatJob), reader.ReadElementContentAsString()));
			forceValueInitialAttributes.Add("TriggerName", reader.ReadElementContentAsString());
			forceValueInitialAttributes.Add("Format", (Format)Enum.Parse(typeof(Format), reader.ReadElementContentAsString()));
			forceValueInitialAttributes.Add("FormatSize", Int32.Parse(reader.ReadElementContentAsString()));
			forceValueInitialAttributes.Add("Checked", Boolean.Parse(reader.ReadElementContentAsString()));

			return forceValueInitialAttributes;
		}

		private Int32 CheckRefIdWithOperandUpdateInfos(Int32 refId, IList<OperandUpdateInfo> operandUpdateInfos)
		{
			if (operandUpdateInfos == null)
			{
				return refId;
			}

			if (operandUpdateInfos.Count == 0)
			{
				return refId;
			}

			// Every matching info is applied in list order, so chains remap in turn: with 5→7 then
			// 7→9 in the list, 5 becomes 9, while 7→9 before 5→7 yields 7.
			foreach (OperandUpdateInfo opUpdateInfo in operandUpdateInfos)
			{
				// Only infos with reason RefIdValid and a matching old id change the value; an id
				// with no match is returned unchanged.
				if (opUpdateInfo.Reason == SyntaxCheckReason.RefIdValid && refId == opUpdateInfo.OldRefId)
				{
					refId = opUpdateInfo.NewRefId;
				}
			}

			return refId;
		}
	}
}
