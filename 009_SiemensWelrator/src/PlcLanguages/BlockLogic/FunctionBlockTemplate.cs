/*
 * Implements the function block template (FBT) block object on top of IecplObjectBase. ImportXML
 * makes a single forward pass over the XML. It fills the name, timestamps, header data and
 * interface, and keeps library-specific values as expando attributes. It then checks the export
 * version and, when SkipTypeCreateHooks is set, sets comment access flags and runs the type create
 * hook. ExportXML writes the root element, HEADER and interface. The remaining overrides fix the
 * template's runtime id, kind, prohibited actions and default expando attributes.
 */
using System;
using System.IO;
using System.Xml;

using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Symbols;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class FunctionBlockTemplate : IecplObjectBase, IInternalFunctionBlockTemplate, IExpandoAttributeAccess
	{
		public FunctionBlockTemplate(ICoreObject coreObject, int serviceCookie)
			: base(coreObject, BlockClass.FunctionBlockTemplate, serviceCookie, false)
		{
		}

        public override IFeedbackContext FeedbackContext
        {
            get { return null; }
            set { }
        }

		protected override void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
		{
			if (reader == null)
				throw new ArgumentNullException(@"reader");

			var coreAttributes = this.CoreAttributes;
			var gd = this.GeneralBlockSourceData;
			// The flag is read once before parsing, so the comment flags and the hook run only
			// after the whole document has been read.
			var setCommentAccessFlagsAfterImport = (flags & ImportFlags.SkipTypeCreateHooks) != 0;

			bool unparsed = true;
			bool exportVersionFound = false;
			// Each pass tests the current node against every known element name in turn. Only the
			// final else advances the reader by one node, and the loop ends when Read reports the
			// end of the input.
			while (unparsed)
			{						
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "S7FUNCTIONBLOCKTEMPLATE")
				{
					coreAttributes.Subtype = "FBT";

					// MoveToAttribute leaves the reader on an attribute. Later MoveToAttribute
					// calls still find other attributes of the same element, and Read then moves
					// on to the next node.
					if (reader.MoveToAttribute("Name"))
						ImportSetName(reader.Value, flags, false);

					if (reader.MoveToAttribute("Modified") && !String.IsNullOrEmpty(reader.Value))
						this.TimestampData.Modified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
					
					// Only an empty value or "true" is accepted for System; any other value, such
					// as "false", throws.
					if (reader.MoveToAttribute("System") && !String.IsNullOrEmpty(reader.Value) && reader.Value != "true")
					{
						throw new NotSupportedException("System=" + reader.Value);
					}

					if (reader.MoveToAttribute("BlockLanguageLevel"))
					{
						long blockLanguageLevel;
						// An unparsable level falls back to Basic, whereas an unparsable
						// TOBlockSetNumber throws.
						if (!long.TryParse(reader.Value, out blockLanguageLevel))
							blockLanguageLevel = (long)BlockLanguageLevel.Basic;
						this.SetExpandoBlockAttribute("BlockLanguageLevel", blockLanguageLevel);
					}

					if (reader.MoveToAttribute("TOBlockSetNumber"))
					{
						int toBlockSetNumber;
						if (!int.TryParse(reader.Value, out toBlockSetNumber))
						{
							throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute TOBlockSetNumber");
						}

						this.SetExpandoBlockAttribute("TOBlockSetNumber", toBlockSetNumber);
					}

					if (reader.MoveToAttribute("SystemBlockFolderName") && !String.IsNullOrEmpty(reader.Value))
					{
						SetExpandoBlockAttribute("LibrarySystemBlockFolder", reader.Value);
					}

					// The creation id is taken from the current UTC ticks, so every import gets a
					// fresh id instead of one read from the file.
					gd.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;
				}

				// The InstanceDB element carries subtype, creation language and
				// system block folder name of the instance DB; these are stored
				// in expando attributes of this block
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "InstanceDB")
				{
					if (reader.MoveToAttribute("Subtype") && !String.IsNullOrEmpty(reader.Value))
					{
						this.SetExpandoBlockAttribute("LibraryDBSubtype", reader.Value);
					}
					if (reader.MoveToAttribute("CreationLanguage") && !String.IsNullOrEmpty(reader.Value))
					{
						this.SetExpandoBlockAttribute("LibraryDBCreationLanguage", reader.Value);
					}
					if (reader.MoveToAttribute("SystemBlockFolderName") && !String.IsNullOrEmpty(reader.Value))
					{
						SetExpandoBlockAttribute("LibraryDBSystemBlockFolder", reader.Value);
					}
					// skip to inner element
					reader.Read();
				}

				if (reader.NodeType == XmlNodeType.Element && reader.Name == "ExportVersion")
				{
					// ReadElementContentAsString moves past the end tag, so the checks below see
					// the following node. The version is validated only when flags is exactly
					// None.
					string exportVersion = reader.ReadElementContentAsString();
					exportVersionFound = true;
					string modelVersion;
					if (flags == ImportFlags.None && !ValidateAssemblyVersion(exportVersion, out modelVersion))
					{
						throw new InvalidOperationException(
							"XML file with version " + exportVersion + " can't be imported with assembly version " + modelVersion + @".");
					}
				}
				// Skip jumps past the whole element, including its children, to the next sibling.
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "Comments")
					reader.Skip();

				if (reader.NodeType == XmlNodeType.Element && reader.Name == "Comment")
					reader.Skip();

				if (reader.NodeType == XmlNodeType.Element && reader.Name == "HEADER")
				{
					ImportSubtype(reader, flags);

					if (reader.MoveToAttribute("Number"))
					{
						// Convert.ToInt32 with base 10 throws a FormatException for non-numeric
						// text.
						var number = Convert.ToInt32(reader.Value, 10);
						gd.Number = number;
					}

					if (reader.MoveToAttribute("Language"))
					{
						var language = Convert.ToInt32(reader.Value, 10);
						// The language is kept in two places: as the block language and as the
						// LanguageId expando attribute.
						gd.BlockLanguage = (ProgrammingLanguage)language;
						ExpandoInformation.SetAttribute("LanguageId", language);
					}

					if (reader.MoveToAttribute("MultiInstanceCapability"))
					{
						// Convert.ToBoolean accepts "true" or "false" in any letter case and
						// throws for any other text.
						var multiInst = Convert.ToBoolean(reader.Value);
						ExpandoInformation.SetAttribute("MultiInstanceCapability", multiInst);
					}

					ImportTimestamps(reader, flags);
				}
				else if (reader.NodeType == XmlNodeType.Element && reader.Name == "EXTENDED_HEADER")
				{
					Header.ImportExtendedHeader(reader, flags);
				}
				else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Interface")
				{
					// The interface is imported through a subtree reader limited to the Interface
					// element, and the following Read advances the outer reader.
					XmlImportBlockInterface(reader.ReadSubtree(), flags, version, schemaValid, log);
					reader.Read();
				}
				else
				{
					unparsed = reader.Read();
				}
			}

			// A file without ExportVersion is validated against an empty version string, again
			// only when flags is exactly None.
			if (!exportVersionFound)
			{
				string modelVersion;
				if (flags == ImportFlags.None && !ValidateAssemblyVersion(String.Empty, out modelVersion))
				{
					throw new InvalidOperationException(
						"XML files without export version can only be imported with V11.0 increment 6. Current is " + modelVersion);
				}
			}

			if (setCommentAccessFlagsAfterImport)
			{
				CommentUtilities.SetCommentAccessFlags(coreAttributes, true, true);
				this.ExecuteTypeCreateHook(HookingContext.ActionAtImportFromXml);
			}
		}

		protected override void ExportXML(XmlWriter xw, ExportFlags flags)
		{
			if (xw == null)
				throw new ArgumentNullException(@"xw");

			xw.WriteStartElement("S7FUNCTIONBLOCKTEMPLATE");

			// Attributes
			xw.WriteAttributeString("Name", Name);
			xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));

			ExportLibrarySpecificXml(xw);

			// With NamingOnly_NoVersionInformation, no project version is written.
			if (flags != ExportFlags.NamingOnly_NoVersionInformation)
				ExportCurrentProjectVersion(xw);

			// The exported HEADER holds only Subtype and Number, so on re-import Language and
			// MultiInstanceCapability keep their expando defaults.
			xw.WriteStartElement("HEADER");
			xw.WriteAttributeString("Subtype", Subtype);
			xw.WriteAttributeString("Number", this.Number.ToString());
			xw.WriteEndElement(); // HEADER

			this.XmlExportBlockInterface(xw, flags);

			xw.WriteEndElement();
		}

		protected override ProhibitedActions UpdateSupportState(out IMessageCell reason)
		{
			reason = null;

			// All three kinds of support are always prohibited, and reason stays null because no
			// message is given.
			return ProhibitedActions.PlaceholderSupport
				 | ProhibitedActions.EditSupport
				 | ProhibitedActions.OnlineSupport;
		}

		public override RId2 RId
		{
			// The fixed value 35323 is combined with Number cast to ushort, so a number of 65536
			// becomes 0.
			get { return new RId2(35323, (ushort)this.Number); }
		}

		public override BlockKind Kind
		{
			get { return BlockKind.FunctionBlockTemplate; }
		}

        public override bool OnlySymbolicAccess
        {
            get { return true; }
        }

        protected override OpenModeProviderBase CreateOpenModeProvider()
        {
            // Calling this always throws, so no open mode provider exists for this block.
            throw new NotSupportedException(); // block openness not supported
        }

        protected override ExpandoAttributeSet InitExpandInformation()
        {
            // The defaults are LanguageId 0 and MultiInstanceCapability false. ImportXML
            // overwrites them only when HEADER carries the matching attributes.
            ExpandoAttributeSet set = new ExpandoAttributeSet(CoreObject);

            set.AddAttribute("LanguageId", typeof(int), (int)0);
            set.AddAttribute("MultiInstanceCapability", typeof(bool), false);

            return set;
        }
		
	}
}
