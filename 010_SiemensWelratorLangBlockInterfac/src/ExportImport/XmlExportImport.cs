using System;
using System.IO;

using System.Xml;
using System.Xml.Schema;

using Siemens.Welrator.PlcLanguages.BlockInterfaceProxy;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.BlockInterface.Services.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer;
using Siemens.Welrator.Lang.Documents.DocumentService.Public;
using SetValueContext = Siemens.Welrator.PlcLanguages.Public.BlockInterface.SetValueContext;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// Adapts one block declaration to the XML export and import formats. Every public operation
    /// runs inside a block-interface transaction.
    /// </summary>
    internal sealed class XmlExportImport : IXmlExportImport
	{
		private readonly IDeclaration m_Declaration;

		public XmlExportImport(IDeclaration decl)
		{
            if (decl == null)
			    throw new ArgumentNullException("decl");

			m_Declaration = decl;
		}

		#region IXmlExportImport Member

		/// <summary>
		/// Every mode except AldeDor can always be exported; AldeDor also needs the
		/// declaration to already have offsets.
		/// </summary>
		bool IXmlExportImport.CanBeExported(XmlExportImportMode mode)
		{
			return ((mode != XmlExportImportMode.AldeDor) || m_Declaration.HasOffsets);
		}

		#region IXmlExportImport private Member

		bool IXmlExportImport.Export(
			XmlExportInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			IStorageManager storageManager = m_Declaration.StorageManager;
			// Passing false means the check never creates a root as a side effect, so an
			// uninitialised block is rejected instead of being silently initialised.
			if (storageManager.GetRoot(upload: false) == null)
			{
				throw new ExportImportException("May not export into Block that is not initialized");
			}

			using (BlockInterfaceContext.RequireTransaction())
			{
				bool bResult = false;

				switch (info.Mode)
				{
					case XmlExportImportMode.Legacy:
                        bResult = LegacyIxtaRomlExporter.Export(m_Declaration, info);
						break;

					case XmlExportImportMode.Library:
						bResult = LibraryExport.Export(m_Declaration, info);
						break;

					case XmlExportImportMode.AldeDor:
                        // Each format fixes its schema version before its exporter runs, so the
                        // written XML uses the current version.
                        Siemens.Welrator.Lang.IPI.Common.IPIXmlHandling.DetermineSchemaVersion();
						bResult = ExportIPI(info);
						break;

					case XmlExportImportMode.OfficialXML:
						OpennessXmlHandling.DetermineSchemaVersion();
						bResult = ExportOfficial(info);
						break;

					case XmlExportImportMode.HmiCrossRef:
						bResult = ExportProject(info);
						break;

					default:
						throw new ArgumentException("invalid export flag: " + info.Mode.ToString());
				}

                // Workaround for undetermined bug
                GC.KeepAlive(storageManager);

				return bResult;
			}
		}

		/// <summary>
		/// Snapshot values go straight to the caller's writer, with no mode switch.
		/// </summary>
		bool IXmlExportImport.ExportSnapshotValues(XmlWriter wr)
		{
			
			if (wr == null)
				throw new ArgumentNullException("wr");

			using (BlockInterfaceContext.RequireTransaction())
			{
				return SnapshotExport.Export(m_Declaration, wr);
			}
		}

		bool IXmlExportImport.Import(
			XmlImportInfo info)
		{
			// Always returns true; failures arrive as exceptions from the static Import, never as
			// false.
			Import(m_Declaration, info);
			return true;
		}

		bool IXmlExportImport.ValidateXml(
			XmlImportInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			// Only OfficialXML has a schema check here; any other mode throws rather than
			// returning false.
			if (info.Mode != XmlExportImportMode.OfficialXML)
				throw new NotImplementedException("XML validation implemented only for OfficialXML");
			return OpennessXmlHandling.CheckSchema(info.DataReader, true).Success;
		}

		private bool ExportIPI(XmlExportInfo exportInfo)
		{   // Currenlty it is not possible to export the block parameter in IPI manner.
			// A fresh export info with fixed flags is used because block parameters cannot be
			// exported in IPI form.
			XmlExportInfo tempExportInfo = new XmlExportInfo(exportInfo.DataWriter, exportInfo.Mode, false, true);

			// The factory returns null for OBs and functions in the IPI dialect, so those block
			// types throw here.
			BlockInterfaceExporter exporter = OfficialExporterFactory.Create(m_Declaration, tempExportInfo, OfficialXmlDialect.WelratorIPI);
			if (exporter == null)
				throw new ExportImportException("unsupported block type: " + m_Declaration.BlockType.ToString());

			// workaround: instance DB can be exported only in the context of another block
			if (m_Declaration.BlockType == BlockClass.DB && !m_Declaration.IsSharedDB && m_Declaration.BlockTypeFamily != BlockTypeFamily.ArrayDB)
				return true;
			try
			{
				exporter.Export();
			}
			catch (ExportImportException)
			{
				return false;
			}
			return true;
		}

		private bool ExportProject(
			XmlExportInfo exportInfo)
		{
			BlockInterfaceExporter exporter = OfficialExporterFactory.Create(m_Declaration, exportInfo, OfficialXmlDialect.AldeDorExtended);

			if (exporter == null)
				throw new ExportImportException("unsupported block type: " + m_Declaration.BlockType.ToString());

			try
			{
				exporter.Export();
			}
			catch (ExportImportException)
			{
				return false;
			}

			return true;
		}

		private bool ExportOfficial(
			XmlExportInfo exportInfo)
		{
			BlockInterfaceExporter exporter = OfficialExporterFactory.Create(m_Declaration, exportInfo);
			// Unlike the IPI and cross-reference paths, an unsupported block type here gives false
			// instead of an exception.
			if (exporter == null)
				return false;

			try
			{
				exporter.Export();
			}
			catch (ExportImportException)
			{
				return false;
			}

			return true;
		}



		#endregion

        #endregion



		/// <summary>
		/// Imports in a transaction, with value writes tagged as XML import. The Interface element
		/// must be found before the legacy and library paths can run.
		/// </summary>
		public static void Import(IDeclaration decl, XmlImportInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");

            using (BlockInterfaceContext.RequireTransaction())
			{
                using (decl.ValueAccess.SetContext(SetValueContext.XmlImport))
				{
					// The interface is frozen before any reader is touched.
					Utilities.TrySetInterfaceFreezed(decl);

					XmlReader xmlReader = info.DataReader;
					switch (info.Mode)
					{
						case XmlExportImportMode.OfficialXML:
						case XmlExportImportMode.HmiCrossRef:
							// Official and cross-reference imports run in the import/export
							// operation context; IPI imports share the same core without switching
							// context.
							using (PlcLanguages.PLInternal.GlobalContext.SwitchContext(PlcLanguages.PLInternal.OperationContext.ImportExport))
							{
								PerformAldeDorImport(decl, info);
							}
							break;
						case XmlExportImportMode.WelratorIPI:
							PerformAldeDorImport(decl, info);
							break;
						default:
                            if (!XmlExportImport.MoveToInterfaceNode(xmlReader))
							{
								throw new ExportImportException("Failed to find Interface node");
							}
							// Legacy and library importers write into the declaration, so
							// read-only protection is lifted only for these paths.
							using (decl.UnlockReadonly())
							{
								if (XmlExportImportMode.Library == info.Mode)
								{
									PerformSystemLibraryImport(decl, info, xmlReader);
								}
								else
								{
									PerformProjectImport(decl, info, xmlReader);
								}
							}
                            break;
					}

				}
			}
		}

		/// <summary>
		/// Skips every node until the first one named Interface. Returns false only when the reader
		/// hits end of file first.
		/// </summary>
		private static bool MoveToInterfaceNode(XmlReader reader)
		{
			while (!reader.EOF && reader.Name != "Interface")
			{
				reader.Read();
			}
			// After seeking forward on system library block or project block, we have to be on Interface element!
			return !reader.EOF;
		}

        /// <summary>
        /// For instance DBs, copies the interface timestamps and interface hash from the source
        /// declaration, so the imported IDB is not shown as structurally changed. If the option is
        /// set, a missing source is tolerated; otherwise the source is dereferenced.
        /// </summary>
        private static void ResetStructureModifiedForIDBsIfRequired(IDeclaration decl, bool ignoreMissingReferencedObjects = false)
		{
			if (!decl.IsInstanceDB) return;

			IDeclaration sourceDeclaration = Utilities.GetSourceDeclaration(decl);

            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLTimeStamps timestamps = decl.BlockTimestamps;
            if (sourceDeclaration == null && ignoreMissingReferencedObjects)
                return;

            using (timestamps.SuspendLockout())
            {
                timestamps.Copy(sourceDeclaration.BlockLogicObject, Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.Interface | Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.InterfaceHash);
            }
		}

		private static void PerformProjectImport(IDeclaration decl, XmlImportInfo info, XmlReader reader)
		{
            // V13 offset calculation is on only for Legacy13 and is reset on every project import.
            decl.StorageManager.UseV13OffsetCalculation = (info.Mode == XmlExportImportMode.Legacy13);
			LegacyIxtaRomlImporter.Import(decl, reader, info);
			// Offsets are always rebuilt for legacy project imports. Missing referenced objects
			// are tolerated only when ReadBlockInterfaceSource is set.
			UpdateInterfaceAfterImport(decl, createOffsets: true, ignoreMissingReferencedObjects: ((info.ImportOptions & BlockInterfaceImportOptions.ReadBlockInterfaceSource) == BlockInterfaceImportOptions.ReadBlockInterfaceSource));
			SetTextualEditorDefault(decl.BlockLogicObject);

			// Only Project mode clears the local modification flags, by setting them to the
			// default DateTime.
			if (info.Mode == XmlExportImportMode.Project)
			{
                Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLTimeStamps timestamps = decl.BlockTimestamps;
                using (timestamps.SuspendLockout())
                {
                    timestamps.Set(Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.LocalModificationFlags, default(DateTime));
                }
			}
		}

        private static void SetTextualEditorDefault(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject)
		{
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block = iecplObject as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
			if (block != null)
			{
				// Sets the non-textual view only when the attribute is missing, so an existing
				// user choice is kept.
				if (Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualInterfaceSupported(block) && block.GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual") == null)
				{
					block.SetExpandoBlockAttribute("IsCurrentInterfaceViewTextual", false);
				}
			}
		}

		private static void PerformSystemLibraryImport(IDeclaration decl, XmlImportInfo info, XmlReader reader)
		{
            // Library version changes are enabled unless a system library is being created; a null
            // in using is allowed and disposes nothing.
            using (BlockInterfaceContext.IsCreateSysLibActive ? null : PlcLanguages.PLInternal.GlobalContext.EnableLibVersionChange())
			{
				// lets check which version we have
				if (!BlockInterfaceContext.NUnitTest &&
				    reader["Version"] != "V13.0.0.0" &&
                    reader["Version"] != "V13.0.1.0")
				{
					throw new BlockInterfaceException(decl + ": not supported version=" + reader["Version"]);
				}
				LibraryImporter.ImportSchemaConformingLibraryXml(decl, info);
				UpdateInterfaceAfterImport(decl);
			}
		}

		private static void PerformAldeDorImport(IDeclaration decl, XmlImportInfo importInfo)
		{
			try
			{
				bool changeReservedLongWord = decl.HasOffsets;
				PerformAldeDorImportCore(decl, importInfo);
				UpdateInterfaceAfterImport(decl, createOffsets: (importInfo.Mode == XmlExportImportMode.HmiCrossRef), ignoreMissingReferencedObjects: ((importInfo.ImportOptions & BlockInterfaceImportOptions.ReadBlockInterfaceSource) == BlockInterfaceImportOptions.ReadBlockInterfaceSource));
			}
			catch (XmlException x)
			{
				throw new RecoverableOpennessXmlException(
					"MsgAldeDorValidationFailed",
					XmlExportImport.CreateExceptionLocation(decl.Name),
					OfficialImportUtil.GetOpennessString("MsgXMLIsNotValid", x.LineNumber, x.LinePosition)
				);
			}
		}

		private static void PerformAldeDorImportCore(IDeclaration decl, XmlImportInfo importInfo)
		{
            OfficialXmlDialect importerDialect = OfficialXmlDialect.Official;
            if (importInfo.Mode == XmlExportImportMode.WelratorIPI)
            {
				importerDialect = OfficialXmlDialect.WelratorIPIImport;
            }
            else if (importInfo.Mode == XmlExportImportMode.HmiCrossRef)
            {
				importerDialect = OfficialXmlDialect.AldeDorExtended;
            }

			XmlReader xmlReader = importInfo.DataReader;

			// The Sections element is buffered as a string, because the forward-only reader is
			// needed twice: once for schema validation and once for the import.
			string xml = XmlExportImport.GetSectionFromXml(xmlReader);
			if (xml == null)
			{
				throw new RecoverableOpennessXmlException(
					"MsgAldeDorValidationFailed",
					XmlExportImport.CreateExceptionLocation(decl.Name),
					OfficialImportUtil.GetOpennessString("MsgXMLIsNotValid", 1, 1)
				);
			}

			// To check that XML is schema conformant
			using (XmlReader r = XmlReader.Create(new StringReader(xml)))
			{
				OpennessXmlHandling.ReadUsedSchemaVersion(r);
				SchemaCheckValidationResult result = OpennessXmlHandling.CheckSchema(r, true);
				if (!result.Success)
				{
					throw new RecoverableOpennessXmlException(
						"MsgAldeDorValidationFailed",
						XmlExportImport.CreateExceptionLocation(decl.Name),
						result.DetailedMessage
					);
				}
			}

			// start the real import
			using (XmlReader r = XmlReader.Create(new StringReader(xml)))
			{
				OfficialImporterBase importer = OfficialImporterFactory.Create(decl, r, importerDialect, importInfo.ImportOptions);
				if (importer == null)
				{
					throw new RecoverableOpennessXmlException(
						"MsgUnknownOpennessError",
						XmlExportImport.CreateExceptionLocation(decl.Name),
						OfficialImportUtil.GetOpennessString("MsgNoOpennessImporterFound")
					);
				}
				importer.Import();
			}
		}

		/// <summary>
		/// Offsets are recomputed after the event broker is released. Dirty XML parts are always
		/// flushed. The IDB timestamp reset follows the flush, and only when offsets were
		/// recreated.
		/// </summary>
		private static void UpdateInterfaceAfterImport(IDeclaration decl, bool createOffsets = false, bool ignoreMissingReferencedObjects = false)
		{
			if (createOffsets)
			{
				decl.ReleaseEventBroker();
				decl.Update(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Offset);
			}
			decl.FlushDirtyXmlParts();
			if (createOffsets)			
            {
                ResetStructureModifiedForIDBsIfRequired(decl, ignoreMissingReferencedObjects);
			}
		}

		/// <summary>
		/// The first start element must be Sections. It is returned whole, including its own tags.
		/// Any other first element throws.
		/// </summary>
		internal static string GetSectionFromXml(XmlReader reader)
		{
			try
			{
				while (reader.Read())
				{
					if (!reader.IsStartElement())
					{
						continue;
					}
					if (reader.LocalName != "Sections")
					{
						throw new RecoverableOpennessXmlException(
							"MsgAldeDorValidationFailed",
							XmlExportImport.CreateExceptionLocation("Sections"),
							OfficialImportUtil.GetOpennessString("MsgXMLIsNotValid")
						);
					}

					return reader.ReadOuterXml();
				}

				return null;
			}
			catch (XmlException x)
			{
				throw new RecoverableOpennessXmlException(
					"MsgAldeDorValidationFailed",
					XmlExportImport.CreateExceptionLocation("Sections"),
					OfficialImporterBase.GetOpennessString("MsgXMLIsNotValid", x.LineNumber, x.LinePosition)
				);
			}
		}


		/// <summary>
		/// Members give "Name.fullPath", or just Name when the path is empty. Non-members give
		/// Name. Null gives an empty text.
		/// </summary>
		internal static Siemens.Automation.Basics.MultilingualText CreateExceptionLocation(PlcLanguages.Public.BlockInterface.IMemberContainer member)
		{
			if (member != null)
			{
				if (member is PlcLanguages.Public.BlockInterface.IMember)
				{
					var path = PlcLanguages.Public.BlockInterface.MemberUtilities.GetFullName(member);
					if (string.IsNullOrEmpty(path))
					{
						return member.MemberView.Name;
					}
					else
					{
						return member.MemberView.Name + "." + path;
					}
				}
				else
				{
					return member.MemberView.Name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// For example, block "DB1" and member "x" give "DB1.x"; a null member gives just the
		/// block.
		/// </summary>
		internal static Siemens.Automation.Basics.MultilingualText CreateExceptionLocation(string block, string member = null)
		{
			if (member != null)
			{
				return block + "." + member;
			}
			else
			{
				return block;
			}
		}
	}
}
