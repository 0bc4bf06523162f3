/*
 * Reads a Labels element into a list of label declarations, writes that list back as XML, and
 * hands each declaration to a network writer as a label. Import scans forward for LabelDeclaration
 * start elements and peeks at each one's UId before delegating to LabelDeclarationOpns.Import.
 * Create and Export walk the same list in order. The list exists only once a declaration has been
 * read, which IsLabelDeclarationsDefined records.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class LabelsOpns
	{
		public IList<LabelDeclarationOpns> LabelDeclarations { get; set; }

		public bool IsLabelDeclarationsDefined { get; set; }

		public static LabelsOpns Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			LabelsOpns labelsOpns = new LabelsOpns();
			// An empty Labels element ends the loop before any read. Otherwise each pass advances
			// one node and skips everything except LabelDeclaration start elements.
			while ((!xmlReader.IsEmptyElement || !(xmlReader.Name == "Labels")) && xmlReader.Read())
			{
				if (xmlReader.NodeType != XmlNodeType.Element || !(xmlReader.Name == "LabelDeclaration"))
				{
					continue;
				}
				bool isUidDefined = false;
				int value = 0;
				// The static flag suspends the UId check only while this peek runs. The finally
				// resets it even if Import throws, because the flag is shared by every caller.
				GeneralAttributesOpns.IsUIdCheckSuspended = true;
				try
				{
					GeneralAttributesOpns.Import(xmlReader, string.Empty, ref isUidDefined, ref value);
				}
				finally
				{
					GeneralAttributesOpns.IsUIdCheckSuspended = false;
				}
				if (isUidDefined)
				{
					// parentUId is overwritten and not restored, so a later declaration without a
					// UId reports the last one seen: after a declaration with UId 21, the next one
					// is imported with "21".
					parentUId = value.ToString();
				}
				// The list is created lazily, so an input with no declarations leaves
				// LabelDeclarations null.
				if (!labelsOpns.IsLabelDeclarationsDefined)
				{
					labelsOpns.LabelDeclarations = new List<LabelDeclarationOpns>();
					labelsOpns.IsLabelDeclarationsDefined = true;
				}
				labelsOpns.LabelDeclarations.Add(LabelDeclarationOpns.Import(xmlReader, language, parentUId));
			}
			return labelsOpns;
		}

		internal static void Create(CreateDependency createDependency, LabelsOpns labelsOpns, IExchangeNetEOM eomNetWriter)
		{
			if (createDependency == null)
			{
				throw new ArgumentNullException("createDependency");
			}
			if (createDependency.CompileUnit == null)
			{
				throw new ArgumentException("createDependency.CompileUnit == null", "createDependency");
			}
			if (labelsOpns == null)
			{
				throw new ArgumentNullException("labelsOpns");
			}
			if (!labelsOpns.IsLabelDeclarationsDefined)
			{
				return;
			}
			foreach (LabelDeclarationOpns labelDeclaration in labelsOpns.LabelDeclarations)
			{
				// Each declaration gets its own parameters object. Its Uid is read after
				// LabelDeclarationOpns.Create has received that object, and is then attached to
				// the new label.
				CreateParameters createParameters = new CreateParameters
				{
					OperationID = 0,
					Dependency = createDependency,
					ParentUid = createDependency.parentUId
				};
				IIdentDataEOM identData = LabelDeclarationOpns.Create(labelDeclaration, createParameters, createDependency.CompileUnit.ProgrammingLanguage);
				IExchangeReferenceEOM item = eomNetWriter.AddLabel();
				item.AddIdentData(identData);
				item.AddUId(createParameters.Uid);
			}
		}

		public static void Export(XmlWriter writer, CompileUnitExportFlags flags, LabelsOpns labelsOpns, ProgrammingLanguage language = default(ProgrammingLanguage))
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (labelsOpns == null)
			{
				throw new ArgumentNullException("labelsOpns");
			}
			// This tests the list rather than IsLabelDeclarationsDefined, so a null or empty list
			// writes no Labels element at all.
			if (labelsOpns.LabelDeclarations != null && labelsOpns.LabelDeclarations.Count > 0)
			{
				writer.WriteStartElement("Labels");
				foreach (LabelDeclarationOpns labelDeclaration in labelsOpns.LabelDeclarations)
				{
					LabelDeclarationOpns.Export(writer, flags, labelDeclaration, language);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Only rejects null.
		/// </summary>
		internal static void CheckOnOpnsImport(LabelsOpns labelsOpns)
		{
			if (labelsOpns == null)
			{
				throw new ArgumentNullException("labelsOpns");
			}
		}
	}
}
