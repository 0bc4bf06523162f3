/*
 * Holds one call parameter for XML exchange and converts it between that form and the call data of
 * a block. Create checks a filled instance against the target language and writes its name,
 * comments and access into the call info. The two Fill methods go the other way: they build an
 * instance from call data or instruction data, and for actual parameter data they then add
 * comments and access. ImportBRIVOBEXParameter reads a BRIVOBEX parameter element straight into
 * source text without building an instance. Import and Export hand the work to a strategy object,
 * which by default is OtherLanguageParameterLogicV15; constructors set it and the copy constructor
 * shares it.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.EOM;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	/// <summary>
	/// Each optional part pairs a value property with an Is…Defined flag, and Create decides by the
	/// flags rather than by null checks, so a value set without its flag is ignored there.
	/// </summary>
	public class ParameterOpns : NamelessParameterOpns
	{
		/// <summary>
		/// Create accepts this only in STL and only when it is informative; in KopFup languages it
		/// is refused whenever its flag is set.
		/// </summary>
		public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute
		{
			get;
			set;
		}

		public bool IsNumBLsIntegerAttributeDefined
		{
			get;
            set;
		}

		/// <summary>
		/// Block parameter fills always set this with its flag; instruction parameter fills leave
		/// the flag false. In STL, Create accepts it only when informative.
		/// </summary>
		public AttributeTagHandlerOpns<InterfaceFlags> InterfaceFlagsStringAttribute
		{
			get;
            set;
		}

		public bool IsInterfaceFlagsStringAttributeDefined
		{
			get;
            set;
		}

		/// <summary>
		/// Comments placed before the access. Create numbers them first, starting at position 1,
		/// and refuses them in KopFup languages.
		/// </summary>
		public IList<CommentGOpns> TopCommentList
		{
			get;
            set;
		}

		public bool IsTopCommentListDefined
		{
			get;
            set;
		}

		/// <summary>
		/// In STL only the simple operand form is allowed: a label, call info, instruction,
		/// indirect, status word or expression access is refused.
		/// </summary>
		public AccessOpns Access
		{
			get;
            set;
		}

		public bool IsAccessDefined
		{
			get;
            set;
		}

		/// <summary>
		/// Create reads these only when an access is defined, because they are numbered after the
		/// access.
		/// </summary>
		public IList<CommentGOpns> BottomCommentList
		{
			get;
            set;
		}

		public bool IsBottomCommentListDefined
		{
			get;
            set;
		}

		/// <summary>
		/// Every check that can throw runs before callInfo is written, so a refused parameter
		/// leaves callInfo as it was. ActPosition is shared by reference through the steps: top
		/// comments, then the access, then bottom comments.
		/// </summary>
		internal static void Create(ParameterOpns parameter, CreateDependency dependency, ISTLCallInfoDataEOM callInfo, int operationID, int paranum, ProgrammingLanguage language = ProgrammingLanguage.LAD, string parentUId = "")
		{
			if (parameter == null)
			{
				throw new ArgumentNullException("parameter");
			}
			if (callInfo == null)
			{
				throw new ArgumentNullException("callInfo");
			}
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			// In STL a NumBLs attribute may only be informative; a non-informative one is refused
			// with the language and parent UId in the message.
			if (language == ProgrammingLanguage.STL)
			{
				if (parameter.IsNumBLsIntegerAttributeDefined && !parameter.NumBLsIntegerAttribute.Attributes.IsInformative)
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotinformativeTagOrAttribute", new MultilingualText[]
					{
						language.ToString(),
						"NumBLs",
						parentUId
					});
				}
			}
			if (OpnsStaticHelper2.IsKopFup(language) && parameter.IsNumBLsIntegerAttributeDefined)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedIntegerAttribute", new MultilingualText[]
				{
					parentUId
				});
			}
			if (language == ProgrammingLanguage.STL)
			{
				if (parameter.IsInterfaceFlagsStringAttributeDefined && !parameter.InterfaceFlagsStringAttribute.Attributes.IsInformative)
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotinformativeTagOrAttribute", new MultilingualText[]
					{
						language.ToString(),
						"InterfaceFlags",
						parentUId
					});
				}
			}
			// ActPosition starts at 1 and is the running position that the comment and access
			// creators advance.
			CreateParameters createParameters = new CreateParameters
			{
				Dependency = dependency,
				ActPosition = 1,
				OperationID = operationID,
				ParentUid = parentUId
			};
			IList<ICommentItemEOM> comments = new List<ICommentItemEOM>();
			if (parameter.IsTopCommentListDefined)
			{
				if (OpnsStaticHelper2.IsKopFup(language))
				{
					throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedNode", new MultilingualText[]
					{
						"Comment",
						"Parameter",
						language.ToString(),
						parentUId
					});
				}
				// The updated position is written back so that the access created next continues
				// numbering after the top comments.
				int actPosition = createParameters.ActPosition;
				comments = comments.Concat(CommentGOpns.Create(parameter.TopCommentList, dependency, ref actPosition, language, parentUId)).ToList();
				createParameters.ActPosition = actPosition;
			}
			if (parameter.IsAccessDefined)
			{
				if (language == ProgrammingLanguage.STL)
				{
					if (parameter.Access.IsLabelDefined || parameter.Access.IsCallInfoDefined || parameter.Access.IsInstructionDefined || parameter.Access.IsIndirectDefined || parameter.Access.IsStatuswordDefined || parameter.Access.IsExpressionDefined)
					{
						throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedAccess", new MultilingualText[]
						{
							"Access" + "/" + "Parameter",
							createParameters.ParentUid
						});
					}
				}
				// AccessOpns.Create gets createParameters with the position as it stands after the
				// top comments.
				IIdentDataEOM identData = AccessOpns.Create(parameter.Access, createParameters, language);
				if (parameter.IsBottomCommentListDefined)
				{
					if (OpnsStaticHelper2.IsKopFup(language))
					{
						throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedNode", new MultilingualText[]
						{
							"Comment",
							"Parameter",
							language.ToString(),
							parentUId
						});
					}
					// The position is not copied back here because nothing is numbered after the
					// bottom comments.
					int actPosition = createParameters.ActPosition;
					comments = comments.Concat(CommentGOpns.Create(parameter.BottomCommentList, dependency, ref actPosition, language, createParameters.ParentUid)).ToList();
				}
				// The Uid passed is the value createParameters holds after AccessOpns.Create has
				// run with it.
				callInfo.SetActPara(((ParameterAttributesOpns)(object)parameter.Attributes).Name, createParameters.Uid, comments, identData);
				return;
			}
			// With no access, a parameter is written only if it has top comments, and its ident
			// data is null; with neither, callInfo gets nothing for it.
			if (parameter.IsTopCommentListDefined)
			{
				callInfo.SetActPara(((ParameterAttributesOpns)(object)parameter.Attributes).Name, createParameters.Uid, comments, null);
			}
		}

		/// <summary>
		/// Returns null for a null parameter, because FillBlockParameterInfo returns null in that
		/// case.
		/// </summary>
		internal static ParameterOpns Fill(ICallParameterDataEOM parameter)
		{
			return ParameterOpns.FillBlockParameterInfo(parameter);
		}

		/// <summary>
		/// The kind of parameter is chosen by callInfo: if its ident data carries an instruction,
		/// the instruction path is taken; otherwise the pin is looked up on the block call.
		/// </summary>
		internal static ParameterOpns Fill(CreateDependency dependency, ISTLCallInfoDataEOM callInfo, IParameterDataEOM actualParamData)
		{
			if (callInfo == null)
			{
				throw new ArgumentNullException("callInfo");
			}
			ParameterOpns parameterOpns = null;
			if (callInfo.IdentData.Instruction != null)
			{
				parameterOpns = ParameterOpns.FillInstructionParameterInfo(actualParamData);
			}
			else
			{
				parameterOpns = ParameterOpns.FillBlockParameterInfo(callInfo, actualParamData.PinName);
			}
			if (parameterOpns == null)
			{
				throw new UserException("FeedbackOpenness", "Opns_Fbk_UnknownCallTypeUID", new MultilingualText[]
				{
					dependency.parentUId
				});
			}
			// Comments and access come from actualParamData in both paths, after the attributes
			// are set.
			ParameterOpns.FillActParameter(dependency, actualParamData, parameterOpns);
			return parameterOpns;
		}

		private static ParameterOpns FillBlockParameterInfo(ISTLCallInfoDataEOM callInfo, string pinName)
		{
			if (callInfo != null)
			{
				ParameterOpns parameterOpns = new ParameterOpns();
				// The pin is matched by name case-insensitively with the invariant culture, and
				// the first match wins: pinName "en" finds a pin named "EN". If IdentData or Call
				// is null, the chain yields null and the exception below is thrown.
				ICallParameterDataEOM callParameterDataEOM = callInfo.IdentData?.Call?.CallParameterData.FirstOrDefault(param => param.Name.Equals(pinName, StringComparison.InvariantCultureIgnoreCase));
				if (callParameterDataEOM == null)
				{
					throw new ArgumentException("A pin with the name " + pinName + " could not be found", pinName);
				}
				parameterOpns.Attributes = ParameterAttributesOpns.Fill(callParameterDataEOM);
				// The interface flags are copied from the matched call parameter, so every block
				// parameter filled here has its flag set.
				parameterOpns.InterfaceFlagsStringAttribute = AttributeTagHandlerOpns<InterfaceFlags>.Fill(AttributeTypeOpns.String, "InterfaceFlags", callParameterDataEOM.InterfaceFlags.Value, new bool?(true), null);
				parameterOpns.IsInterfaceFlagsStringAttributeDefined = true;
				return parameterOpns;
			}
			return null;
		}

		private static ParameterOpns FillBlockParameterInfo(ICallParameterDataEOM parameter)
		{
			if (parameter != null)
			{
				ParameterOpns parameterOpns = new ParameterOpns();
				parameterOpns.Attributes = ParameterAttributesOpns.Fill(parameter);
				parameterOpns.InterfaceFlagsStringAttribute = AttributeTagHandlerOpns<InterfaceFlags>.Fill(AttributeTypeOpns.String, "InterfaceFlags", parameter.InterfaceFlags.Value, new bool?(true), null);
				parameterOpns.IsInterfaceFlagsStringAttributeDefined = true;
				return parameterOpns;
			}
			return null;
		}

		/// <summary>
		/// Instruction parameters get their attributes from the actual parameter data and carry no
		/// interface flags.
		/// </summary>
		private static ParameterOpns FillInstructionParameterInfo(IParameterDataEOM actualParamData)
		{
			ParameterOpns parameterOpns = new ParameterOpns();
			parameterOpns.Attributes = ParameterAttributesOpns.Fill(actualParamData);
			parameterOpns.IsInterfaceFlagsStringAttributeDefined = false;
			return parameterOpns;
		}

		/// <summary>
		/// A single commentcount is shared by reference across three steps. Top comments are taken
		/// from the comment dictionary first with false, the access fill then advances the count,
		/// and the bottom comments are taken last with true from where the count stands. A null
		/// actualParamData leaves the instance unchanged, but the dependency checks still run
		/// first.
		/// </summary>
		private static void FillActParameter(CreateDependency dependency, IParameterDataEOM actualParamData, ParameterOpns parameterOpns)
		{
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			if (null == dependency.FactoryForIdentData)
			{
				throw new ArgumentException("null == dependency.FactoryForIdentData", "dependency");
			}
			if (actualParamData != null)
			{
				IEnumerable<ICommentItemEOM> comments = actualParamData.Comments;
				Dictionary<int, ICommentItemEOM> commentDict = LineCommentOpns.GetCommentDict(comments);
				int commentcount = 0;
				if (commentDict != null && commentDict.Count > 0)
				{
					IList<CommentGOpns> topComments = CommentGOpns.Fill(commentDict, ref commentcount, false);
					if (topComments != null && topComments.Count > 0)
					{
						parameterOpns.TopCommentList = topComments;
						parameterOpns.IsTopCommentListDefined = true;
					}
				}
				// Bottom comments are only read when operand data exists, because their split from
				// the top comments depends on the count left by the access fill.
				if (actualParamData.OperandData != null)
				{
					// The access is always filled as LAD, whatever language the caller later uses.
					parameterOpns.Access = AccessOpns.Fill(dependency, actualParamData.UId, actualParamData.OperandData, ref commentcount, null, true, ProgrammingLanguage.LAD);
					parameterOpns.IsAccessDefined = (parameterOpns.Access != null);
					if (commentDict != null && commentDict.Count > 0)
					{
						IList<CommentGOpns> bottomComments = CommentGOpns.Fill(commentDict, ref commentcount, true);
						if (bottomComments != null && bottomComments.Count > 0)
						{
							parameterOpns.BottomCommentList = bottomComments;
							parameterOpns.IsBottomCommentListDefined = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns only the generated text; the parameter name that the inner overload returns is
		/// dropped here.
		/// </summary>
		internal static string ImportBRIVOBEXParameter(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
		{
			StringBuilder sb = new StringBuilder();
			ParameterOpns.ImportBRIVOBEXParameter(sb, xmlReader, BRIVOBEXOpennessSupport, parentUId);
			return sb.ToString();
		}

		/// <summary>
		/// Turns one BRIVOBEX parameter element into source text appended to sb. The return value is the
		/// parameter name, or an empty string for an informative parameter, which adds nothing to
		/// sb.
		/// </summary>
		internal static string ImportBRIVOBEXParameter(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
		{
			// The attributes are read from the element the reader currently stands on.
			ParameterAttributesOpns parameterAttributesOpns = new ParameterAttributesOpns();
			parameterAttributesOpns.Import(xmlReader, parentUId);
			// A UId is mandatory. The message names the parent UId when one was given and leaves
			// it out when parentUId is null or empty.
			if (!parameterAttributesOpns.IsUIdDefined)
			{
				if (!string.IsNullOrEmpty(parentUId))
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", new MultilingualText[]
					{
						"UId",
						xmlReader.Name,
						parentUId
					});
				}
				throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAttribute", new MultilingualText[]
				{
					"UId",
					xmlReader.Name
				});
			}
			else
			{
				// From here on, errors report the parameter's own UId instead of the caller's.
				parentUId = parameterAttributesOpns.UId.ToString();
				if (parameterAttributesOpns.IsSectionDefined)
				{
					throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
					{
						"Section",
						parentUId
					});
				}
				if (parameterAttributesOpns.IsTypeDefined)
				{
					throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
					{
						"Type",
						parentUId
					});
				}
				bool isHashed = false;
				bool isQuoted = false;
				StringBuilder structuredItemsText = new StringBuilder();
				bool isQuoteDefined = false;
				bool isHashDefined = false;
				// For an informative parameter the child elements are not read and nothing is
				// appended.
				if (!parameterAttributesOpns.IsInformative)
				{
					string name = parameterAttributesOpns.Name;
					bool handled = false;
					// When a handler has already moved the reader onto the next node, handled
					// makes the loop test that node without calling Read again, so a sibling right
					// after a skipped element is not passed over. Nodes that are not start
					// elements are passed by Read.
					while (handled || xmlReader.Read())
					{
						handled = false;
						if (xmlReader.IsStartElement())
						{
							// Common structured items are tried first, and their text collects in
							// structuredItemsText, which goes after the name.
							handled = StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(structuredItemsText, xmlReader, BRIVOBEXOpennessSupport, parentUId);
							if (!handled)
							{
								if (xmlReader.Name == "BooleanAttribute")
								{
									XmlReader booleanReader = xmlReader.ReadSubtree();
									booleanReader.MoveToContent();
									BooleanAttributeOpns booleanAttributeOpns = new BooleanAttributeOpns(booleanReader, ProgrammingLanguage.BRIVOBEX, parentUId, null);
									// Hash and Quote may each be defined once across all
									// BooleanAttribute children. For example, two BooleanAttribute
									// elements that both define Quote make the second one throw.
									if (booleanAttributeOpns.IsHashDefined)
									{
										if (isHashDefined)
										{
											throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
											{
												"Parameter",
												parentUId
											});
										}
										isHashed = booleanAttributeOpns.IsHashed;
										isHashDefined = true;
									}
									if (booleanAttributeOpns.IsQuoteDefined)
									{
										if (isQuoteDefined)
										{
											throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
											{
												"Parameter",
												parentUId
											});
										}
										isQuoted = booleanAttributeOpns.IsQuoted;
										isQuoteDefined = true;
									}
									handled = true;
									// Skip moves past the whole element onto its next sibling, so
									// handled stays true and the loop looks at that node next.
									xmlReader.Skip();
								}
								else
								{
									if (xmlReader.Name == "StringAttribute")
									{
										XmlReader stringReader = xmlReader.ReadSubtree();
										stringReader.MoveToContent();
										AttributeTagHandlerOpns<InterfaceFlags> attributeTagHandlerOpns = AttributeTagHandlerOpns<InterfaceFlags>.Import(stringReader, parentUId);
										// A StringAttribute is accepted only when it is
										// informative or has no attributes, and its value adds
										// nothing to the text.
										if (attributeTagHandlerOpns != null && attributeTagHandlerOpns.Attributes != null && !attributeTagHandlerOpns.Attributes.IsInformative)
										{
											throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
											{
												xmlReader.Name,
												parentUId
											});
										}
										handled = true;
										xmlReader.Skip();
									}
								}
							}
							// Any element that neither the common handler nor the two attribute
							// branches took is refused.
							if (!handled)
							{
								throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
								{
									xmlReader.Name,
									parentUId
								});
							}
						}
					}
					// The text is the decorated name followed by the structured item text, while
					// the return value is the undecorated name.
					name = ParameterOpns.DecorateName(name, BRIVOBEXOpennessSupport, isQuoted, isHashed, parentUId);
					sb.Append(name);
					sb.Append(structuredItemsText);
					return parameterAttributesOpns.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Hashed parameter names are refused in BRIVOBEX. Quoting is left to the BRIVOBEX support, which
		/// decorates the name.
		/// </summary>
		private static string DecorateName(string name, ISCLOpennessSupport BRIVOBEXOpennessSupport, bool isQuoted, bool isHashed, string uId)
		{
			if (isHashed)
			{
				throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[]
				{
					"BooleanAttribute",
					uId
				});
			}
			name = BRIVOBEXOpennessSupport.DecorateParameter(name, isQuoted);
			return name;
		}

		/// <summary>
		/// Language is set before the strategy runs, so the strategy sees the target language. A
		/// null strategy throws before anything is read.
		/// </summary>
		public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.LAD, string parentUId = "", object extraParams = null)
		{
			if (this.calculateStrategy == null)
			{
				throw new BlockLogicException("Component strategy is null");
			}
			this.Language = language;
			this.calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams);
		}

		public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			if (this.calculateStrategy == null)
			{
				throw new BlockLogicException("Parameter strategy is null");
			}
			this.calculateStrategy.Export(this, xmlWriter, flags);
		}

		/// <summary>
		/// Resets all data to the empty state with language LAD but keeps the strategy, so the
		/// instance can be imported again.
		/// </summary>
		public override void Clear()
		{
			this.Access = null;
			this.Attributes = new ParameterAttributesOpns();
			this.BottomCommentList = null;
			this.InterfaceFlagsStringAttribute = null;
			this.IsAccessDefined = false;
			this.IsBottomCommentListDefined = false;
			this.IsInterfaceFlagsStringAttributeDefined = false;
			this.IsNumBLsIntegerAttributeDefined = false;
			this.IsTopCommentListDefined = false;
			this.Language = ProgrammingLanguage.LAD;
			this.NumBLsIntegerAttribute = null;
			this.StructuredItems = new List<IOpnsClass>();
			this.TopCommentList = null;
		}

		public override object Clone()
		{
			return new ParameterOpns(this);
		}

		/// <summary>
		/// Compares attributes, language, the two attribute handlers with ==, and the comment lists
		/// and structured items through AreObjectsEquals. Access and the Is…Defined flags are not
		/// part of the comparison.
		/// </summary>
		public override bool Equals(object obj, bool isImport)
		{
			ParameterOpns parameterOpns = obj as ParameterOpns;
			return parameterOpns.Attributes.Equals(this.Attributes) && parameterOpns.InterfaceFlagsStringAttribute == this.InterfaceFlagsStringAttribute && parameterOpns.Language == this.Language && parameterOpns.NumBLsIntegerAttribute == this.NumBLsIntegerAttribute && OpnsStaticHelper2.AreObjectsEquals<IList<CommentGOpns>>(parameterOpns.BottomCommentList, this.BottomCommentList) && OpnsStaticHelper2.AreObjectsEquals<IList<CommentGOpns>>(parameterOpns.TopCommentList, this.TopCommentList) && OpnsStaticHelper2.AreObjectsEquals<List<IOpnsClass>>(parameterOpns.StructuredItems, this.StructuredItems);
		}

		/// <summary>
		/// structuredItems must not be null. A null strategy is stored as given, and Import and
		/// Export then throw.
		/// </summary>
		public ParameterOpns(ParameterAttributesOpns attributes, List<IOpnsClass> structuredItems, ICalculateInterface strategy, ProgrammingLanguage language)
		{
			this.Attributes = attributes;
			if (structuredItems == null)
			{
				throw new ArgumentNullException("structuredItems");
			}
			this.StructuredItems = structuredItems;
			this.calculateStrategy = strategy;
			this.Language = language;
		}

		/// <summary>
		/// Leaves StructuredItems as the base sets it and keeps the default strategy from the field
		/// initializer.
		/// </summary>
		public ParameterOpns(ParameterAttributesOpns attributes, ProgrammingLanguage language)
		{
			this.Attributes = attributes;
			this.Language = language;
		}

		public ParameterOpns()
		{
			this.Attributes = new ParameterAttributesOpns();
		}

		/// <summary>
		/// Builds and imports in one step. Language is assigned again after Import, so it ends as
		/// the requested language even if the strategy changed it.
		/// </summary>
		public ParameterOpns(ICalculateInterface strategy, XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.LAD, string parentUId = "", object extraParams = null) : this()
		{
			this.calculateStrategy = strategy;
			this.StructuredItems = new List<IOpnsClass>();
			this.Attributes = new ParameterAttributesOpns();
			this.Import(xmlReader, language, parentUId, extraParams);
			this.Language = language;
		}

		/// <summary>
		/// Access, attributes and every comment entry are cloned, while the two attribute handlers
		/// and the strategy are shared with the source instance.
		/// </summary>
		protected ParameterOpns(ParameterOpns parameterOpns) : base(parameterOpns)
		{
			if (parameterOpns == null)
			{
				throw new ArgumentNullException("parameterOpns");
			}
			this.Access = ((parameterOpns.Access != null) ? ((AccessOpns)parameterOpns.Access.Clone()) : null);
			this.IsAccessDefined = parameterOpns.IsAccessDefined;
			this.IsNumBLsIntegerAttributeDefined = parameterOpns.IsNumBLsIntegerAttributeDefined;
			this.Attributes = (ParameterAttributesOpns)parameterOpns.Attributes.Clone();
			this.IsInterfaceFlagsStringAttributeDefined = parameterOpns.IsInterfaceFlagsStringAttributeDefined;
			this.InterfaceFlagsStringAttribute = parameterOpns.InterfaceFlagsStringAttribute;
			this.Language = parameterOpns.Language;
			this.NumBLsIntegerAttribute = parameterOpns.NumBLsIntegerAttribute;
			this.IsBottomCommentListDefined = parameterOpns.IsBottomCommentListDefined;
			IList<CommentGOpns> bottomCommentList = parameterOpns.BottomCommentList;
			this.BottomCommentList = ((bottomCommentList != null) ? (from c in bottomCommentList
			select (CommentGOpns)c.Clone()).ToList<CommentGOpns>() : null);
			this.IsTopCommentListDefined = parameterOpns.IsTopCommentListDefined;
			IList<CommentGOpns> topCommentList = parameterOpns.TopCommentList;
			this.TopCommentList = ((topCommentList != null) ? (from c in topCommentList
			select (CommentGOpns)c.Clone()).ToList<CommentGOpns>() : null);
			this.calculateStrategy = parameterOpns.calculateStrategy;
		}

		/// <summary>
		/// Every instance starts with its own default strategy unless a constructor replaces it.
		/// </summary>
		private ICalculateInterface calculateStrategy = new OtherLanguageParameterLogicV15();
	}
}
