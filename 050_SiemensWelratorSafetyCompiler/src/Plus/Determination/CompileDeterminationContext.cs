/*
 * Answers the questions the compile determiners ask about one compile request. Every public
 * property first calls Setup. On the first call, Setup splits the selected objects into folders
 * and other objects and then fills all cached flags in one pass; later calls only read the flags.
 * The flags come from the selection, from whether the compile base yields an IFCpu, from developer
 * settings and from attributes in the command arguments. IsFastCommissioningSetToFast is the only
 * property that works out its value again on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class CompileDeterminationContext : ICompileDeterminationContext
  {
    private readonly IFCompileData m_FCompileData;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
    private readonly IFailsafeDevSetting m_FailsafeDevSetting;

    /// <summary>
    /// Filled once by SetupFields and read only after m_SetupComplete is true.
    /// </summary>
    private bool m_HasFBlocksSelected;
    private bool m_HasUserSelectedDelta;
    private bool m_HasCompileTurnedOff;
    private bool m_HasCpuSelected;
    private bool m_SetupComplete;
    private bool m_IsFailsafeActivated;
    private bool m_AttributeCompile4TypeCreationIsSelected;
    private bool m_AttributeCompile4TKhpIsSelected;
    /// <summary>
    /// After InitalizeSetup this holds the selection without folders; the folders go to
    /// m_SelectedFolders.
    /// </summary>
    private IEnumerable<IFObject> m_SelectedObjects;
    private IEnumerable<IFolder> m_SelectedFolders;
    private bool m_IsInternalSplExportProgramCompileActive;

    public CompileDeterminationContext(IFCompileData fCompileData, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
    {
      if (fCompileData == null)
      {
        throw new ArgumentNullException("fCompileData");
      }
      if (failsafeObjectFactory == null)
      {
        throw new ArgumentNullException("failsafeObjectFactory");
      }
      if (failsafeDevSetting == null)
      {
        throw new ArgumentNullException("failsafeDevSetting");
      }

      m_FCompileData = fCompileData;
      m_FailsafeObjectFactory = failsafeObjectFactory;
      m_FailsafeDevSetting = failsafeDevSetting;
    }

    public bool HasCompileTurnedOff
    {
      get
      {
        Setup();
        return m_HasCompileTurnedOff;
      }
    }

    public bool HasProgramSelected
    {
      get
      {
        Setup();
        return m_HasCpuSelected;
      }
    }

    public bool HasFBlocksSelected
    {
      get
      {
        Setup();
        return m_HasFBlocksSelected;
      }
    }

    public bool HasUserSelectedDelta
    {
      get
      {
        Setup();
        return m_HasUserSelectedDelta;
      }
    }

    public bool IsFailsafeActivated
    {
      get
      {
        Setup();
        return m_IsFailsafeActivated;
      }
    }

    public bool AttributeCompile4TypeCreationIsSelected
    {
      get
      {
        Setup();
        return m_AttributeCompile4TypeCreationIsSelected;
      }
    }

    public bool AttributeCompile4KhpIsSelected
    {
      get
      {
        Setup();
        return m_AttributeCompile4TKhpIsSelected;
      }
    }

    public bool IsInternalSplExportProgramCompileActive
    {
      get
      {
        Setup();
        return m_IsInternalSplExportProgramCompileActive;
      }
    }

    public bool IsFastCommissioningSetToFast
    {
      get
      {
        Setup();
        IFCpu fCpu;
        // Not cached: the CPU is created from the compile base on each call, and a base that is
        // not failsafe gives false.
        return m_FailsafeObjectFactory.TryCreate(m_FCompileData.CompileData.CompileBase, out fCpu)
            && fCpu.FProgramSettings.FastCommissioningCompileKind == FastCommissioningCompileKind.FastCommissioningCompileFast;
      }
    }

    private bool NoFcpu
    {
      get
      {
        IFCpu fCpu;
        return !m_FailsafeObjectFactory.TryCreate(m_FCompileData.CompileData.CompileBase, out fCpu);
      }
    }

    private bool FCompileTurnedOff
    {
      get
      {
        return m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FCompile_Off);
      }
    }

    private void Setup()
    {
      if (!m_SetupComplete)
      {
        InitalizeSetup();
        SetupFields();
        // Set last, so if an exception is thrown during setup the flag stays false and the next
        // property read runs the whole setup again.
        m_SetupComplete = true;
      }
    }

    private void InitalizeSetup()
    {
      m_SelectedObjects = m_FailsafeObjectFactory.TryCreateList<IFObject>(m_FCompileData.CompileData.SelectedObjectsToCompile);
      // OfType and Except are deferred LINQ queries, so each later Any or Count enumerates the
      // created list again.
      m_SelectedFolders = m_SelectedObjects.OfType<IFolder>();
      m_SelectedObjects = m_SelectedObjects.Except(m_SelectedFolders);
    }

    private void SetupFields()
    {
      SetupCompileTurnedOff();
      SetupCpuSelected();
      SetupBlocksSelected();
      SetupUserSelectedDelta();
      SetupFailsafeIsActivated();
      SetupAttributeCompile4TypeCreationIsSelected();
      SetupAttributeCompile4KhpIsSelected();
      SetupIsInternalSplExportProgramCompileActive();
    }

    private void SetupFailsafeIsActivated()
    {
      IFCpu fCpu;
      if (m_FailsafeObjectFactory.TryCreate(m_FCompileData.CompileData.CompileBase, out fCpu))
      {
        m_IsFailsafeActivated = fCpu.CpuInformation.IsFailsafeFunctionalityActive;
      }
      else
      {
        m_IsFailsafeActivated = false;
      }
    }

    private void SetupCompileTurnedOff()
    {
      // Compile counts as turned off when the compile base is not a failsafe CPU or when the
      // FCompile_Off developer setting is active.
      m_HasCompileTurnedOff = NoFcpu || FCompileTurnedOff;
    }

    private void SetupIsInternalSplExportProgramCompileActive()
    {
      m_IsInternalSplExportProgramCompileActive =
          m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.F_InternalSplExportProgramCompile);
    }

    private void SetupCpuSelected()
    {
      // A program counts as selected when any object is an IFCpu or a safety-host software unit.
      // It also counts when any folder holds a safety program, or is a unit program container on a
      // CPU with failsafe in units. For example, a selection of only an F-block gives false.
      m_HasCpuSelected =
          m_SelectedObjects.Any(o => TriggersCpuSelected(o)) ||
          m_SelectedFolders.Any(f => TriggersCpuSelected(f));
    }

    private bool TriggersCpuSelected(IFObject o)
    {
      if (o is IFCpu)
      {
        return true;
      }

      var swUnit = o as ISwUnit;
      return swUnit != null && swUnit.IsSafetyHost;
    }

    private bool TriggersCpuSelected(IFolder f)
    {
      var programFolder = f as IProgramFolder;
      bool hasSafetyProgram
          = programFolder != null && programFolder.ContainsSafetyProgram;

      return hasSafetyProgram
          || (f.IsOfType(FailsafeProgramFolderType.UnitProgramContainer)
              && f.Cpu.CpuInformation.IsFailsafeInUnitsEnvironment);
    }

    private void SetupBlocksSelected()
    {
      // Any non-folder IFBlock, or any folder that is not a program folder, counts as a block
      // selection; selecting only a program folder gives false here.
      m_HasFBlocksSelected =
          m_SelectedObjects.Count(o => o is IFBlock) > 0 || m_SelectedFolders.Count(o => !(o is IProgramFolder)) > 0;
    }

    private void SetupUserSelectedDelta()
    {
      // Delta is the default. Only an AdditionalCompileInfo string equal to REBUILD_ALL, ignoring
      // case, switches to a full rebuild; a value that is not a string keeps delta.
      m_HasUserSelectedDelta = true;
      string additionalCompileInfo;
      if (GetAttribute("AdditionalCompileInfo", out additionalCompileInfo) &&
          additionalCompileInfo.Equals("REBUILD_ALL", StringComparison.InvariantCultureIgnoreCase))
      {
        m_HasUserSelectedDelta = false;
      }
    }

    private void SetupAttributeCompile4TypeCreationIsSelected()
    {
      // The boolean stays false when the attribute value is not a bool, and a null value counts as
      // not a bool.
      GetAttribute("Compile4TypeCreation", out m_AttributeCompile4TypeCreationIsSelected);
    }

    private void SetupAttributeCompile4KhpIsSelected()
    {
      GetAttribute("Compile4Khp", out m_AttributeCompile4TKhpIsSelected);
    }

    private bool GetAttribute<T>(string key, out T attributeAsT)
    {
      attributeAsT = default(T);
      // Reads the command arguments, not CompileCommonData; a null value or a value of another
      // type returns false and leaves attributeAsT at its default.
      var attribute = m_FCompileData.CompileCommand.Arguments[key];
      if (attribute is T)
      {
        attributeAsT = (T)attribute;
        return true;
      }

      return false;
    }
  }
}
