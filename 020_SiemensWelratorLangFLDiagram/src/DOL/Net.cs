/*
 * Holds one network of parts, wires, references and labels keyed by integer ids, and hands out new
 * ids through NextUID. NextUID either counts up past the current maximum or, when gaps exist,
 * walks forward past ids that are used or reserved. Helpers for serialization, checking, updating,
 * building and access are created from the injected dependency on first use and then cached.
 * CompileToAwl builds or converts an FldToTree and compiles it into a fragment, while AwlToTree
 * builds a tree from statements and switches the language to AWL. Clear, Reset, CleanNet and
 * RemoveXRef each tear content down differently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefHandlingFLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TempIdentContainer;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CoreServices;

namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
	internal sealed class Net : IFLDNet
	{
		private IFLDTempIdentContainer m_TempIdentContainer;

		/// <summary>
		/// Static, so setting it affects every Net instance; the explicit IFLDNet.NewCompilerRules
		/// property and NewCompileRules both read this one value.
		/// </summary>
		public static bool NewCompilerRules { get; set; } = true;

		public IList<IStatement> Statements { get; } = TypedVector<IStatement>.Create();

		public Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<int, IFLDPart> Parts { get; private set; } = new TypedHashList<int, IFLDPart>();

		public Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<int, IFLDWire> Wires { get; private set; } = new TypedHashList<int, IFLDWire>();

		public Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<int, IFLDReference> References { get; private set; } = new TypedHashList<int, IFLDReference>();

		public ProgrammingLanguage Language { get; set; } = ProgrammingLanguage.LAD;

		private const int m_minNetUID = 20;

		public Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<int, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDLabel> Labels { get; private set; } = new TypedHashList<int, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDLabel>();

		/// <summary>
		/// Ids that must not be handed out even though no element holds them. The code that changes
		/// this list sorts it, and CalculateMaxNetUId relies on the last entry being the largest.
		/// </summary>
		private IList<int> m_ReservedNetUID = new List<int>();

		/// <summary>
		/// Count of unused ids below the current maximum, set by InitNextNetUId; while it is
		/// nonzero NextUID searches for free ids instead of just incrementing.
		/// </summary>
		private int m_NetUIDGapCount;
		/// <summary>
		/// Last id handed out, or the start point of the gap search. The value 20 marks a counter
		/// not yet initialised from the content, which makes NextUID call InitNextNetUId first.
		/// </summary>
		private int m_NetUID = 20;
		/// <summary>
		/// Local group counter, used only when the compile unit has no plus compiler; see
		/// GroupNumber and GroupInc.
		/// </summary>
		private int m_GroupNumber;
		/// <summary>
		/// Explicit override for TargetType; while null the value is derived from compiler settings
		/// on every read.
		/// </summary>
		private CompilerSettings.TargetType? m_TargetType;
		private IFLDNetBuilderHelper m_NetBuilder;
		private IFLDNetAccessHelper m_AccessHelper;
		private IFLDNetCheck m_NetCheck;
		private IFLDNetUpdate m_NetUpdate;
		private IFLDNetSerialization m_FLDNetSerialization;
		private IFLDNetSerialization m_LegacyFLDNetSerialization;

		public IList<IGenerate> GenerateList { get; set; } = TypedVector<IGenerate>.Create();

		/// <summary>
		/// Built on first access from the dependency's ident manager and compile unit; later reads
		/// return the same container.
		/// </summary>
		public IFLDTempIdentContainer TempIdentContainer => m_TempIdentContainer ?? (m_TempIdentContainer = new FLDTempIdentContainer(Dependency.IdentManager, Dependency.CompileUnit, this));

		public string Name { get; set; } = string.Empty;

		public IFLDNetSerialization Serialization
		{
			get
			{
				if (m_FLDNetSerialization == null)
				{
					// Both serializer properties use the same factory setup and differ only in
					// which factory method they pass on as the delegate that creates serializer
					// instances; DebugXmlNet uses the legacy one.
					NetSerializerFactory netSerializerFactory = new NetSerializerFactory(NetSerializerFactoryDependeny.Create(this, false));
					m_FLDNetSerialization = new FLDNetSerialization(this, netSerializerFactory.GetNewFldNetSerializerInstance);
				}
				return m_FLDNetSerialization;
			}
		}

		public IFLDNetSerialization LegacySerialization
		{
			get
			{
				if (m_LegacyFLDNetSerialization == null)
				{
					NetSerializerFactory netSerializerFactory = new NetSerializerFactory(NetSerializerFactoryDependeny.Create(this, false));
					m_LegacyFLDNetSerialization = new FLDNetSerialization(this, netSerializerFactory.GetNewLegacyFldNetSerializerInstance);
				}
				return m_LegacyFLDNetSerialization;
			}
		}

		public IFLDNetCheck NetCheck
		{
			get
			{
				if (m_NetCheck == null)
				{
					IFLDNetDependency dependency = Dependency;
					// Created once from the dependency's ident manager, compile unit, error logger
					// and syntax-check container; Dependency is get-only, so these inputs cannot
					// change afterwards.
					m_NetCheck = Check.SyntaxCheck.FldNetCheck.Create(dependency.IdentManager, dependency.CompileUnit, this, dependency.ErrorLogger, dependency.SyntaxCheckAndParserContainer);
				}
				return m_NetCheck;
			}
		}

		/// <summary>
		/// Wraps this net in FLDNetUpdateNet before handing it to FldNetUpdate, on first access
		/// only.
		/// </summary>
		public IFLDNetUpdate NetUpdate => m_NetUpdate ?? (m_NetUpdate = new FldNetUpdate.FldNetUpdate(new FLDNetUpdateNet(this)));

		public IFLDNetDependency Dependency { get; }

		public bool UpdatedContentOnRead { get; set; }

		bool IFLDNet.NewCompilerRules => NewCompilerRules;

		/// <summary>
		/// With a plus compiler on the compile unit, the group id comes from that compiler and
		/// m_GroupNumber is ignored; GroupInc follows the same rule, so the two stay consistent.
		/// </summary>
		public int GroupNumber
		{
			get
			{
				ICompileUnit compileUnit = Dependency.CompileUnit;
				if (compileUnit?.GetPlusCompiler() != null)
				{
					return compileUnit.GetPlusCompiler().GroupID;
				}
				return m_GroupNumber;
			}
		}

		public bool GroupEnd { get; set; }

		public bool Routed { get; set; }

		public ProgrammingLanguage ConvertToLanguage { get; set; }

		public ProgrammingLanguage OriginalPlusCompileLanguage { get; set; }

		public IFLDTree Tree { get; set; }

		/// <summary>
		/// Null when there is no compile unit; otherwise the PLC scope of the compile unit's parent
		/// as a string.
		/// </summary>
		public string Target
		{
			get
			{
				ICompileUnit compileUnit = Dependency.CompileUnit;
				if (compileUnit == null)
				{
					return null;
				}
				return compileUnit.Parent.PLC.PlcScope.AsString();
			}
		}

		/// <summary>
		/// The setter takes a non-nullable value, so once an override is set it cannot be cleared
		/// through this property.
		/// </summary>
		public CompilerSettings.TargetType TargetType
		{
			get
			{
				return m_TargetType ?? CompilerSettingsFLD.GetTargetType(this);
			}
			set
			{
				m_TargetType = value;
			}
		}

		public int RefId { get; set; }

		public int UId { get; set; }

		public IDebugUnitInformationCreator DebugUnitInformationCreator { get; set; }

		/// <summary>
		/// ClassicTarget and PlusTarget query the compiler settings on every read rather than
		/// caching the result.
		/// </summary>
		public bool ClassicTarget => CompilerSettingsFLD.GetCompilerType(this) == CompilerSettings.CompilerType.Classic;

		public bool PlusTarget => CompilerSettingsFLD.GetCompilerType(this) == CompilerSettings.CompilerType.IEC;

		public IFLDNetBuilderHelper NetBuilder
		{
			get
			{
				return m_NetBuilder ?? (m_NetBuilder = new NetBuilderHelper(this));
			}
		}

		/// <summary>
		/// The explicit IFLDNet.AccessHelper property below exposes this same cached instance.
		/// </summary>
		private IFLDNetAccessHelper AccessHelper
		{
			get
			{
				return m_AccessHelper ?? (m_AccessHelper = new NetAccessHelper(this));
			}
		}

		IFLDNetAccessHelper IFLDNet.AccessHelper
		{
			get
			{
				return AccessHelper;
			}
		}

		/// <summary>
		/// On success returns the legacy serializer's XML. On failure it returns a readable report
		/// instead of XML: a heading, then for each logged error its element type and kind, plus
		/// extended details such as connection name and part, wire, reference and label uids when
		/// present. With the error flag set but nothing logged, the report is only the heading
		/// line.
		/// </summary>
		public string DebugXmlNet
		{
			get
			{
				string xml;
				ISerializationResult serializationResult = LegacySerialization.TryWriteXml(out xml, null);
				if (serializationResult.Error)
				{
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.AppendLine("Serialization failed.");
					if (serializationResult.LoggedErrors != null && serializationResult.LoggedErrors.Any())
					{
						stringBuilder.AppendLine();
						stringBuilder.AppendLine("Details:");
						foreach (IErrorInfo loggedError in serializationResult.LoggedErrors)
						{
							stringBuilder.AppendLine($"{"ElementType"} = {loggedError.ElementType}");
							stringBuilder.AppendLine($"{"ErrorKind"} = {loggedError.ErrorKind}");
							if (loggedError.ExtendedErrorInfo != null)
							{
								IExtendedErrorInfo extendedErrorInfo = loggedError.ExtendedErrorInfo;
								stringBuilder.AppendLine("    ConnectionName = " + extendedErrorInfo.ConnectionName);
								stringBuilder.AppendLine("    " + $"{"IdentFactoryResult"} = {extendedErrorInfo.IdentFactoryResult}");
								stringBuilder.AppendLine("    " + $"{"LabelUId"} = {extendedErrorInfo.LabelUId}");
								stringBuilder.AppendLine("    " + $"{"LineNumber"} = {extendedErrorInfo.LineNumber}");
								stringBuilder.AppendLine("    " + $"{"LinePosition"} = {extendedErrorInfo.LinePosition}");
								stringBuilder.AppendLine("    " + $"{"PartUId"} = {extendedErrorInfo.PartUId}");
								stringBuilder.AppendLine("    " + $"{"ReferenceUId"} = {extendedErrorInfo.ReferenceUId}");
								stringBuilder.AppendLine("    " + $"{"RefId"} = {extendedErrorInfo.RefId}");
								stringBuilder.AppendLine("    TemplateName = " + extendedErrorInfo.TemplateName);
								stringBuilder.AppendLine("    " + $"{"TemplateType"} = {extendedErrorInfo.TemplateType}");
								stringBuilder.AppendLine("    " + $"{"WireUId"} = {extendedErrorInfo.WireUId}");
								stringBuilder.AppendLine("    XMLAttribute = " + extendedErrorInfo.XMLAttribute);
								stringBuilder.AppendLine("    XMLNode = " + extendedErrorInfo.XMLNode);
							}
							stringBuilder.AppendLine();
						}
					}
					xml = stringBuilder.ToString();
				}
				return xml;
			}
		}

		/// <summary>
		/// A null dependency throws at once, since the lazy helpers and many methods dereference
		/// Dependency without checking.
		/// </summary>
		public Net(IFLDNetDependency dependency, ProgrammingLanguage convertToLanguage = ProgrammingLanguage.Undefined)
		{
			Dependency = dependency ?? throw new ArgumentNullException("dependency");
			ConvertToLanguage = convertToLanguage;
		}

		/// <summary>
		/// A net of the compile unit, with the compile unit's dependencies (and the given feedback
		/// context and error logger).
		/// </summary>
		public Net(ICompileUnit compileUnit, ProgrammingLanguage convertToLanguage = ProgrammingLanguage.Undefined, IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null)
			: this(global::Siemens.Welrator.Lang.FLDiagram.DOL.Dependency.DependencyContainer.Create(compileUnit, errorLogger, feedbackContext), convertToLanguage)
		{
		}

		public static bool NewCompileRules()
		{
			return NewCompilerRules;
		}

		/// <summary>
		/// Removes all elements and reserved ids but keeps the same dictionary instances, unlike
		/// Reset; Statements and GenerateList are left untouched. The counter returns to its
		/// marker, so the next NextUID recomputes from the now empty net.
		/// </summary>
		public void Clear()
		{
			Parts.Clear();
			Wires.Clear();
			References.Clear();
			Labels.Clear();
			m_ReservedNetUID.Clear();
			ResetNetUId();
		}

		/// <summary>
		/// Back to marker 20 with no gaps; the next NextUID call recalculates from the current
		/// content through InitNextNetUId.
		/// </summary>
		public void ResetNetUId()
		{
			m_NetUID = 20;
			m_NetUIDGapCount = 0;
		}

		/// <summary>
		/// Acts only while the counter is at marker 20. Gaps are the highest id minus the number of
		/// occupants, counting from 1. Example: parts 21 and 22 and wire 25 give max 25 and 3
		/// occupants, so 22 gaps; the search then yields 23, 24, 26 and so on. For an empty net the
		/// max is 1 and there is 1 gap, so the first id is 21.
		/// </summary>
		public void InitNextNetUId()
		{
			if (m_NetUID == 20)
			{
				int maxNetUId = CalculateMaxNetUId();
				m_NetUIDGapCount = maxNetUId - (Parts.Count + References.Count + Wires.Count + Labels.Count + m_ReservedNetUID.Count);
				if (m_NetUIDGapCount == 0)
				{
					// No gaps means ids are dense up to the maximum, so the counter jumps there
					// and the next id is maximum plus one.
					m_NetUID = maxNetUId;
					return;
				}
				m_NetUID = 20;
			}
		}

		/// <summary>
		/// Only raises the counter, never lowers it. Raising it away from 20 also stops
		/// InitNextNetUId from running, so ids then simply increment from uid.
		/// </summary>
		public void UpdateMaxUId(int uid)
		{
			if (m_NetUID < uid)
			{
				m_NetUID = uid;
			}
		}

		public int NextUID()
		{
			if (20 == m_NetUID)
			{
				InitNextNetUId();
			}
			int result;
			// Without gaps every id is a plain increment; with gaps the counter walks forward
			// until it finds a free id.
			if (m_NetUIDGapCount == 0)
			{
				result = ++m_NetUID;
			}
			else
			{
				m_NetUID++;
				// Checks all four dictionaries and the reserved list, so one id is never shared
				// between element kinds.
				while (Parts.ContainsKey(m_NetUID) || References.ContainsKey(m_NetUID) || Wires.ContainsKey(m_NetUID) || Labels.ContainsKey(m_NetUID) || m_ReservedNetUID.Contains(m_NetUID))
				{
					m_NetUID++;
				}
				int netUID = m_NetUID;
				// When the last gap is used up, the counter jumps to the current maximum unless
				// the walk is already past it, so later ids are plain increments above every
				// occupant.
				int remainingGaps = --m_NetUIDGapCount;
				if (remainingGaps == 0)
				{
					int maxNetUId = CalculateMaxNetUId();
					if (m_NetUID < maxNetUId)
					{
						m_NetUID = maxNetUId;
					}
				}
				result = netUID;
			}
			return result;
		}

		/// <summary>
		/// Starts at 1, so an empty net yields 1. The reserved list is sorted in place, or replaced
		/// by a sorted copy, so that its last entry is the largest.
		/// </summary>
		private int CalculateMaxNetUId()
		{
			int maxNetUId = 1;
			if (Parts.Maximum > maxNetUId)
			{
				maxNetUId = Parts.Maximum;
			}
			if (References.Maximum > maxNetUId)
			{
				maxNetUId = References.Maximum;
			}
			if (Wires.Maximum > maxNetUId)
			{
				maxNetUId = Wires.Maximum;
			}
			if (Labels.Maximum > maxNetUId)
			{
				maxNetUId = Labels.Maximum;
			}
			if (m_ReservedNetUID.Count > 0)
			{
				if (m_ReservedNetUID is IFLDList<int>)
				{
					((IFLDList<int>)m_ReservedNetUID).Sort();
				}
				else if (m_ReservedNetUID is List<int>)
				{
					((List<int>)m_ReservedNetUID).Sort();
				}
				else
				{
					// In this branch the field now refers to a new List instead of the previous
					// instance.
					m_ReservedNetUID = m_ReservedNetUID.OrderBy((int value) => value).ToList();
				}
				if (m_ReservedNetUID[m_ReservedNetUID.Count - 1] > maxNetUId)
				{
					maxNetUId = m_ReservedNetUID[m_ReservedNetUID.Count - 1];
				}
			}
			return maxNetUId;
		}

		/// <summary>
		/// Returns the part and wire keys found under root, skipping zero and ids already reserved,
		/// each at most once. Nothing is stored, so the result only takes effect when passed to
		/// SetReservedNetUIDs. A null root throws.
		/// </summary>
		public IList<int> CollectReservedNetUIDsFromRoot(IFLDNode root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			IFLDList<int> iFLDList = TypedVector<int>.Create();
			CollectReservedNetUIDsFromNode(root, iFLDList);
			return iFLDList;
		}

		/// <summary>
		/// Appends the ids and sorts without removing duplicates. A list that is not an IFLDList is
		/// first copied into a new TypedVector, which then becomes the field.
		/// </summary>
		public void SetReservedNetUIDs(IList<int> reserveNetUID)
		{
			if (m_ReservedNetUID is IFLDList<int>)
			{
				IFLDList<int> reservedList = (IFLDList<int>)m_ReservedNetUID;
				reservedList.AddRange(reserveNetUID);
				reservedList.Sort();
				m_ReservedNetUID = reservedList;
				return;
			}
			IFLDList<int> copiedList = TypedVector<int>.Create(m_ReservedNetUID);
			copiedList.AddRange(reserveNetUID);
			copiedList.Sort();
			m_ReservedNetUID = copiedList;
		}

		/// <summary>
		/// Mirrors SetReservedNetUIDs but removes ids; sorting again keeps CalculateMaxNetUId's
		/// last-entry rule true.
		/// </summary>
		public void RemoveReservedNetUIDs(IList<int> reservedNetUID)
		{
			if (m_ReservedNetUID is IFLDList<int>)
			{
				IFLDList<int> reservedList = (IFLDList<int>)m_ReservedNetUID;
				reservedList.RemoveRange(reservedNetUID);
				reservedList.Sort();
				m_ReservedNetUID = reservedList;
				return;
			}
			IFLDList<int> copiedList = TypedVector<int>.Create(m_ReservedNetUID);
			copiedList.RemoveRange(reservedNetUID);
			copiedList.Sort();
			m_ReservedNetUID = copiedList;
		}

		/// <summary>
		/// Increments and returns the plus compiler's group id when there is one, otherwise the
		/// local counter; after GroupReset the first local call returns 1.
		/// </summary>
		public int GroupInc()
		{
			ICompileUnit compileUnit = Dependency.CompileUnit;
			if (compileUnit?.GetPlusCompiler() != null)
			{
				return compileUnit.GetPlusCompiler().IncGroupID();
			}
			return ++m_GroupNumber;
		}

		private void GroupReset()
		{
			m_GroupNumber = 0;
		}

		public IFLDPart GetPart(int iPart)
		{
			return Parts[iPart];
		}

		/// <summary>
		/// A null fragment throws, and an empty net succeeds without compiling. Any target other
		/// than MC7 throws NetException unless the net converts to AWL. An existing FldToTree is
		/// upgraded from a check tree to a full tree, a missing tree is built fresh, and some trees
		/// need a special AWL compile tree before Tree.Compile runs.
		/// </summary>
		public bool CompileToAwl(IFLDAwlFragment fragment)
		{
			if (fragment == null)
			{
				throw new ArgumentNullException("fragment");
			}
			if (IsEmpty())
			{
				return true;
			}
			bool convertsToAwl = ConvertToLanguage == ProgrammingLanguage.AWL;
			if (CompilerSettingsFLD.GetTargetType(this) != CompilerSettings.TargetType.MC7 && !convertsToAwl)
			{
				throw new NetException("Unknown Target for Classic Compiler");
			}
			// An existing tree of another kind, such as one set by AwlToTree, is compiled as it
			// stands.
			if (Tree != null)
			{
				if (Tree is IFLDFldToTree)
				{
					((IFLDFldToTree)Tree).ConvertCheckTreeToFullTree();
				}
			}
			else
			{
				NewTree(typeof(FldToTree));
				if (!(Tree as IFLDFldToTree).ToCompileTree())
				{
					return false;
				}
			}
			if (Tree is IFLDFldToTree fldToTree && fldToTree.NeedsSpecialAwlCompileTree() && !fldToTree.ConvertToAwlCompileTree())
			{
				return false;
			}
			return Tree.Compile(fragment);
		}

		/// <summary>
		/// Only a creator implementing the classic interface does any work; a null creator or any
		/// other kind reports success.
		/// </summary>
		public bool CreateDIClassic()
		{
			bool result = true;
			if (DebugUnitInformationCreator is IDebugInformationCreatorFLDClassicCompiler)
			{
				result = ((IDebugInformationCreatorFLDClassicCompiler)DebugUnitInformationCreator).CreateDIClassic(this);
			}
			return result;
		}

		public bool CreateDIPlus()
		{
			return true;
		}

		/// <summary>
		/// Replaces Tree with a new instance of the requested type and returns it. AwlToTree needs
		/// a compile unit to supply the AWL compiler, and an unknown type throws NetException
		/// before Tree changes.
		/// </summary>
		public IFLDTree NewTree(Type treeType)
		{
			if (treeType == typeof(TreeToFup))
			{
				Tree = new TreeToFup(this);
			}
			else if (treeType == typeof(FldToTree))
			{
				Tree = new FldToTree(this);
			}
			else if (treeType == typeof(AwlToTree))
			{
				Tree = new AwlToTree(this, Dependency.CompileUnit.GetAwlCompiler());
			}
			else
			{
				if (!(treeType == typeof(Tree.Tree)))
				{
					throw new NetException("Don't know tree type");
				}
				Tree = new Tree.Tree(this);
			}
			return Tree;
		}

		/// <summary>
		/// Defaults to 2 without a compile unit parent or when the setting is absent; a setting
		/// that is not an integer makes int.Parse throw FormatException.
		/// </summary>
		public int GetTargetLanguageLevel()
		{
			int result = 2;
			if (Dependency?.CompileUnit?.Parent != null)
			{
				string languageLevelSetting = Dependency.CompileUnit.Parent.GetCompilerSettings().Get("Target.LanguageLevel");
				if (languageLevelSetting != null)
				{
					result = int.Parse(languageLevelSetting);
				}
			}
			return result;
		}

		/// <summary>
		/// The message is dropped when no feedback service is available.
		/// </summary>
		internal void LogGeneral(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters)
		{
			IFeedbackService feedbackService = Dependency.FeedbackService;
			if (feedbackService != null)
			{
				feedbackService.DefaultContext.Log(serviceId, messageId, displayStrategy, parameters);
			}
		}

		/// <summary>
		/// Right siblings are followed only from a node whose Left is null, children through First.
		/// AddUnique keeps a key from being collected twice even when a node is reached again.
		/// </summary>
		private void CollectReservedNetUIDsFromNode(IFLDNode node, IFLDList<int> reserveNetUID)
		{
			if (node.Left == null)
			{
				for (IFLDNode fLDNode = node.Right; fLDNode != null; fLDNode = fLDNode.Right)
				{
					CollectReservedNetUIDsFromNode(fLDNode, reserveNetUID);
				}
			}
			if (node.First != null)
			{
				CollectReservedNetUIDsFromNode(node.First, reserveNetUID);
			}
			if (node.PartKey != 0 && !m_ReservedNetUID.Contains(node.PartKey))
			{
				reserveNetUID.AddUnique(node.PartKey);
			}
			if (node.WireKey != 0 && !m_ReservedNetUID.Contains(node.WireKey))
			{
				reserveNetUID.AddUnique(node.WireKey);
			}
		}

		/// <summary>
		/// Parsing runs inside the container's registration scope, which is disposed even if
		/// parsing throws. The type class is passed only when given, and the index array is
		/// discarded.
		/// </summary>
		public global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ParseIdent(string str, CrossRefLocation? xref, global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass? ot)
		{
			global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent result;
			IFLDNetSyntaxCheckAndParserContainer syntaxCheckAndParserContainer = Dependency.SyntaxCheckAndParserContainer;
			using (syntaxCheckAndParserContainer.Register())
			{
				int[] indexArray;
				if (ot.HasValue)
				{
					syntaxCheckAndParserContainer.Parser.Operand(str, out result, out indexArray, xref, ot.Value);
				}
				else
				{
					syntaxCheckAndParserContainer.Parser.Operand(str, out result, out indexArray, xref);
				}
				return result;
			}
		}

		/// <summary>
		/// Clears the state of each wire and part without removing them, resets the local group
		/// counter and empties GenerateList and Statements. The temp idents' native flags are
		/// cleared only when a compile unit exists.
		/// </summary>
		public void ClearVariables()
		{
			foreach (IFLDWire value in Wires.Values)
			{
				value.Clear();
			}
			foreach (IFLDPart value2 in Parts.Values)
			{
				value2.Clear();
			}
			GroupReset();
			GenerateList.Clear();
			if (Dependency.CompileUnit != null)
			{
				TempIdentContainer.ClearNativeFlags((IPlusStatement)Dependency.CompileUnit.GetPlusCompiler().GetLastStatement());
			}
			Statements.Clear();
		}

		/// <summary>
		/// Only on success do Language become AWL and Tree point to the new tree; on failure both
		/// keep their previous values.
		/// </summary>
		public bool AwlToTree(IAwlStatementCompiler awlStatementCompiler)
		{
			IFLDAwlToTree iFLDAwlToTree = new AwlToTree(this, awlStatementCompiler);
			bool succeeded = iFLDAwlToTree.ToTree();
			if (succeeded)
			{
				Language = ProgrammingLanguage.AWL;
				Tree = iFLDAwlToTree;
			}
			return succeeded;
		}

		/// <summary>
		/// Returns false, with the out value false, when the part or the connection for the pin is
		/// missing. Otherwise the final out value comes from the direction test below.
		/// </summary>
		public bool ShortWireConnectReferenceFirst(int partId, IFLDPartConnectionInternalUId partPin, out bool connectReferenceFirst)
		{
			connectReferenceFirst = false;
			IFLDPart value;
			Parts.TryGetValue(partId, out value);
			if (value == null)
			{
				return false;
			}
			IFLDPartConnection value2;
			value.AccessHelper.TryGetConnection(partPin, out value2);
			if (value2 == null)
			{
				return false;
			}
			if (value2.Pin == value.GateFacade.GetOperandPin())
			{
				connectReferenceFirst = true;
			}
			// False for an INOUT pin, except on a call box, where the pin must also not be a part
			// pin of the call part. Example: a non-call gate with an INOUT pin gives false, but a
			// call box INOUT pin that is a part pin, or one on a call box without AsCallPart,
			// gives true.
			if ((value.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.CallBox && value.AsCallPart != null && !value.AsCallPart.IsPartPin(value2.Pin) && value2.Pin.Dir == PinDirection.INOUT) || (value.GateFacade.GateType != DOLPrivate.GateInterface.GateTypeInternal.CallBox && value2.Pin.Dir == PinDirection.INOUT))
			{
				connectReferenceFirst = false;
			}
			else
			{
				connectReferenceFirst = true;
			}
			return true;
		}

		public override string ToString()
		{
			string elementCounts = "" + "Parts: " + ((Parts == null) ? "" : Parts.Count.ToString()) + ", " + "Wires: " + ((Wires == null) ? "" : Wires.Count.ToString()) + ", " + "References: " + ((References == null) ? "" : References.Count.ToString()) + ", " + "Labels: " + ((Labels == null) ? "" : Labels.Count.ToString());
			string netName = Name;
			// With no name the compile unit's title is shown instead.
			if (string.IsNullOrEmpty(netName))
			{
				netName = Dependency.CompileUnit.Title;
			}
			return elementCounts + ", " + "Name: " + netName + ", " + " Language: " + Language.ToString() + ", " + "{" + GetType()?.ToString() + "}";
		}

		/// <summary>
		/// The counter is initialised from the old content before anything is cleared. When
		/// preserving references, every part key and each wire key that still has references is
		/// reserved, so new elements cannot reuse those ids. Compiler bit refs are purged and
		/// references are detached from their wires. Otherwise references and labels get new empty
		/// dictionaries. Parts, wires and GenerateList are always replaced.
		/// </summary>
		public void Reset(bool preserveReferences)
		{
			InitNextNetUId();
			GroupReset();
			// Ids reserved earlier are dropped here, even when preserving references.
			m_ReservedNetUID = TypedVector<int>.Create();
			if (preserveReferences)
			{
				foreach (KeyValuePair<int, IFLDPart> part in Parts)
				{
					m_ReservedNetUID.Add(part.Key);
				}
				foreach (KeyValuePair<int, IFLDWire> wire in Wires)
				{
					if (wire.Value.AccessHelper.GetReferences().Any())
					{
						m_ReservedNetUID.Add(wire.Key);
					}
				}
				TempIdentContainer.PurgeCompilerBitRefs();
				if (References != null)
				{
					foreach (IFLDReference value in References.Values)
					{
						value.Wire = null;
					}
				}
			}
			else
			{
				References = new TypedHashList<int, IFLDReference>();
				Labels = new TypedHashList<int, IFLDLabel>();
			}
			Parts = new TypedHashList<int, IFLDPart>();
			Wires = new TypedHashList<int, IFLDWire>();
			GenerateList = TypedVector<IGenerate>.Create();
		}

		/// <summary>
		/// Does nothing unless the creator implements the classic interface.
		/// </summary>
		public void CollectDIElementsFromElementsForClassicCompile()
		{
			if (DebugUnitInformationCreator is IDebugInformationCreatorFLDClassicCompiler)
			{
				((IDebugInformationCreatorFLDClassicCompiler)DebugUnitInformationCreator).CollectDIElementsFromElements(this);
			}
		}

		/// <summary>
		/// A new XRefFLD helper is created for each call.
		/// </summary>
		public void CreateXRefFromReferenceLocations(IXRefContainerForLanguageConvert xRefContainer)
		{
			new XRefFLD(this).CreateXRefFromReferenceLocations(xRefContainer);
		}

		/// <summary>
		/// All deletions run inside one ident manager transaction, and each element's builder
		/// deletes it, including ident xrefs for parts, references and labels. Values are
		/// snapshotted first, since deleting may remove entries while the loop runs.
		/// </summary>
		public void RemoveXRef()
		{
			using (((IIdentManagerExternal)Dependency.IdentManager).OpenTransaction())
			{
				IFLDPart[] parts = Parts.Values.ToArray();
				foreach (IFLDPart iFLDPart in parts)
				{
					iFLDPart.PartBuilder.Delete(deleteIdentXRef: true);
				}
				IFLDWire[] wires = Wires.Values.ToArray();
				foreach (IFLDWire iFLDWire in wires)
				{
					iFLDWire.WireBuilder.Delete();
				}
				foreach (IFLDReference item in References.Values.ToList())
				{
					item.ReferenceBuilder.Delete(deleteIdentXRef: true);
				}
				IFLDLabel[] labels = Labels.Values.ToArray();
				foreach (IFLDLabel iFLDLabel in labels)
				{
					iFLDLabel.ReferenceBuilder.Delete(deleteIdentXRef: true);
				}
			}
		}

		public void RemoveXRef(IXRefContainerForLanguageConvert xRefContainer)
		{
			new XRefFLD(this).RemoveXRef(xRefContainer);
		}

		/// <summary>
		/// Removes every element straight from the dictionaries, taking snapshots first. Unlike
		/// RemoveXRef no builder or transaction is involved, and the reserved ids and the counter
		/// stay as they are.
		/// </summary>
		public void CleanNet()
		{
			IFLDPart[] parts = Parts.Values.ToArray();
			foreach (IFLDPart p in parts)
			{
				Parts.Delete(p);
			}
			IFLDWire[] wires = Wires.Values.ToArray();
			foreach (IFLDWire p2 in wires)
			{
				Wires.Delete(p2);
			}
			IFLDReference[] references = References.Values.ToArray();
			foreach (IFLDReference p3 in references)
			{
				References.Delete(p3);
			}
			IFLDLabel[] labels = Labels.Values.ToArray();
			foreach (IFLDLabel p4 in labels)
			{
				Labels.Delete(p4);
			}
		}

		/// <summary>
		/// Labels are ignored. The net is empty with no parts or references and either no wires or
		/// one powerline wire that has no connections or a single open-branch connection. Example:
		/// one powerline wire with one open-branch part connection counts as empty, but two wires
		/// never do.
		/// </summary>
		public bool IsEmpty()
		{
			if (Parts.Count > 0)
			{
				return false;
			}
			if (References.Count > 0)
			{
				return false;
			}
			if (Wires.Count > 1)
			{
				return false;
			}
			if (Wires.Count == 0)
			{
				return true;
			}
			IFLDWire iFLDWire = Wires.Values[0];
			if (!iFLDWire.Powerline)
			{
				return false;
			}
			if (iFLDWire.AccessHelper.ConnectionCount == 0)
			{
				return true;
			}
			if (iFLDWire.AccessHelper.ConnectionCount > 1)
			{
				return false;
			}
			return (iFLDWire.Connections[0] as IFLDPartConnection).IsOpenBranch;
		}
	}
}
