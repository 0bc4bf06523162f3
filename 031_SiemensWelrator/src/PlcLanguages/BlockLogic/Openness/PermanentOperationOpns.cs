/*
 * Converts one permanent operation network between three forms: Openness XML, this in-memory
 * object, and a compile unit in an IPermanentOperations container. Import reads the language
 * attribute first, then an optional Title child, then an optional FlgNet child. Export writes them
 * back in the same order. Create checks the language, appends a compile unit of the matching
 * network type and fills in its title and FlgNet. Fill builds the object from an existing compile
 * unit. The IsTitleDefined and IsFlgNetDefined flags decide whether each part is exported or
 * created.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using System;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	/// <summary>
	/// PermanentOperation class
	/// </summary>
	public class PermanentOperationOpns
	{
		/// <summary>
		/// Attributes
		/// </summary>
		public PermanentOperationAttributesOpns Attributes { get; set; }

		/// <summary>
		/// Title
		/// </summary>
		public TitleOpns Title { get; set; }

		/// <summary>
		/// Indicates whether the Title property is defined
		/// </summary>
		public bool IsTitleDefined { get; set; }


		/// <summary>
		/// FlgNet
		/// </summary>
		internal FlgNetOpnsImpl FlgNet { get; set; }

		/// <summary>
		/// Indicates whether the FlgNet property is defined
		/// </summary>
		public bool IsFlgNetDefined { get; set; }

		/// <summary>
		/// The reader must be on the PermanentOperation start element, because the attributes are
		/// read before any Read call.
		/// </summary>
		internal static PermanentOperationOpns Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			var permanentOperationOpns = new PermanentOperationOpns();

			permanentOperationOpns.Attributes = PermanentOperationAttributesOpns.Import(xmlReader, parentUId);

			// check element is not empty - check FDI case where 'PermanentOperation' has no child and Read goes to nexte node ('NetworkSource')
			bool emptyElement = xmlReader.IsEmptyElement && (xmlReader.Name == "PermanentOperation");
			if (!emptyElement)
			{
				// Read moves to the first node inside the element. Title is checked only by name,
				// and FlgNet is checked only when Title is absent or has already been skipped.
				if (xmlReader.Read())
				{
					// PermanentOperation/Title
					if (xmlReader.Name == "Title")
					{
						// The subtree reader stops at the end of Title, so TitleOpns.Import cannot
						// read past it. The Skip below then moves the outer reader to the node
						// after Title, which is where the FlgNet check looks.
						var titleReader = xmlReader.ReadSubtree();
						titleReader.MoveToContent();
						permanentOperationOpns.Title = TitleOpns.Import(titleReader, parentUId);
						permanentOperationOpns.IsTitleDefined = true;
						xmlReader.Skip();
					}

					// PermanentOperation/FlgNet
					if ((xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.Name == "FlgNet"))
					{
						var flgNetReader = xmlReader.ReadSubtree();
						flgNetReader.MoveToContent();

						// UId checking is switched on only while the FlgNet is imported and
						// switched off again afterwards, also when the import throws.
						GeneralAttributesOpns.IsUidCheckEnabled = true;
						try
						{
							var flgNetOpns = new FlgNetOpnsImpl();
							// The FlgNet is imported with Unspecified as its language; the
							// language from the attributes is not passed here.
							flgNetOpns.ImportFromOpnsXml(flgNetReader, parentUId, ProgrammingLanguage.Unspecified);
							permanentOperationOpns.FlgNet = flgNetOpns;
							permanentOperationOpns.IsFlgNetDefined = true;
							xmlReader.Skip();
						}
						finally
						{
							GeneralAttributesOpns.IsUidCheckEnabled = false;
						}
					}
				}
			}

			return permanentOperationOpns;
		}

		public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, PermanentOperationOpns permanentOperation, ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (permanentOperation == null)
			{
				throw new ArgumentNullException("permanentOperation");
			}

			xmlWriter.WriteStartElement("PermanentOperation");

			// Attributes are written before the Title and FlgNet children, as XmlWriter requires.
			PermanentOperationAttributesOpns.Export(xmlWriter, flags, permanentOperation.Attributes, language);

			// Title comes before FlgNet, the same order that Import expects when reading.
			if (permanentOperation.IsTitleDefined)
			{
				TitleOpns.Export(xmlWriter, flags, permanentOperation.Title);
			}

			if (permanentOperation.IsFlgNetDefined)
			{
				permanentOperation.FlgNet.ExportToOpnsXml(xmlWriter, flags, language, false);
			}

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes the element name into slot 3 of the caller's array, so the array needs at least
		/// four entries. The language check itself is delegated to IsLanguageValid, which also sets
		/// the message id.
		/// </summary>
		private static bool IsValid(PermanentOperationOpns permanentOperationOpns, ProgrammingLanguage languageInNetwork, out string outMessageId,
			MultilingualText[] outMessageParams)
		{
			outMessageParams[3] = (MultilingualText)"PermanentOperation";

			return OpnsStaticHelper2.IsLanguageValid(permanentOperationOpns.FlgNet,
				permanentOperationOpns.Attributes.ProgrammingLanguage, languageInNetwork, out outMessageId, outMessageParams);
		}

		/// <summary>
		/// Creates instructions from PermanentOperationOpns to PermanentOperations
		/// </summary>
		/// <param name="permanentOperations"></param>
		/// <param name="permanentOperationOpns"></param>
		public static void Create(IPermanentOperations permanentOperations, PermanentOperationOpns permanentOperationOpns, string parentUId, ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (permanentOperations == null)
			{
				throw new ArgumentNullException("permanentOperations");
			}

			if (permanentOperationOpns == null)
			{
				throw new ArgumentNullException("permanentOperationOpns");
			}

			string messageId;
			// Four slots are allocated because IsValid fills index 3 and IsLanguageValid receives
			// the same array.
			var messageParams = new MultilingualText[4];
			if (!IsValid(permanentOperationOpns, language, out messageId, messageParams))
			{
				throw new UserException("FeedbackOpenness", messageId, messageParams);
			}

			// call needed method by language
			ICompileUnit compileUnit = null;
			// KOP and OmaNortaVel6Ladder both append an Nw1 network, while FUP and OmaNortaVel6Fbd
			// both append an Nw2 network. Any other language appends no unit, and compileUnit
			// stays null.
			switch (permanentOperationOpns.Attributes.ProgrammingLanguage)
			{
				case ProgrammingLanguage.KOP:
				case ProgrammingLanguage.OmaNortaVel6Ladder:
					compileUnit = permanentOperations.AppendPermanentOperation(NetworkLanguageType.Nw1);
					break;
				case ProgrammingLanguage.FUP:
				case ProgrammingLanguage.OmaNortaVel6Fbd:
					compileUnit = permanentOperations.AppendPermanentOperation(NetworkLanguageType.Nw2);
					break;
			}

			if (permanentOperationOpns.IsTitleDefined)
			{
				compileUnit.TitleDictionary = TitleOpns.Create(permanentOperationOpns.Title, parentUId);
			}

			if (permanentOperationOpns.IsFlgNetDefined)
			{
				// The FlgNet is written into the compile unit that was just appended. Both other
				// arguments are passed as null.
				permanentOperationOpns.FlgNet.ExportToCompileUnit(compileUnit, null, null);
			}
		}

		/// <summary>
		/// A title is captured only when the unit's Title string is non-empty. A FlgNet is captured
		/// only when IsKopFup accepts the unit's language. Otherwise the matching flag stays false
		/// and Export leaves that part out.
		/// </summary>
		public static PermanentOperationOpns Fill(ICompileUnit compileUnit)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}

			var permanentOperationOpns = new PermanentOperationOpns();
			permanentOperationOpns.Attributes = PermanentOperationAttributesOpns.Fill(compileUnit.ProgrammingLanguage);

			if (!String.IsNullOrEmpty(compileUnit.Title))
			{
				permanentOperationOpns.Title = TitleOpns.Fill(compileUnit.TitleDictionary, compileUnit.ProgrammingLanguage);
				permanentOperationOpns.IsTitleDefined = true;
			}

			if (OpnsStaticHelper2.IsKopFup(compileUnit.ProgrammingLanguage))
			{
				var flgNetOpns = new FlgNetOpnsImpl();
				flgNetOpns.ImportFromCompileUnit(compileUnit);
				permanentOperationOpns.FlgNet = flgNetOpns;
				permanentOperationOpns.IsFlgNetDefined = true;
			}

			return permanentOperationOpns;
		}
	}
}
