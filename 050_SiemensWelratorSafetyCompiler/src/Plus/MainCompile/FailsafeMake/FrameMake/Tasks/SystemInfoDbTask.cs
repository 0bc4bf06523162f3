/*
 * Makes sure the program has an F_SystemInfo_DB system DB and yields it as a used frame block. The
 * DB is created if it is missing; otherwise its block number is adapted. In one interface edit
 * session it then ensures four DWord signature variables. When between 1 and 230 folders provide a
 * folder signature, it also builds a GroupSignatures struct tree that mirrors those folders,
 * records each child's members in the coded tree's SystemInfoDbStorage, and counts structs per
 * nesting level for telemetry. If the sync throws InterfaceMemberNotFoundException, the DB is
 * deleted and recreated, the storage is cleared, and the sync is retried once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	
	internal class SystemInfoDbTask : ProgramTaskBase, IFrameBlockTask, ITaskName
	{
		private readonly IBlockGenerationService m_BlockGenerationService;
		private readonly ICompileTelemetry m_GroupTelemetry;
		/// <summary>
		/// Maps nesting level to the number of structs at that level. It is rebuilt at the start of
		/// each sync so that a retry does not count twice.
		/// </summary>
		private Dictionary<int, int> m_NumberOfGroupsPerLevel;
		/// <summary>
		/// Settings shared by every variable this task defines.
		/// </summary>
		private const VariableSettings Settings = (VariableSettings)19;
		/// <summary>
		/// Inclusive upper bound. Above it, no GroupSignatures struct is written at all; the tree
		/// is not cut down to fit.
		/// </summary>
		private const int MaximumGroupLimit = 230;
		
		public SystemInfoDbTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees, IBlockGenerationService blockGenerationService, ICompileTelemetry groupTelemetry)
			: base(fProgram, blockService, fMakeTrees)
		{
			this.m_NumberOfGroupsPerLevel = new Dictionary<int, int>();
			this.m_BlockGenerationService = (blockGenerationService ?? throw new ArgumentNullException("blockGenerationService"));
			this.m_GroupTelemetry = (groupTelemetry ?? throw new ArgumentNullException("groupTelemetry"));
		}
		
		public override string Name
		{
			get
			{
				return "F_SystemInfo_DB - task";
			}
		}
		
		private bool HasSystemInfoDb
		{
			get
			{
				return this.ControlBlocks.HasSystemInfoDb;
			}
		}
		
		private IFSystemInfoDb SystemInfoDb
		{
			get
			{
				return this.ControlBlocks.FSystemInfoDb;
			}
			set
			{
				this.ControlBlocks.FSystemInfoDb = value;
			}
		}
		
		private IFProgramControlBlocks ControlBlocks
		{
			get
			{
				return FProgram.ControlBlocks;
			}
		}
		
		/// <summary>
		/// An iterator, so nothing is created or synced until it is enumerated. A successful run
		/// yields exactly one block.
		/// </summary>
		public IEnumerable<UsedFrameBlock> UpdateFrameBlocks(ICodedTree codedTree)
		{
			if (!this.HasSystemInfoDb)
			{
				this.SystemInfoDb = this.m_BlockGenerationService.CreateSystemDB(FProgram, SystemDBType.SystemInfoDb).GetFBlockExtension<IFSystemInfoDb>();
			}
			else
			{
				// An existing DB keeps its content; only its block number is adapted.
				this.AdaptBlockNumber(this.SystemInfoDb.FBlock, BlockClass.DataBlock, "SystemInfoDb");
			}
			try
			{
				this.SyncGroupSignatureVariables(this.FProgram.FCpu, this.FProgram.FCpu.ProgamBlockFolder, codedTree);
			}
			catch (InterfaceMemberNotFoundException)
			{
				// Recovery from an interface that no longer matches: start from a fresh DB. The
				// second sync is not guarded, so a repeat failure propagates to the caller.
				this.CleanupSystemInfoDb(codedTree);
				this.SyncGroupSignatureVariables(this.FProgram.FCpu, this.FProgram.FCpu.ProgamBlockFolder, codedTree);
			}
			yield return new UsedFrameBlock(this.SystemInfoDb.FBlock, false, false);
			yield break;
		}
		
		private void CleanupSystemInfoDb(ICodedTree codedTree)
		{
			this.SystemInfoDb.Delete();
			this.SystemInfoDb = this.m_BlockGenerationService.CreateSystemDB(FProgram, SystemDBType.SystemInfoDb).GetFBlockExtension<IFSystemInfoDb>();
			// Storage entries pointed at members of the deleted DB, so they are removed before the
			// resync adds new ones.
			codedTree.SystemInfoDbStorage.Clear();
		}
		
		private void SyncGroupSignatureVariables(IFCpu cpu, IFolder programBlocksFolder, ICodedTree codedTree)
		{
			this.m_NumberOfGroupsPerLevel = new Dictionary<int, int>();
			// All members are defined within this single session, which is disposed when the block
			// ends, before telemetry is reported.
			using (ICompileInterfaceEditSession compileInterface = this.SystemInfoDb.FBlock.CompileInterface.CreateEditSession())
			{
				// Definitions go through GetOrCreate, so syncing an existing DB reuses the members
				// it already has instead of adding duplicates.
				this.AddVariable("FCCValue", TypeClass.DWord, compileInterface);
				this.AddVariable("HardwareSignature", TypeClass.DWord, compileInterface);
				this.AddVariable("SoftwareSignature", TypeClass.DWord, compileInterface);
				this.AddVariable("CommunicationaddressSignature", TypeClass.DWord, compileInterface);
				int signatureFolderCount = programBlocksFolder.FoldersDeep.Count(delegate(IFolder group)
				{
					return group.GetSupplement<IFolderSignatureSupplement>().ProvidesFolderSignature;
				});
				// With zero signature folders, or more than 230, only the four signature variables
				// are present.
				if (signatureFolderCount > 0 && signatureFolderCount <= MaximumGroupLimit)
				{
					// A null parent makes this the top-level struct, which gets no HashName, Name
					// or Signature members.
					this.AddGroup("GroupSignatures", programBlocksFolder, null, compileInterface, codedTree);
				}
			}
			this.m_GroupTelemetry.GroupsWithGroupSignaturesWrittenToSystemInfoDb(new PlcInformation(cpu.TypeInformation.TargetFamily), new GroupInformation(this.m_NumberOfGroupsPerLevel));
		}
		
		private void AddGroup(string structName, IFolder group, ICompileInterfaceMember parentInterfaceMember, ICompileInterfaceEditSession compileInterface, ICodedTree codedTree)
		{
			int childNumber = 0;
			ICompileInterfaceMember newParent = this.AddStruct(structName, group, parentInterfaceMember, compileInterface, codedTree);
			// Only child folders that provide a folder signature are visited. A folder that does
			// not provide one is skipped together with its whole subtree.
			foreach (IFolder group2 in group.Folders.Where(delegate(IFolder f)
			{
				return f.GetSupplement<IFolderSignatureSupplement>().ProvidesFolderSignature;
			}))
			{
				childNumber++;
				// Children are named by position under their parent, so the third signature folder
				// under any struct becomes "Group_3", whatever the folder is called.
				this.AddGroup("Group" + string.Format("_{0}", childNumber), group2, newParent, compileInterface, codedTree);
			}
		}
		
		private ICompileInterfaceMember AddStruct(string groupName, IFolder group, ICompileInterfaceMember parent, ICompileInterfaceEditSession compileInterface, ICodedTree codedTree)
		{
			ICompileInterfaceMember compileInterfaceMember;
			// The root struct is added directly to the interface. Every nested struct also gets
			// HashName and Name strings plus a DWord Signature, and each of these is mapped to its
			// folder in SystemInfoDbStorage.
			if (parent == null)
			{
				compileInterfaceMember = this.AddVariable(groupName, TypeClass.Struct, compileInterface);
			}
			else
			{
				compileInterfaceMember = this.AddVariable(groupName, TypeClass.Struct, parent, compileInterface);
				ICompileInterfaceMember icompileInterfaceMember = this.AddVariable("HashName", TypeClass.String, compileInterfaceMember, compileInterface);
				ICompileInterfaceMember icompileInterfaceMember2 = this.AddVariable("Name", TypeClass.String, compileInterfaceMember, compileInterface);
				ICompileInterfaceMember icompileInterfaceMember3 = this.AddVariable("Signature", TypeClass.DWord, compileInterfaceMember, compileInterface);
				codedTree.SystemInfoDbStorage.Add(icompileInterfaceMember, group);
				codedTree.SystemInfoDbStorage.Add(icompileInterfaceMember2, group);
				codedTree.SystemInfoDbStorage.Add(icompileInterfaceMember3, group);
			}
			// Every struct is counted, including the root.
			this.SetLevelCount(compileInterfaceMember.FullName);
			return compileInterfaceMember;
		}
		
		private ICompileInterfaceMember AddVariable(string name, TypeClass operandType, ICompileInterfaceMember parent, ICompileInterfaceEditSession compileInterface)
		{
			return this.CreateMemberVariable(compileInterface, VariableDefinition.CreateWithParent(name, operandType, Section.Static, parent, Settings));
		}
		
		private ICompileInterfaceMember AddVariable(string name, TypeClass operandType, ICompileInterfaceEditSession compileInterface)
		{
			return this.CreateMemberVariable(compileInterface, VariableDefinition.Create(name, operandType, Section.Static, Settings));
		}
		
		private ICompileInterfaceMember CreateMemberVariable(ICompileInterfaceEditSession compileInterface, IVariableDefinition variable)
		{
			return compileInterface.GetOrCreate(variable);
		}
		
		private void SetLevelCount(string str)
		{
			// The level is the number of dots in the member's full name. For example,
			// "GroupSignatures" gives 0 and "GroupSignatures.Group_1.Group_2" gives 2.
			int level = str.Split(new char[]
			{
				'.'
			}).Length - 1;
			// The first struct seen at a level creates its entry at 0, and the line below raises
			// it to 1.
			if (!this.m_NumberOfGroupsPerLevel.ContainsKey(level))
			{
				this.m_NumberOfGroupsPerLevel.Add(level, 0);
			}
			this.m_NumberOfGroupsPerLevel[level]++;
		}
		
		public void CleanUp()
		{
		}
	}
}
