using System.Collections.Generic;
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
	#region Block migration info

	/// <summary>
	/// Holds block migration informations
	/// </summary>
	internal partial class BlockMigrationInfo
	{
		#region Members

		/// <summary>
		/// the block
		/// </summary>
		private IBlock m_Block;

		/// <summary>
		/// the original language of the block
		/// </summary>
		private ProgrammingLanguage m_OriginalLanguage;

		/// <summary>
		/// list with label infos
		/// </summary>
		private List<LabelInfo> m_Labels = new List<LabelInfo>();

		/// <summary>
		/// list with jump infos
		/// </summary>
		private List<JumpInfo> m_Jumps = new List<JumpInfo>();

		/// <summary>
		/// list with open db infos
		/// </summary>
		private List<OpenDBInfo> m_OpenDbs = new List<OpenDBInfo>();

		/// <summary>
		/// list with open di infos
		/// </summary>
		private List<OpenDIInfo> m_OpenDis = new List<OpenDIInfo>();

		/// <summary>
		/// list with info about partial accesses to db
		/// </summary>
		private List<PartialDBAccessInfo> m_PartialDBAccess = new List<PartialDBAccessInfo>();

		/// <summary>
		/// List with info about partial DI accesses
		/// </summary>
		private List<PartialDIAccessInfo> m_PartialDIAccess = new List<PartialDIAccessInfo>();

		/// <summary>
		/// list with info about usercalls
		/// </summary>
		private List<UsercallInfo> m_UserCalls = new List<UsercallInfo>();

		/// <summary>
		/// list with block exit infos
		/// </summary>
		private List<BlockExitInfo> m_BlockExits = new List<BlockExitInfo>();

		/// <summary>
		/// list with all analyse blocks which are generated for opendb analysis
		/// </summary>
		private List<OpenDbAnalyseBlock> m_OpenDbAnalyseBlocks = new List<OpenDbAnalyseBlock>();

		/// <summary>
		/// list with all analyse blocks which are generated for opendi analysis
		/// </summary>
		private List<OpenDiAnalyseBlock> m_OpenDiAnalyseBlocks = new List<OpenDiAnalyseBlock>();

		/// <summary>
		/// Dictionary with idents-uids of fully qualified IDB accesses
		/// </summary>
		private Dictionary<int, List<int>> m_UIdsOfFullyQualifiedDIAccesses = new Dictionary<int, List<int>>();

		/// <summary>
		/// <see cref="PLRegEx.BrivobexCompileUnitGenerator"/> is supposed to create implicit register 
		/// passing instructions (LAR1,L&lt;MB/MW/MD&gt;,TAR1). If the block doesn't provides such passing,
		/// this flag is <c>true</c> and internally <passinginstructions> should be created.
		/// </summary>
		private bool m_ImplicitRegisterPassing = false;

		/// <summary>
		/// Is an instruction within the current block execution the jump list label?
		/// </summary>
		private bool m_IsInJumpList = false;

		/// <summary>
		/// The initial first open db analyse block
		/// </summary>
		private OpenDbAnalyseBlock m_InitialOpenDbAnalyseBlock = null;

		/// <summary>
		/// The initial first open di analyse block
		/// </summary>
		private OpenDiAnalyseBlock m_InitialOpenDiAnalyseBlock = null;

		/// <summary>
		/// Store information about graph creation process, needed in the visitors
		/// </summary>
		private ProgramMigrationInfo m_ProgramMigrationInfo;

		/// <summary>
		/// StatementProvider used
		/// </summary>
		private IStatementProvider m_StatementProvider;

	    /// <summary>
	    /// StatementProvider used to provide stl statements
	    /// </summary>
	    private CachingStlStatementProviderDecorator m_AwlStatementProvider;

	    /// <summary>
	    /// StatementProvider used to provide fld statements
	    /// </summary>
	    private CachingFldStatementProviderDecorator m_FldStatementProvider;

		/// <summary>
		/// Flag is true if the block contains fld - compile units
		/// </summary>
		private bool m_ContainsFLDCompileunits = false;
		/// <summary>
		/// Flag is true if the block contains awl - compile units
		/// </summary>
		private bool m_ContainsSTLCompileunits = false;
		/// <summary>
		/// Flag is true if within an awl compileunit an access to a partly qualified dbx exists
		/// </summary>
		private bool m_ContainsPotentialPartlyDbAccessesInStl = false;
		/// <summary>
		/// Flag is true if within the block a partly qualified dbx exists, with a variable as fully qualifier
		/// </summary>
		private bool m_ContainsPartlyDBAccessesWhichAreFullyQualifiedByVariable = false;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="block">Block.</param>
		/// <param name="originalLanguage">Original programming language.</param>
		public BlockMigrationInfo(IBlock block, ProgrammingLanguage originalLanguage) : this (block, originalLanguage, null)
		{
            // The chained constructor has already run and stored a null provider. These lines
            // replace it with a default built from the caching STL and FLD decorators plus an
            // on-demand BRIVOBEX provider.
            m_AwlStatementProvider = new CachingStlStatementProviderDecorator(new OnDemandAwlStatementProvider());
            m_FldStatementProvider = new CachingFldStatementProviderDecorator(new OnDemandFldStatementProvider());
            OnDemandBrivobexStatementProvider brivobexStatementProvider = new OnDemandBrivobexStatementProvider();
            m_StatementProvider = new DefaultStatementProvider(m_AwlStatementProvider, m_FldStatementProvider, brivobexStatementProvider);
        }

		/// <summary>
		/// Constructor. Use this constructor if you need to specifiy a statement provider.
		/// </summary>
		/// <param name="block">Block.</param>
		/// <param name="originalLanguage">Original programming language.</param>
		/// <param name="statementProvider">Statement provider used</param>
		public BlockMigrationInfo(IBlock block, ProgrammingLanguage originalLanguage, IStatementProvider statementProvider)
		{
			m_Block = block;
			m_OriginalLanguage = originalLanguage;
			// The provider may be null here. Only the other constructor replaces a null provider.
			m_StatementProvider = statementProvider;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the block.
		/// </summary>
		/// <value>The block.</value>
		public IBlock Block { get { return m_Block; } }

		/// <summary>
		/// Gets the original programming language.
		/// </summary>
		/// <value>The original programming language.</value>
		public ProgrammingLanguage OriginalLanguage { get { return m_OriginalLanguage; } }

		/// <summary>
		/// Gets the label infos.
		/// </summary>
		/// <value>The label infos.</value>
		public List<LabelInfo> LabelInfos { get { return m_Labels; } }

		/// <summary>
		/// Gets the jump infos.
		/// </summary>
		/// <value>The jump infos.</value>
		public List<JumpInfo> JumpInfos { get { return m_Jumps; } }

		/// <summary>
		/// Gets the block exit infos.
		/// </summary>
		/// <value>The block exit infos.</value>
		public List<BlockExitInfo> BlockExitInfos { get { return m_BlockExits; } }

		/// <summary>
		/// Gets the open db infos.
		/// </summary>
		/// <value>The open db infos.</value>
		public List<OpenDBInfo> OpenDbInfos { get { return m_OpenDbs; } }

		/// <summary>
		/// Gets the open di infos.
		/// </summary>
		/// <value>The open di infos.</value>
		public List<OpenDIInfo> OpenDiInfos { get { return m_OpenDis; } }

		/// <summary>
		/// Gets the partial db access infos.
		/// </summary>
		/// <value>The partial db access infos.</value>
		public List<PartialDBAccessInfo> PartialDbAccessInfos { get { return m_PartialDBAccess; } }


		/// <summary>
		/// Gets the partial di access infos.
		/// </summary>
		/// <value>The partial di access infos.</value>
		public List<PartialDIAccessInfo> PartialDiAccessInfos { get { return m_PartialDIAccess; } }

		/// <summary>
		/// Gets the user call infos.
		/// </summary>
		/// <value>The user call infos.</value>
		public List<UsercallInfo> UserCallInfos { get { return m_UserCalls; } }

		/// <summary>
		/// Gets or sets information about graph creation process, needed in the visitors
		/// Do not use directly.
		/// </summary>
		public ProgramMigrationInfo ProgramMigrationInfo
		{
			get
			{
				return m_ProgramMigrationInfo;
			}
			set
			{
				m_ProgramMigrationInfo = value;
			}
		}

		/// <summary>
		/// Gets the first analyse block.
		/// </summary>
		/// <value>The first analyse block.</value>
		public OpenDbAnalyseBlock InitialOpenDbAnalyseBlock { get { return m_InitialOpenDbAnalyseBlock; } }

		/// <summary>
		/// Gets the initial open di analyse block.
		/// </summary>
		/// <value>The initial open di analyse block.</value>
		public OpenDiAnalyseBlock InitialOpenDiAnalyseBlock { get { return m_InitialOpenDiAnalyseBlock; } }

		/// <summary>
		/// Gets the open db analyse blocks.
		/// </summary>
		/// <value>The open db analyse blocks.</value>
		public List<OpenDbAnalyseBlock> OpenDbAnalyseBlocks { get { return m_OpenDbAnalyseBlocks; } }

		/// <summary>
		/// Gets the open di analyse blocks.
		/// </summary>
		/// <value>The open di analyse blocks.</value>
		public List<OpenDiAnalyseBlock> OpenDiAnalyseBlocks { get { return m_OpenDiAnalyseBlocks; } }

		/// <summary>
		/// <see cref="PLRegEx.BrivobexCompileUnitGenerator"/> is supposed to create implicit register
		/// passing instructions (LAR1,L&lt;MB/MW/MD&gt;,TAR1). If the block doesn't provides such passing,
		/// this flag is <c>true</c> and internally <passinginstructions> should be created.
		/// </summary>
		public bool ImplicitRegisterPassing
		{
			get { return m_ImplicitRegisterPassing; }
			set { m_ImplicitRegisterPassing = value; }
		}


		/// <summary>
		/// Flag is true if the block contains fld - compile units
		/// </summary>
		public bool ContainsFLDCompileunits
		{
			get { return m_ContainsFLDCompileunits; }
			set { m_ContainsFLDCompileunits = value; }
		}

		/// <summary>
		/// Flag is true if the block contains awl - compile units
		/// </summary>
		public bool ContainsSTLCompileunits
		{
			get { return m_ContainsSTLCompileunits; }
			set { m_ContainsSTLCompileunits = value; }
		}


		/// <summary>
		/// Flag is true if within an awl compileunit an access to a partly qualified dbx exists
		/// </summary>
		public bool ContainsPotentialPartlyDbAccessesInStl
		{
			get { return m_ContainsPotentialPartlyDbAccessesInStl; }
			set { m_ContainsPotentialPartlyDbAccessesInStl = value; }
		}


		/// <summary>
		/// Flag is true if within the block a partly qualified dbx exists, with a variable as fully qualifier
		/// </summary>
		public bool ContainsPartlyDBAccessesWhichAreFullyQualifiedByVariable
		{
			get { return m_ContainsPartlyDBAccessesWhichAreFullyQualifiedByVariable; }
			set { m_ContainsPartlyDBAccessesWhichAreFullyQualifiedByVariable = value; }
		}
		#endregion

		#region Lose coupling to BlockGraphCreator

		/// <summary>
		/// Adds the UId of statement where the fully qualified idb is used
		/// </summary>
		/// <param name="refId">Ref-id of access identifier</param>
		/// <param name="statementUId">UId of statement</param>
		public void AddUIdOfFullyQualifiedDIAccess(int refId, int statementUId)
		{
			// The list for a refId is created on its first use. Duplicate statement UIds are
			// stored again, not merged.
			if (!m_UIdsOfFullyQualifiedDIAccesses.ContainsKey(refId))
			{
				m_UIdsOfFullyQualifiedDIAccesses.Add(refId, new List<int>());
			}
			List<int> uidList = m_UIdsOfFullyQualifiedDIAccesses[refId];
			uidList.Add(statementUId);
		}

		#region Labels

		/// <summary>
		/// Adds a label to the internal list of labels.
		/// </summary>
		/// <param name="name">Name of the label.</param>
		/// <param name="refId">The index of the label in the IDENT section.</param>
		/// <param name="netId">The compileUnitId of the compile unit where the label is located.</param>
		/// <param name="netIndex">The index of the compile unit where the label is located.</param>
		/// <param name="uidOfStatement">The index of the statement where the label is located.</param>
		public void AddLabel(string name, int refId, int netId, int netIndex, int uidOfStatement)
		{
			m_Labels.Add(new LabelInfo(name, refId, netId, netIndex, uidOfStatement));
		}

		/// <summary>
		/// Adds a label to the internal list of labels.
		/// </summary>
		/// <param name="name">Name of the label.</param>
		/// <param name="refId">The index of the label in the IDENT section.</param>
		/// <param name="netId">The compileUnitId of the compile unit where the label is located.</param>
		/// <param name="netIndex">The index of the compile unit where the label is located.</param>
		/// <param name="uidOfStatement">The index of the statement where the label is located.</param>
		/// <param name="isRealUid">Shows if uidOfStatement is a UID in this code model (false) or a temporary UID, created for the generation process (true).</param>
		public void AddLabel(string name, int refId, int netId, int netIndex, int uidOfStatement, bool isRealUid)
		{
			LabelInfo labelInfo = new LabelInfo(name, refId, netId, netIndex, uidOfStatement);
			// The flag is set after construction, so labels added by the other overload keep the
			// default from LabelInfo.
			labelInfo.UIdIsReal = isRealUid;
			m_Labels.Add(labelInfo);
		}

		/// <summary>
		/// Adds all the labels of the specified compile unit to the result list.
		/// </summary>
		/// <param name="compileUnitIndex">Index of the letCompileUnit.</param>
		/// <returns>List with infos about the labels of the given compileunit.</returns>
		public List<LabelInfo> GetLabels4CompileUnit(int compileUnitIndex)
		{
			// This returns a new list on each call. An empty list means the unit has no labels,
			// and adding to the result does not change the stored labels.
			List<LabelInfo> labelInfos = new List<LabelInfo>();
			foreach (LabelInfo labelInfo in m_Labels)
			{
				if (labelInfo.NetIndex == compileUnitIndex)
				{
					labelInfos.Add(labelInfo);
				}
			}
			return labelInfos;
		}

		/// <summary>
		/// Gets all the label reference ids of all the labels in the given parameter.
		/// </summary>
		/// <returns>
		/// The array with all the label ref ids.
		/// </returns>
		public int[] GetLabelRefIds()
		{
			// The array has the same length and order as the label list, so it reflects any
			// earlier SortInfoLists call.
			int[] result = new int[LabelInfos.Count];
			int index = 0;
			foreach (LabelInfo labelInfo in m_Labels)
			{
				result[index] = labelInfo.RefId;
				index++;
			}
			return result;
		}

		#endregion

		#region Jumps

		/// <summary>
		/// Adds a jump to the internal list of jumps.
		/// </summary>
		/// <param name="uidOfJump">The index op the statement where the jump is located</param>
		/// <param name="netId">The compileUnitId of the compile unit where the jump is located</param>
		/// <param name="netIndex">The index of the compile unit where the jump is located.</param>
		/// <param name="labelRefId">The reference id of the destination label</param>
		public JumpInfo AddJump(int uidOfJump, int netId, int netIndex, int labelRefId)
		{
			JumpInfo jumpInfo = new JumpInfo(uidOfJump, netId, netIndex, labelRefId);
			JumpInfos.Add(jumpInfo);
			return jumpInfo;
		}

		/// <summary>
		/// Adds a jump to the internal list of jumps.
		/// </summary>
		/// <param name="uidOfJump">The index op the statement where the jump is located</param>
		/// <param name="netId">The compileUnitId of the compile unit where the jump is located</param>
		/// <param name="netIndex">The index of the compile unit where the jump is located.</param>
		/// <param name="labelRefId">The reference id of the destination label</param>
		/// <param name="isRealUid">Shows if uidOfStatement is a UID in this code model (false) or a temporary UID, created for the generation process (true).</param>
		public void AddJump(int uidOfJump, int netId, int netIndex, int labelRefId, bool isRealUid)
		{
			JumpInfo jumpInfo = new JumpInfo(uidOfJump, netId, netIndex, labelRefId);
			// This overload returns nothing, unlike the other one, so callers cannot change the
			// stored jump afterwards.
			jumpInfo.UIdIsReal = isRealUid;
			JumpInfos.Add(jumpInfo);
		}

		/// <summary>
		/// Gets the jump info for the network with the given id.
		/// </summary>
		/// <param name="compileUnitIndex">Index of the network.</param>
		/// <returns>List with infos about the jumps of the given compileunit.</returns>
		public List<JumpInfo> GetJumps4CompileUnit(int compileUnitIndex)
		{
			// This returns a new filtered list, matched by NetIndex. It is empty when the unit has
			// no jumps.
			List<JumpInfo> jumpInfos = new List<JumpInfo>();
			foreach (JumpInfo jumpInfo in JumpInfos)
			{
				if (jumpInfo.NetIndex == compileUnitIndex)
				{
					jumpInfos.Add(jumpInfo);
				}
			}
			return jumpInfos;
		}

		#endregion

		#region OpenDb-s

		/// <summary>
		/// Adds the open DB info to the internal list.
		/// </summary>
		/// <param name="uid">Uid of the operation.</param>
		/// <param name="dbNumber">The db number.</param>
		/// <param name="netId">Id of the compile unit in which the open db instruction is located.</param>
		/// <param name="netIndex">Index of the compile unit in which the open db instruction is located.</param>
		/// <param name="refIdOfIndirectOperand">The reference id of the identifer which points to the db number.</param>
		/// <param name="source">OpenDB comes from this source</param>
		public OpenDBInfo AddOpenDB(int uid, int dbNumber, int netId, int netIndex, int refIdOfIndirectOperand, OpenDBInfo.OpenDBSource source)
		{
			OpenDBInfo openDbInfo = new OpenDBInfo(m_Block, uid, dbNumber, netId, netIndex, refIdOfIndirectOperand, source);
			OpenDbInfos.Add(openDbInfo);
			return openDbInfo;
		}

		/// <summary>
		/// Adds the open DB info to the internal list.
		/// </summary>
		/// <param name="uid">Uid of the operation.</param>
		/// <param name="dbNumber">The db number.</param>
		/// <param name="netId">Id of the compile unit in which the open db instruction is located.</param>
		/// <param name="netIndex">Index of the compile unit in which the open db instruction is located.</param>
		/// <param name="refIdOfIndirectOperand">The reference id of the identifer which points to the db number.</param>
		/// <param name="subLinenumber">The number of the line where the open db statement is located.</param>
		/// <param name="source">OpenDB comes from this source</param>
		public OpenDBInfo AddOpenDB(int uid, int dbNumber, int netId, int netIndex, int refIdOfIndirectOperand, int subLinenumber, OpenDBInfo.OpenDBSource source)
		{
			OpenDBInfo openDbInfo = new OpenDBInfo(m_Block, uid, dbNumber, netId, netIndex, refIdOfIndirectOperand, subLinenumber, source);
			OpenDbInfos.Add(openDbInfo);
			return openDbInfo;
		}

		/// <summary>
		/// Returns for a compile unit all open-db-infos.
		/// </summary>
		/// <param name="compileUnitNetId">ID of the compile unit</param>
		/// <returns>List with all open-db-infos of the compile unit.</returns>
		public List<OpenDBInfo> GetOpenDbs4CompileUnit(int compileUnitNetId)
		{
			List<OpenDBInfo> openDbInfos = new List<OpenDBInfo>();
			foreach (OpenDBInfo openDbInfo in OpenDbInfos)
			{
				// This filters by NetId, the compile unit id, while the label, jump and
				// partial-access lookups filter by NetIndex.
				if (openDbInfo.NetId == compileUnitNetId)
				{
					openDbInfos.Add(openDbInfo);
				}
			}
			return openDbInfos;
		}

		#endregion

		#region OpenDi-s

		/// <summary>
		/// Adds the open Di info to the internal list of open Dis.
		/// </summary>
		/// <param name="uid">Uid of the operation.</param>
		/// <param name="dbNumber">The db number.</param>
		/// <param name="netId">Id of the compile unit in which the open db instruction is located.</param>
		/// <param name="netIndex">Index of the compile unit in which the open db instruction is located.</param>
		/// <param name="refIdOfIndirectOperand">The reference id of the identifer which points to the db number.</param>
		/// <param name="isFLD">True if in FLD there were a ODI operation</param>
		public OpenDIInfo AddOpenDI(int uid, int dbNumber, int netId, int netIndex, int refIdOfIndirectOperand, bool isFLD)
		{
			OpenDIInfo openDiInfo = new OpenDIInfo(m_Block, uid, dbNumber, netId, netIndex, refIdOfIndirectOperand, isFLD);
			OpenDiInfos.Add(openDiInfo);
			return openDiInfo;
		}
        
		/// <summary>
		/// Returns for a compile unit all open-di-infos.
		/// </summary>
		/// <param name="compileUnitNedId">Id of the compile unit</param>
		/// <returns>List with all open-di-infos of the compile unit.</returns>
		public List<OpenDIInfo> GetOpenDis4CompileUnit(int compileUnitNedId)
		{
			List<OpenDIInfo> openDiInfos = new List<OpenDIInfo>();
			foreach (OpenDIInfo openDiInfo in OpenDiInfos)
			{
				// This filters by NetId, the compile unit id, not by NetIndex.
				if (openDiInfo.NetId == compileUnitNedId)
				{
					openDiInfos.Add(openDiInfo);
				}
			}
			return openDiInfos;
		}

		#endregion

		#region Partial DB Accesses

		/// <summary>
		/// Adds an info about a partial db access to the internal list.
		/// </summary>
		/// <param name="uid">The index of the statement in which the access is contained</param>
		/// <param name="uIdOfOref">The uid of the outer bloc, where the access refears to.</param>
		/// <param name="refIdOfIdent">The reference id of the ident where the name of the outer bloc is located</param>
		/// <param name="netId">The id of the compile unit in which tehe access is located.</param>
		/// <param name="netIndex">The index of the compile unit in which tehe access is located.</param>
		public void AddPartialDBAccess(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex)
		{
			PartialDbAccessInfos.Add(new PartialDBAccessInfo(uid, uIdOfOref, refIdOfIdent, netId, netIndex));
		}

		/// <summary>
		/// Adds an info about a partial db access to the internal list.
		/// </summary>
		/// <param name="uid">The index of the statement in which the access is contained</param>
		/// <param name="uIdOfOref">The uid of the outer bloc, where the access refears to.</param>
		/// <param name="refIdOfIdent">The reference id of the ident where the name of the outer bloc is located</param>
		/// <param name="netId">The id of the compile unit in which tehe access is located.</param>
		/// <param name="netIndex">The index of the compile unit in which tehe access is located.</param>
		/// <param name="subLinenumber">The number of the line where the access is located.</param>
		public PartialDBAccessInfo AddPartialDBAccess(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex, int subLinenumber)
		{
			PartialDBAccessInfo partialDBAccessInfo = new PartialDBAccessInfo(uid, uIdOfOref, refIdOfIdent, netId, netIndex, subLinenumber);
			PartialDbAccessInfos.Add(partialDBAccessInfo);
			return partialDBAccessInfo;
		}


		/// <summary>
		/// Adds an info about a partial FLD-db access to the internal list.
		/// </summary>
		/// <param name="uid">The index of the statement in which the access is contained</param>
		/// <param name="uIdOfOref">The uid of the outer bloc, where the access refears to.</param>
		/// <param name="refIdOfIdent">The reference id of the ident where the name of the outer bloc is located</param>
		/// <param name="netId">The id of the compile unit in which tehe access is located.</param>
		/// <param name="netIndex">The index of the compile unit in which tehe access is located.</param>
		/// <param name="subLinenumber">The number of the line where the access is located.</param>
		public PartialDBAccessInfo AddPartialDBAccessFLD(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex, int subLinenumber)
		{
			PartialDBAccessInfo partialDBAccessInfo = new PartialDBAccessInfo(uid, uIdOfOref, refIdOfIdent, netId, netIndex, subLinenumber);
			// This matches the other overload except that IsUsedinFLD is set, so the FLD origin of
			// the access can be told apart.
			partialDBAccessInfo.IsUsedinFLD = true;
            PartialDbAccessInfos.Add(partialDBAccessInfo);
		    return partialDBAccessInfo;
		}

		/// <summary>
		/// Gets all partial db accesses within by the network with the given network index.
		/// </summary>
		/// <param name="compileUnitIndex">Index of the network.</param>
		/// <returns>List with infos about the partial db accesses of the given network.</returns>
		public List<PartialDBAccessInfo> GetPartialDBAccess4CompileUnit(int compileUnitIndex)
		{
			// This returns a new list filtered by NetIndex.
			List<PartialDBAccessInfo> partialDBAccessInfos = new List<PartialDBAccessInfo>();
			foreach (PartialDBAccessInfo partialDBAccessInfo in PartialDbAccessInfos)
			{
				if (partialDBAccessInfo.NetIndex == compileUnitIndex)
				{
					partialDBAccessInfos.Add(partialDBAccessInfo);
				}
			}
			return partialDBAccessInfos;
		}

		/// <summary>
		/// Gets all partial db accesses of the network with the same uOfStatement.
		/// </summary>
		/// <param name="compileRefId">RefId of the current compile unit.</param>
		/// <param name="uid">The uId of the current row in the list.</param>
		/// <returns>List with partial accesses of the same row.</returns>
		public List<PartialDBAccessInfo> GetPartialDBAccess4CompileUnitWithSameUidOfStatement(int compileRefId, int uid)
		{
			List<PartialDBAccessInfo> partialDBAccessInfos = new List<PartialDBAccessInfo>();
			foreach (PartialDBAccessInfo partialDBAccessInfo in PartialDbAccessInfos)
			{
				// Both the compile unit id (NetId) and the statement UId must match. An empty list
				// means the statement has no partial DB access.
				if (partialDBAccessInfo.NetId == compileRefId && partialDBAccessInfo.UidOfStatement == uid)
				{
					partialDBAccessInfos.Add(partialDBAccessInfo);
				}
			}
			return partialDBAccessInfos;
		}

		#endregion

		#region Partial DI accesses


		/// <summary>
		/// Adds an info about a partial db access to the internal list.
		/// </summary>
		/// <param name="uid">The index of the statement in which the access is contained</param>
		/// <param name="uIdOfOref">The uid of the outer bloc, where the access refears to.</param>
		/// <param name="refIdOfIdent">The reference id of the ident where the name of the outer bloc is located</param>
		/// <param name="netId">The id of the compile unit in which tehe access is located.</param>
		/// <param name="netIndex">The index of the compile unit in which tehe access is located.</param>
		public void AddPartialDIAccess(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex)
		{
			PartialDiAccessInfos.Add(new PartialDIAccessInfo(uid, uIdOfOref, refIdOfIdent, netId, netIndex));
		}

		/// <summary>
		/// Adds an info about a partial db access to the internal list.
		/// </summary>
		/// <param name="uid">The index of the statement in which the access is contained</param>
		/// <param name="uIdOfOref">The uid of the outer bloc, where the access refears to.</param>
		/// <param name="refIdOfIdent">The reference id of the ident where the name of the outer bloc is located</param>
		/// <param name="netId">The id of the compile unit in which tehe access is located.</param>
		/// <param name="netIndex">The index of the compile unit in which tehe access is located.</param>
		/// <param name="subLinenumber">The number of the line where the access is located.</param>
		public void AddPartialDIAccessFLD(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex, int subLinenumber)
		{
			PartialDIAccessInfo partialDIAccessInfo = new PartialDIAccessInfo(uid, uIdOfOref, refIdOfIdent, netId, netIndex, subLinenumber);
			// The FLD flag is the only difference from the overload that takes a line number.
			partialDIAccessInfo.IsUsedinFLD = true;
			PartialDiAccessInfos.Add(partialDIAccessInfo);
		}

		/// <summary>
		/// Adds an info about a partial db access to the internal list.
		/// </summary>
		/// <param name="uid">The index of the statement in which the access is contained</param>
		/// <param name="uIdOfOref">The uid of the outer bloc, where the access refears to.</param>
		/// <param name="refIdOfIdent">The reference id of the ident where the name of the outer bloc is located</param>
		/// <param name="netId">The id of the compile unit in which tehe access is located.</param>
		/// <param name="netIndex">The index of the compile unit in which tehe access is located.</param>
		/// <param name="subLinenumber">The number of the line where the access is located.</param>
		public void AddPartialDIAccess(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex, int subLinenumber)
		{
			PartialDiAccessInfos.Add(new PartialDIAccessInfo(uid, uIdOfOref, refIdOfIdent, netId, netIndex, subLinenumber));
		}

		/// <summary>
		/// Gets all partial DI accesses within by the network with the given network index.
		/// </summary>
		/// <param name="compileUnitIndex">Index of the network.</param>
		/// <returns>List with infos about the partial db accesses of the given network.</returns>
		public List<PartialDIAccessInfo> GetPartialDIAccess4CompileUnit(int compileUnitIndex)
		{
			// This returns a new list filtered by NetIndex.
			List<PartialDIAccessInfo> partialDIAccessInfos = new List<PartialDIAccessInfo>();
			foreach (PartialDIAccessInfo partialDIAccessInfo in PartialDiAccessInfos)
			{
				if (partialDIAccessInfo.NetIndex == compileUnitIndex)
				{
					partialDIAccessInfos.Add(partialDIAccessInfo);
				}
			}
			return partialDIAccessInfos;
		}


		#endregion

		#region UserCalls

		/// <summary>
		/// Adds an info about a usercall to the internal list.
		/// </summary>
		/// <param name="uid">The uid in which the usercall is located.</param>
		/// <param name="uidOfFunctionRef">The index of the statement where the block is referenced (not within IDENT!).</param>
		/// <param name="netId">The id of the network in which the usercall is located.</param>
		/// <param name="netIndex">The index of the network in which the usercall is located.</param>
		/// <param name="calleeBlock">The block to call (callee).</param>
		/// <param name="callerBlock">The block which calls another block (caller).</param>
		public UsercallInfo AddUsercall(int uid, int uidOfFunctionRef, int netId, int netIndex, IBlock calleeBlock, IBlock callerBlock)
		{
            // Only the caller block is required. The callee is passed on unchecked.
            if (callerBlock == null)
            {
                throw new ArgumentNullException(nameof(callerBlock));
            }
			UsercallInfo usercallInfo = new UsercallInfo(uid, uidOfFunctionRef, netId, netIndex, calleeBlock, callerBlock);
			UserCallInfos.Add(usercallInfo);
			return usercallInfo;

		}

		#endregion

		#region Block Exit

		/// <summary>
		/// Adds an info about a block exit (RET) to the internal list.
		/// </summary>
		/// <param name="netId">The id of the compile unit where the RET is located.</param>
		/// <param name="netIndex">The index of the network in which the RET is located.</param>
		/// <param name="uidOfStatement">The index of the statement in which the Ret is contained</param>
		/// <param name="linenumber">The number of the line where the RET was</param>
		/// <param name="compileunitBaselinenumber">the baseline number of the compileUnit</param>
		/// <param name="type">Type of the exit (conditional or not)</param>
		public void AddBlockExit(int netId, int netIndex, int uidOfStatement, int linenumber, int compileunitBaselinenumber, BlockExitInfo.BlockExitType type)
		{
			// Exits are only appended here. Their order changes only when SortInfoLists runs.
			m_BlockExits.Add(new BlockExitInfo(netId, netIndex, uidOfStatement, linenumber, compileunitBaselinenumber ,type));
		}

		#endregion

		#region Analyse Blocks

		/// <summary>
		/// Adds a Block containing informations about db opening, jumps, backjumps, RET to the internal list of analyse blocks.
		/// Maintains the block chhaining and successors.
		/// </summary>
		/// <param name="analyseBlock">The analyse block to add.</param>
		/// <param name="lastAnalyseBlock">The last analyse block.</param>
		/// <exception cref="ArgumentNullException">If analyseBlock was null.</exception>
		public void AddOpenDbAnalyseBlock(OpenDbAnalyseBlock analyseBlock, ref OpenDbAnalyseBlock lastAnalyseBlock)
		{
		    if (analyseBlock == null)
		    {
                throw new ArgumentNullException(nameof(analyseBlock));
            }

			// The first block added becomes the initial block and is never replaced afterwards.
			if (InitialOpenDbAnalyseBlock == null)
			{
				m_InitialOpenDbAnalyseBlock = analyseBlock;
			}
			// When lastAnalyseBlock is null, no successor is linked. This is how a caller starts a
			// new chain.
			if (lastAnalyseBlock != null)
			{
                // A block ending in a jump gets the next block as successor only for a conditional
                // jump or while inside a jump list; an unconditional jump gets no fall-through
                // edge.
                if (lastAnalyseBlock.EndsWithJump)
				{

                    // A list jump turns the jump-list state on, and it stays on for the following
                    // blocks that also end in a jump. Only a block ending in a block exit, or a
                    // plain block, turns it off again.
                    if (((JumpInfo) lastAnalyseBlock.StatementInfo).TypeOfJump == JumpInfo.JumpType.List)
						m_IsInJumpList = true;

                    // This reads the type again instead of caching it, so a list jump also takes
                    // this branch through the flag set just above.
                    if (((JumpInfo)lastAnalyseBlock.StatementInfo).TypeOfJump == JumpInfo.JumpType.Conditional ||
                        m_IsInJumpList)
						lastAnalyseBlock.AddBlockSuccessor(analyseBlock);
				}
                else if (lastAnalyseBlock.EndsWithBlockExit)
				{
					// A block exit ends any jump list. Only a conditional exit can fall through to
					// the next block.
					m_IsInJumpList = false;
                    if (((BlockExitInfo)lastAnalyseBlock.StatementInfo).TypeOfBlockExit == BlockExitInfo.BlockExitType.Conditional)
						lastAnalyseBlock.AddBlockSuccessor(analyseBlock);
				}
				else
				{
					// A block with no jump and no exit always falls through to the next block.
					m_IsInJumpList = false;
					lastAnalyseBlock.AddBlockSuccessor(analyseBlock);
				}
					
			    
			}

			OpenDbAnalyseBlocks.Add(analyseBlock);
			// Updating the ref lets the caller pass the same variable to the next call, which
			// links each new block to the previous one.
			lastAnalyseBlock = analyseBlock;
		}

		/// <summary>
		/// Adds a Block containing informations about di opening, jumps, backjumps, RET to the internal list of analyse blocks.
		/// Maintains the block chhaining and successors.
		/// </summary>
		/// <param name="analyseBlock">The analyse block to add.</param>
		/// <param name="lastAnalyseBlock">The last analyse block.</param>
		/// <exception cref="ArgumentNullException">If analyseBlock was null.</exception>
		public void AddOpenDiAnalyseBlock(OpenDiAnalyseBlock analyseBlock, ref OpenDiAnalyseBlock lastAnalyseBlock)
		{
		    if (analyseBlock == null)
		    {
                throw new ArgumentNullException(nameof(analyseBlock));
            }

			// The first DI block added becomes the initial block and is never replaced afterwards.
			if (InitialOpenDiAnalyseBlock == null)
			{
				m_InitialOpenDiAnalyseBlock = analyseBlock;
			}
			if (lastAnalyseBlock != null)
			{
                // Uses the same chaining rules as the DB chain, and the same jump-list flag.
                if (lastAnalyseBlock.EndsWithJump)
				{

                    if (((JumpInfo)lastAnalyseBlock.StatementInfo).TypeOfJump == JumpInfo.JumpType.List)
						m_IsInJumpList = true;

                    if (((JumpInfo)lastAnalyseBlock.StatementInfo).TypeOfJump == JumpInfo.JumpType.Conditional ||
                        m_IsInJumpList)
						lastAnalyseBlock.AddBlockSuccessor(analyseBlock);
				}
                else if (lastAnalyseBlock.EndsWithBlockExit)
				{
					m_IsInJumpList = false;
                    if (((BlockExitInfo)lastAnalyseBlock.StatementInfo).TypeOfBlockExit == BlockExitInfo.BlockExitType.Conditional)
						lastAnalyseBlock.AddBlockSuccessor(analyseBlock);
				}
				else
				{
					m_IsInJumpList = false;
					lastAnalyseBlock.AddBlockSuccessor(analyseBlock);
				}
			}

			OpenDiAnalyseBlocks.Add(analyseBlock);
			// Updating the ref lets the caller pass the same variable to the next call, which
			// links each new block to the previous one.
			lastAnalyseBlock = analyseBlock;
		}

		#endregion

		#region Helpers for Analyse Blocks

		/// <summary>
		/// Takes the first db analyse block which has a label with the given reference id.
		/// </summary>
		/// <param name="labelRefId">RefId to query a label.</param>
		/// <returns>The first OpenDbAnalyseBlock-block with a label which has the specified reference number.</returns>
		public OpenDbAnalyseBlock GetAnalyseBlock4Label(int labelRefId)
		{
			OpenDbAnalyseBlock result = null;
			// When no label has this refId, labelName is null. The loop then matches only a Label
			// block whose LabelName is also null.
			string labelName = GetLabelname4LabelRefId(labelRefId);
			foreach (OpenDbAnalyseBlock analyseBlock in OpenDbAnalyseBlocks)
			{
				// The first match in list order wins. Blocks are in the order they were added.
				if (analyseBlock.Type == OpenDbAnalyseBlock.OpenDbBlockType.Label && analyseBlock.LabelName == labelName)
				{
					result = analyseBlock;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Tries to find a <c>OpenDiAnalyseBlock</c> whose Type equals to OpenDiAnalyseBlock.OpenDbBlockType.Label and 
		/// whose LabelName equals to for the given <c>labelRefId</c> identifed label name.
		/// </summary>
		/// <param name="labelRefId">The ref id to find the corresponding label name for.</param>
		/// <returns>The found OpenDiAnalyseBlock object or <c>null</c>.</returns>
		public OpenDiAnalyseBlock GetDiAnalyseBlock4Label(int labelRefId)
		{
			OpenDiAnalyseBlock result = null;
			string labelName = GetLabelname4LabelRefId(labelRefId);
			foreach (OpenDiAnalyseBlock analyseBlock in OpenDiAnalyseBlocks)
			{
				if (analyseBlock.Type == OpenDiAnalyseBlock.OpenDbBlockType.Label && analyseBlock.LabelName == labelName)
				{
					result = analyseBlock;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Determines the name of the label for a given label ref id.
		/// </summary>
		/// <param name="refId">The label id.</param>
		/// <returns>The label name.</returns>
		public string GetLabelname4LabelRefId(int refId)
		{
			string result = null;
			// When several labels share a refId, the first one in the current list order gives the
			// name. The result is null when none matches.
			foreach (LabelInfo labelInfo in m_Labels)
			{
				if (labelInfo.RefId == refId)
				{
					result = labelInfo.Name;
					break;
				}
			}
			return result;
		}

		#endregion


        /// <summary>
		/// Sorts all internal lists.
		/// </summary>
		public void SortInfoLists()
		{
			// List.Sort relies on each info type's own ordering and throws
			// InvalidOperationException if a type has none. Sorting changes the order that the
			// per-unit getters and GetLabelRefIds return.
			m_Labels.Sort();
			m_OpenDbs.Sort();
			m_OpenDis.Sort();
			m_Jumps.Sort();
			m_PartialDBAccess.Sort();
			m_PartialDIAccess.Sort();
			m_UserCalls.Sort();
			m_BlockExits.Sort();
		}


		#endregion

	}
	#endregion


}
