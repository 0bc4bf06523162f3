using Siemens.Automation.Basics.Guids;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TypeConverter;
using Siemens.Welrator.Safety.Model;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  /// <summary>
  /// Helper class for Classic compilation
  /// </summary>
  internal class FailsafeCompilation : IFailsafeCompilationClassic
  {
    #region properties

    /// <summary>
    /// Releasemanagment service.
    /// </summary>
    private IFailsafeReleaseManagementService ReleaseManagement { get; }


    /// <summary>
    /// Internal data object.
    /// </summary>
    private IFailsafeData DataDlc { get; }

    /// <summary>
    /// Gets the FLX factory.
    /// </summary>
    private IClassicCompileFactory CompileFactory { get; }

    #endregion


    #region ctor

    /// <summary>
    /// default ctor
    /// </summary>
    internal FailsafeCompilation(IFCpu fCpu, IFailsafeReleaseManagementService releaseManagement, IFailsafeData dataDlc, IClassicCompileFactory compileFactory)
    {
      ReleaseManagement = releaseManagement;
      DataDlc = dataDlc;
      CompileFactory = compileFactory;

      m_FCpu = fCpu;

      m_RuntimegroupnamesOfBlockinfo = new Dictionary<IFailsafeBlockInfo, List<string>>();

      m_UsedBlockInfos = new List<IFailsafeBlockInfo>();
    }

    #endregion

    #region API for compiler class

    /// <summary>
    /// Creates the compilation info of F-program
    /// </summary>
    public void Create()
    {
      // Create or Read must run before Update, which compares ids against
      // ActiveFailsafeCompilation and would throw NullReferenceException otherwise.
      ActiveFailsafeCompilation = m_FCpu.FailsafeProgram.CreateCompilationInfo();

      AddVersionInfos(ActiveFailsafeCompilation);
    }

    /// <summary>
    /// Updates the compilation info of F-program
    /// </summary>
    public void Update()
    {
      if (null == m_FCpu.CpuModel.FailsafeInfoCore)
      {
        return;
      }

      // The list is indexed live: a deleted object is expected to drop out of the collection, so
      // count only advances past the kept entry. If Delete did not shrink the list, this loop
      // would not end.
      using (ICoreObjectCollection list = m_FCpu.CpuModel.FailsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToCompilationInfos))
      {
        int count = 0;
        while (count < list.Count)
        {
          ICoreObject obj = list[count];

          // delete all infos except always the one being used as the active one and only thisone
          if (obj.Id != ActiveFailsafeCompilation.Id)
          {
            obj.Delete();
          }
          else
          {
            // update the blocks info database
            UpdateFBlockInfos();

            // Block infos are updated once per entry that matches the active compilation, normally
            // once.
            ++count;
          }
        }
      }
    }

    private void AddVersionInfos(IFailsafeCompilation failsafeCompilation)
    {
      // The assembly version is packed as major in the upper 16 bits and minor in the lower 16:
      // version 2.3 gives 0x00020003 = 131075. A minor above 65535 would spill into the major
      // bits.
      Version versionProduct = Assembly.GetExecutingAssembly().GetName().Version;

      // NOTE: The first parameter of the UpdateFailsafeVersion method is only for the release management documents (cases)

      // SIMATIC Safety -> block release number
      failsafeCompilation.UpdateFailsafeVersion("Safety", (int)((versionProduct.Major << 16) | versionProduct.Minor),
                                                ReleaseManagement.GetCurrentVersionAsShort(), GetCurrentSafetyVersion());

      // SIMATIC STEP 7 -> block release number
      failsafeCompilation.UpdateFailsafeVersion("STEP7", 0,
                                                ReleaseManagement.GetCurrentVersionAsShort(), GetCurrentStep7Version());

      // Safety System -> Designation, control system version, compiled with block release
      failsafeCompilation.UpdateFailsafeVersion(SafetySystemId.Simatic.ToString(), 0, 0,
                                                m_FCpu.FProgramSettings.SafetySystemVersion);
    }

    /// <summary>
    /// Adds a blockinfo in information about the used blocks in a S7 program.
    /// </summary>
    /// <code>AddBlockInfo()</code> 
    /// <param name="block">The compile used block.</param>
    /// <returns>BlockInfo</returns>
    public IFailsafeBlockInfo AddBlockInfo(IOfflineBlockBase block)
    {
      if (!block.HasBlockInfo)
      {
        // The block info is created on the block's own core object first, so GetFBlockInfo below
        // can read it back from the block.
        FBlockInfo.CreateInstance(block.ExtractEncapsulatedCoreObject().Context, block.ExtractEncapsulatedCoreObject());
      }

      IFailsafeBlockInfo info = GetFBlockInfo(block);

      if (info != null)
      {
        // The info is remembered so Update can refresh its attributes later; adding the same block
        // twice stores it twice and updates it twice.
        m_UsedBlockInfos.Add(info);
      }

      return info;
    }

    /// <summary>
    /// Returns the block info of the given block if available
    /// </summary>
    /// <code>GetFBlockInfo()</code>
    /// <param name="block">The block</param>
    /// <returns>The block info of the given block if available</returns>
    public IFailsafeBlockInfo GetFBlockInfo(IOfflineBlockBase block)
    {
      return block.BlockInfo;
    }

    /// <summary>
    /// Updates in the data base all relevant information of the block info attributes (if the block still exists)
    /// 
    /// NOTE1:
    /// Priviousely the update was done in an event ("BackupPerformed") of the FLX block ("FailsafeBlock").
    /// This event was raised using "FailsafeBlock.SimaticProject.BackupCompleted" ...
    /// But now the FLX block doesn't contain any block info objects anymore ... for that reason now the 
    /// father class of the FLX block ("OfflineBlockBase") contains the blocks block info object ...
    /// For that reason the block info information can only be updated if the FLX block has really been modified
    /// (compile or changed) and no longer during backup.
    /// </summary>
    private void UpdateFBlockInfos()
    {
      foreach (IFailsafeBlockInfo blockInfo in m_UsedBlockInfos)
      {
        // Infos whose block was deleted or became invalid since they were added are skipped.
        if (blockInfo.IsValid && blockInfo.Block is object && blockInfo.Block.IsValid)
        {
          UpdateBlockInfoAttributes(blockInfo);
        }
      }
    }

    /// <summary>
    /// Adds the start value signature to a block info.
    /// </summary>
    /// <param name="blockInfo">The block info.</param>
    /// <param name="value">The F checksum.</param>
    public bool AddStartvalSignature4Print(IFailsafeBlockInfo blockInfo, string value)
    {
      blockInfo.StartvalSignature = value;
      return true;
    }

    /// <summary>
    /// Adds a block/runtime group calling parameter to a block info of the called block.
    /// </summary>
    /// <param name="blockInfo">The block info of the called block</param>
    /// <param name="printDataParameter">The print data parameter</param>
    public bool AddPrintData(IFailsafeBlockInfo blockInfo, IFailsafePrintDataParameter printDataParameter)
    {
      FCalleeParameterPrintDataElement newPrintDataPointParameter = new FCalleeParameterPrintDataElement();

      newPrintDataPointParameter.TypeKey = (int)printDataParameter.TypeKey;
      newPrintDataPointParameter.ParameterName = printDataParameter.ParameterName.ToString();

      string calledBlockName = printDataParameter.NameOfCalledBlock;
      newPrintDataPointParameter.ParameterSourceName = calledBlockName;
      newPrintDataPointParameter.ParameterValue = printDataParameter.ParameterValue.ToString();

      IOfflineBlockBase usedInBlock = printDataParameter.UsedInBlock;

      // The instance name shown in print data is the using block's name, with the absolute name in
      // brackets for F blocks, such as "Name [abs]"; without a using block the callee name is
      // used.
      if (usedInBlock != null)
      {
        calledBlockName = GetBlockName(usedInBlock);
      }
      else
      {
        calledBlockName = printDataParameter.CalleeName;
      }
      newPrintDataPointParameter.UsedInstanceData = calledBlockName;

      newPrintDataPointParameter.UsedInNetworkNumber = printDataParameter.UsedInBlockNetworkName;
      newPrintDataPointParameter.InstructionName = string.Empty;
      newPrintDataPointParameter.UsedInRuntimegroupForPrint = printDataParameter.UsedInRuntimegroup.ToString();
      newPrintDataPointParameter.Instruction = printDataParameter.CalleeInstruction;

      blockInfo.Add(newPrintDataPointParameter);
      return true;
    }

    /// <summary>
    /// Method for retrieving if the block info has a start value signature (dependeny from the block type)
    /// </summary>
    /// <param name="blkInfo">The block info</param>
    public bool HasStartvalSignature(IFailsafeBlockInfo blkInfo)
    {
      if (!string.IsNullOrEmpty(blkInfo.StartvalSignature))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Adds a runtimegroup name (if not available) to a block info 
    /// </summary>
    /// <param name="blockInfo">Block info</param>
    /// <param name="rtg">Runtimegroup</param>
    public bool AddRuntimegroupName(IFailsafeBlockInfo blockInfo, IFailsafeRuntimegroup rtg)
    {
      bool retval = false;
      bool newNameInList = false;

      if (null != rtg)
      {
        string runtimegroupName = rtg.GetName();

        List<string> namesListOfBlockinfo;

        // Names are deduplicated per block info; the runtime group id is passed on to the data
        // object only the first time a name is seen for that info.
        if (m_RuntimegroupnamesOfBlockinfo.TryGetValue(blockInfo, out namesListOfBlockinfo))
        {
          if (namesListOfBlockinfo != null)
          {
            foreach (var value in namesListOfBlockinfo)
            {
              if (value == runtimegroupName)
              {
                newNameInList = true;
              }
            }
          }
        }
        else
        {
          namesListOfBlockinfo = new List<string>();
          m_RuntimegroupnamesOfBlockinfo.Add(blockInfo, namesListOfBlockinfo);
        }

        if (!newNameInList)
        {
          if (namesListOfBlockinfo != null)
          {
            namesListOfBlockinfo.Add(runtimegroupName);
          }

          ((IFailsafeDataInternal)(DataDlc)).AddBlockUsedInRuntimegroups(blockInfo, rtg.AlgInfo.RuntimegroupID.ToString());

          retval = true;
        }
        else
        {
          // A duplicate name still returns true; only a null runtime group returns false.
          retval = true;
        }
      }
      return retval;
    }

    /// <summary>
    /// Updates the attributes of the block info of a compiled F block in the S7 database
    /// </summary>
    /// <param name="blockInfo">the block info of the F block</param>
    private void UpdateBlockInfoAttributes(IFailsafeBlockInfo blockInfo)
    {
      IOfflineBlockBase block = blockInfo.Block;

      blockInfo.ClassicSymbolicName = block.Name;
      blockInfo.Family = block.HeaderFamily;
      blockInfo.FAttribut = CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary((IFBlock)block, false);
      blockInfo.HeaderName = block.HeaderName;
      blockInfo.BlockLanguage = (short)block.Language;


      // The signature is reset to 0 first, so it stays 0 when no loadable binary, checksum or
      // convertible value exists.
      blockInfo.BlockMC7Signature = (ushort)0;

      ILoadableBinary lb = (block.ExtractEncapsulatedBlock<IBlock>().LoadableBinary as ILoadableBinary);
      if (lb != null)
      {
        string cs = ((IClassicLoadableBinary)lb).Checksum;

        if (null != cs)
        {
          SignatureConverter signatureConverter = new SignatureConverter();

          object sigObject;
          sigObject = signatureConverter.ConvertFromString(cs);

          if (null != sigObject)
          {
            int sig = (int)sigObject;

            // sig IS SET IN DLC ON FINAL UPDATE !
            blockInfo.BlockMC7Signature = (ushort)sig;
          }
        }
      }

      blockInfo.Name = block.Name;
      // Casts reinterpret the values: a negative block number becomes a large uint.
      blockInfo.BlockNumber = (uint)block.BlockNumber;
      blockInfo.BlockType = (short)block.BlockType;
      blockInfo.BlockVersion = block.HeaderVersion;
      blockInfo.InterfaceTimestamp = block.TimeStamps.InterfaceModificationTime;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the used compilation info object, after this class instantiates an method read or create of this 
    /// Object is called.
    /// </summary>
    public IFailsafeCompilation ActiveFailsafeCompilation { get; private set; }

    /// <summary>
    /// Reads the existing compilation info of the F-program
    /// </summary>
    public void Read()
    {
      ActiveFailsafeCompilation = m_FCpu.FailsafeProgram.CompilationInfo;
    }

    #endregion

    #region Privat member variables

    private readonly IFCpu m_FCpu;

    private readonly IList<IFailsafeBlockInfo> m_UsedBlockInfos;

    #endregion Privat member variables

    #region Privat  functions

    /// <summary>
    /// Helper function to retrieve the name of a block
    /// </summary>
    /// <param name="block">The block</param>
    /// <returns>The name of the block</returns>
    private string GetBlockName(IOfflineBlockBase block)
    {
      string name = string.Empty;

      // A null block yields an empty name rather than an exception.
      if (block is object)
      {
        name = block.Name;

        if (block is IFBlock)
        {
          name += " [";
          name += ((IFBlock)block).AbsoluteName;
          name += "]";
        }
      }
      return name;
    }

    /// <summary>
    /// Runtime group names per block info.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Interface.FOM.IFailsafeBlockInfo, System.Collections.Generic.List<string>> m_RuntimegroupnamesOfBlockinfo;

    /// <summary>
    /// Returns the current version of the Safety (SafetyAddIn) that has been stored ... in the UI project!!!
    /// </summary>
    /// <returns></returns>
    private string GetCurrentSafetyVersion()
    {
      string safetyVersion = string.Empty;

      if (null != ReleaseManagement)
      {
        safetyVersion = ReleaseManagement.GetSafetyProgramVersionFormatted(m_FCpu);
      }

      return safetyVersion;
    }

    /// <summary>
    /// Returns the current version of the Step7 that has been stored ... in the UI project!!!
    /// </summary>
    /// <returns></returns>
    private string GetCurrentStep7Version()
    {
      string step7Version = string.Empty;

      if (null != ReleaseManagement)
      {
        step7Version = ReleaseManagement.GetCurrentStep7Version();
      }

      return step7Version;
    }

    #endregion Privat functions
  }
}
