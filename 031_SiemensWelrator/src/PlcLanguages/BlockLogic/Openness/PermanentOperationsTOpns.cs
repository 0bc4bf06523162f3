/*
 * Represents a PreOperations or PostOperations container: its type, an optional title and comment,
 * and a list of permanent operations. Import takes the type from the element name and then reads
 * the children in a fixed order: Title, then Comment, then any number of PermanentOperation
 * elements. Export writes the same order under the tag chosen by the type. Create copies the title
 * and comment onto an IPermanentOperations and appends each operation in list order. Fill builds
 * the object from an existing IPermanentOperations, setting a defined flag only for parts that
 * have content.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using Siemens.Automation.CommonServices;

using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class PermanentOperationsTOpns
	{
		/// <summary>
		/// PermanentOperationsType
		/// </summary>
		public PermanentOperationsType Type { get; set; }

		/// <summary>
		/// Title property
		/// </summary>
		public TitleOpns Title { get; set; }

		/// <summary>
		/// indicates whether Title property is defined
		/// </summary>
		public bool IsTitleDefined { get; set; }

		/// <summary>
		/// Comment property
		/// </summary>
		public CommentOpns Comment { get; set; }

		/// <summary>
		/// indicates whether Comment property is defined
		/// </summary>
		public bool IsCommentDefined { get; set; }

		/// <summary>
		/// PermanentOperationList property
		/// </summary>
		public IList<PermanentOperationOpns> PermanentOperationList { get; set; }

		/// <summary>
		/// indicates whether PermanentOperationList property is defined
		/// </summary>
		public bool IsPermanentOperationListDefined { get; set; }

		internal static PermanentOperationsTOpns Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			PermanentOperationsTOpns permanentOperationsTOpns = new PermanentOperationsTOpns();

			PermanentOperationsType @operation;
			// The element name itself must match an enum member, for example "PostOperations". Any
			// other name raises a UserException that carries the name and parentUId.
			if (!(Enum.TryParse(xmlReader.Name, out @operation)))
			{
				throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)xmlReader.Name, (MultilingualText)parentUId);
			}

			permanentOperationsTOpns.Type = @operation;

			// A self-closing container returns with only Type set, and the reader is not advanced.
			if (xmlReader.IsEmptyElement)
			{
				return permanentOperationsTOpns;
			}

			// Moves the reader onto the first child node, where the Title and Comment checks look.
			xmlReader.Read();

			//"Title" (ImportOnly): Import the title of the PermanentOperations
			if (xmlReader.Name == "Title")
			{
				if (!xmlReader.IsEmptyElement)
				{
					var titleReader = xmlReader.ReadSubtree();
					titleReader.MoveToContent();
					permanentOperationsTOpns.Title = TitleOpns.Import(titleReader, parentUId);
					// The flag follows whether the imported title has a multilingual text list. A
					// Title element without texts is therefore read but not exported or created
					// later.
					permanentOperationsTOpns.IsTitleDefined = permanentOperationsTOpns.Title.CommentT.IsMultiLanguageTexListDefined;
				}

				// Skip runs whether the Title is empty or not, so the Comment check always sees
				// the node after Title.
				xmlReader.Skip();
			}

			//"Comment" (ImportOnly): Import the comment of the PermanentOperations
			if (xmlReader.Name == "Comment")
			{
				if (!xmlReader.IsEmptyElement)
				{
					var commentReader = xmlReader.ReadSubtree();
					commentReader.MoveToContent();
					permanentOperationsTOpns.Comment = CommentOpns.Import(commentReader, parentUId);
					permanentOperationsTOpns.IsCommentDefined = permanentOperationsTOpns.Comment.CommentT.IsMultiLanguageTexListDefined;
				}

				xmlReader.Skip();
			}

			//"PermanentOperation" (Import only): Import of the compile unit
			while (xmlReader.Name.Equals("PermanentOperation"))
			{
				if (permanentOperationsTOpns.PermanentOperationList == null)
				{
					permanentOperationsTOpns.PermanentOperationList = new List<PermanentOperationOpns>();
					permanentOperationsTOpns.IsPermanentOperationListDefined = true;
				}

				var compileUnitReader = xmlReader.ReadSubtree();
				compileUnitReader.MoveToContent();
				permanentOperationsTOpns.PermanentOperationList.Add(PermanentOperationOpns.Import(compileUnitReader, parentUId));
				xmlReader.Skip();
			}

			return permanentOperationsTOpns;
		}

		public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, PermanentOperationsTOpns permanentOperationsT, ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (permanentOperationsT == null)
			{
				throw new ArgumentNullException("permanentOperationsT");
			}

			string tagName = null;
			// The tag name is the name of the enum member for the two known types.
			switch (permanentOperationsT.Type)
			{
				case PermanentOperationsType.PreOperations:
					tagName = "PreOperations";
					break;
				case PermanentOperationsType.PostOperations:
					tagName = "PostOperations";
					break;
			}

			xmlWriter.WriteStartElement(tagName);

			if (permanentOperationsT.IsTitleDefined)
			{
				TitleOpns.Export(xmlWriter, flags, permanentOperationsT.Title);
			}

			if (permanentOperationsT.IsCommentDefined)
			{
				CommentOpns.Export(xmlWriter, flags, permanentOperationsT.Comment);
			}

			if (permanentOperationsT.IsPermanentOperationListDefined)
			{
				// Operations are written in list order, each as its own PermanentOperation
				// element.
				foreach (var permanentOperation in permanentOperationsT.PermanentOperationList)
				{
					PermanentOperationOpns.Export(xmlWriter, flags, permanentOperation, language);
				}
			}

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Each entry in the list appends its own compile unit through
		/// PermanentOperationOpns.Create. The list order therefore becomes the order of the
		/// appended networks, and language is passed along for the validity check.
		/// </summary>
		public static void Create(IPermanentOperations permanentOperations, PermanentOperationsTOpns permanentOperationsTOpns, string parentUId, ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (permanentOperations == null)
			{
				throw new ArgumentNullException("permanentOperations");
			}

			if (permanentOperationsTOpns == null)
			{
				throw new ArgumentNullException("permanentOperationsTOpns");
			}

			//Title
			if (permanentOperationsTOpns.IsTitleDefined)
			{
				permanentOperations.Title = TitleOpns.Create(permanentOperationsTOpns.Title, parentUId);
			}

			//Comment
			if (permanentOperationsTOpns.IsCommentDefined)
			{
				permanentOperations.Comment = CommentOpns.Create(permanentOperationsTOpns.Comment, parentUId);
			}

			//PermanentOperation
			if (permanentOperationsTOpns.IsPermanentOperationListDefined)
			{
				foreach (var permanentOperation in permanentOperationsTOpns.PermanentOperationList)
				{
					PermanentOperationOpns.Create(permanentOperations, permanentOperation, parentUId, language);
				}
			}
		}

		public static PermanentOperationsTOpns Fill(IPermanentOperations permanentOperations, PermanentOperationsType type,
			ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (permanentOperations == null)
			{
				throw new ArgumentNullException("permanentOperations");
			}

			var permanentOperationsTOpns = new PermanentOperationsTOpns();
			permanentOperationsTOpns.Type = type;

			// A null or empty title collection leaves IsTitleDefined false, so Export writes no
			// Title element.
			if ((permanentOperations.Title != null) && (permanentOperations.Title.Count > 0))
			{
				permanentOperationsTOpns.Title = TitleOpns.Fill(permanentOperations.Title, language);
				permanentOperationsTOpns.IsTitleDefined = true;
			}

			if ((permanentOperations.Comment != null) && (permanentOperations.Comment.Count > 0))
			{
				// The comment is filled with Unspecified as its language, while the title above
				// uses the language argument.
				permanentOperationsTOpns.Comment = CommentOpns.Fill(permanentOperations.Comment, ProgrammingLanguage.Unspecified);
				permanentOperationsTOpns.IsCommentDefined = true;
			}

			if ((permanentOperations.PermanentOperationNetworks != null) && (permanentOperations.PermanentOperationNetworks.Count > 0))
			{
				permanentOperationsTOpns.PermanentOperationList = new List<PermanentOperationOpns>();
				permanentOperationsTOpns.IsPermanentOperationListDefined = true;

				// Each network is converted from its CompileUnit through
				// PermanentOperationOpns.Fill, and the results keep the network order.
				foreach (var currentNetwork in permanentOperations.PermanentOperationNetworks)
				{
					var opnsBlock = PermanentOperationOpns.Fill(currentNetwork.CompileUnit);
					permanentOperationsTOpns.PermanentOperationList.Add(opnsBlock);
				}
			}

			return permanentOperationsTOpns;
		}

	}
}
