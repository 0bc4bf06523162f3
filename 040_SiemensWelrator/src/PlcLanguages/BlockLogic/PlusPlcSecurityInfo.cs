/*
 * Collects a controller target's code-security data lazily, on the first access to any member: a
 * seed made from the project's creation time and the target's id, the PLC's public CPU key with
 * the ids the key keeper registers and generates for it, and the same for the simulator. Every
 * public getter and key writer calls InitCsi first, which runs at most once per instance. When
 * there is no target or no linked environment, the defaults stay: not supported, mode zero, null
 * ids, keys and seed.
 */
using System;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ModuleTypeRelated.Model;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Model.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public class PlusPlcSecurityInfo : IPlusPlcSecurityInfo
  {
    private bool m_IsCsiSupported;
    private bool m_IsCsiInitialized;
    private int m_CsiMode;
    private byte[] m_TargetSeed;
    /// <summary>
    /// Both start as empty Ids, so the getters return null ids rather than failing when no key was
    /// found.
    /// </summary>
    private Ids m_PlcIds = new Ids();
    private Ids m_SimIds = new Ids();
    private readonly ICoreObject m_ControllerTarget;
    
    /// <summary>
    /// A null target is allowed; InitCsi then finds no environment and leaves every value at its
    /// default.
    /// </summary>
    public PlusPlcSecurityInfo(ICoreObject controllerTarget = null)
    {
      m_ControllerTarget = controllerTarget;
    }

    protected ICoreObject ControllerTarget => m_ControllerTarget;

    public bool IsCsiSupported
    {
      get
      {
        InitCsi();
        return m_IsCsiSupported;
      }
    }

    public int CsiMode
    {
      get
      {
        InitCsi();
        // Unveiled forces the reported mode to 0, whatever mode was computed.
        return VersionInfo.Unveiled ? 0 : m_CsiMode;
      }
    }

    public object PublicId
    {
      get
      {
        InitCsi();
        return m_PlcIds.PublicId;
      }
    }

    public object TargetId
    {
      get
      {
        InitCsi();
        return m_PlcIds.TargetId;
      }
    }

    public object SimPublicId
    {
      get
      {
        InitCsi();
        return m_SimIds.PublicId;
      }
    }

    public void WritePublicSimKey(Stream output)
    {
      InitCsi();
      // When no key was obtained, nothing is written and the stream is left untouched.
      if (m_SimIds.Key != null)
      {
        output.Write(m_SimIds.Key, 0, m_SimIds.Key.Length);
      }
    }

    public void WritePublicPlcKey(Stream output)
    {
      InitCsi();
      if (m_PlcIds.Key != null)
      {
        output.Write(m_PlcIds.Key, 0, m_PlcIds.Key.Length);
      }
    }

    public object SimTargetId
    {
      get
      {
        InitCsi();
        return m_SimIds.TargetId;
      }
    }

    public byte[] TargetSeed
    {
      get
      {
        InitCsi();
        return m_TargetSeed;
      }
    }

    /// <summary>
    /// Reads the IecplLwBinding MDD property of the target, false when it is absent; it only
    /// decides the extra 16 in SetCsiData.
    /// </summary>
    private bool IsLightWeightBinding()
    {
      // WARNING: Do NOT split this into 2 lines w/ variable assignment "var mddCache". There seems to be some GARBAGE COLLECTION related instabilities if
      // the DLC is loaded into a variable and used later on, so don't do that!
      return LoadDlc<IMddPersistentCache>("Siemens.Simatic.PlcLanguages.BlockLogic.MddPersistentCache").GetMddProperties(ControllerTarget.GetTarget()).GetPropertyOrDefault("IecplLwBinding", false);
    }

    private void InitCsi()
    {
      if (m_IsCsiInitialized) return;
      // The flag is set before any work, so a repeated or reentrant call returns at once and
      // initialization is never run a second time, even if it stopped partway.
      m_IsCsiInitialized = true;
      var envObj = ControllerTarget?.GetLinkedObject(ControllerTargetData.Environment);
      if (envObj == null)
      {
        return;
      }

      var projectAttList = envObj.GetAttributeSet<ICoreAttributes>();
      m_TargetSeed = GetTargetSeed(projectAttList);
      var keyProvider = LoadDlc<IOmsKeyProvider>("Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider");
      var keyKeeper = LoadDlc<IKeyKeeper>("Siemens.Simatic.PlcLanguages.PlusCodeGenerator.KeyKeeper");
      // Plc
      byte[] publicKeyCpu;
      if (OmsKeyManagerError.Success == keyProvider.GetCpuKey(ControllerTarget, OmsKeyType.Establish, (TargetDeviceType)TargetDeviceTypeInternal.Plc, out publicKeyCpu))
      {
        m_IsCsiSupported = true;
        SetCsiData(keyKeeper, publicKeyCpu);
      }
      else if (IecplUtilities.GetTargetInfo(ControllerTarget).IsVPlc && OmsKeyManagerError.NotSupported == keyProvider.GetCpuKey(ControllerTarget, OmsKeyType.Establish, (TargetDeviceType)TargetDeviceTypeInternal.Plc, out byte[] _))
      {
        // Reached only for a virtual PLC whose own key is NotSupported: the key of the generic
        // S71500 type is used, so ids and mode get set while support stays false.
        m_IsCsiSupported = false;
        keyProvider.GetCpuKey("S71500", null, (TargetDeviceType)TargetDeviceTypeInternal.Plc, out publicKeyCpu);
        SetCsiData(keyKeeper, publicKeyCpu);
      }

      //PLCSim
      byte[] publicKeyPlcSim;
      if (OmsKeyManagerError.Success == keyProvider.GetCpuKey(ControllerTarget, OmsKeyType.Establish, (TargetDeviceType)TargetDeviceTypeInternal.PlcSim, out publicKeyPlcSim))
      {
        var keyId = keyKeeper.AddKey(publicKeyPlcSim);
        m_SimIds = new Ids(keyId, keyKeeper.GenKey(m_TargetSeed, keyId), publicKeyPlcSim);
      }
      else if (IecplUtilities.GetTargetInfo(ControllerTarget).IsVPlc && OmsKeyManagerError.NotSupported == keyProvider.GetCpuKey(ControllerTarget, OmsKeyType.Establish, (TargetDeviceType)TargetDeviceTypeInternal.PlcSim, out byte[] _))
      {
        // Same fallback for the simulator of a virtual PLC, using the S71500SimA type key.
        keyProvider.GetCpuKey("S71500SimA", null, (TargetDeviceType)TargetDeviceTypeInternal.PlcSim, out publicKeyPlcSim);
        var keyId = keyKeeper.AddKey(publicKeyPlcSim);
        m_SimIds = new Ids(keyId, keyKeeper.GenKey(m_TargetSeed, keyId), publicKeyPlcSim);
      }
      else
      {
        // Without a simulator key the simulator shares the PLC ids, which are still empty if no
        // PLC key was found either.
        m_SimIds = m_PlcIds;
      }
    }

    private void SetCsiData(IKeyKeeper keyKeeper, byte[] publicKeyCpu)
    {
      var keyId = keyKeeper.AddKey(publicKeyCpu);
      m_PlcIds = new Ids(keyId, keyKeeper.GenKey(m_TargetSeed, keyId), publicKeyCpu);
      // Base mode 2; with lightweight binding 16 is added, giving 18.
      m_CsiMode = 2;
      if (IsLightWeightBinding())
      {
        m_CsiMode += 16;
      }
    }

    private byte[] GetTargetSeed(ICoreAttributes projectAttributes)
    {
      // The seed is the 8 bytes of the creation time's binary form followed by the id's bytes, so
      // it stays the same for the same project and target.
      var creationTimeBytes = BitConverter.GetBytes(projectAttributes.CreationTime.ToBinary());
      var idBytes = ControllerTarget.Id.ToByteArray();
      var targetSeed = new byte[creationTimeBytes.Length + idBytes.Length];
      Array.Copy(creationTimeBytes, 0, targetSeed, 0, creationTimeBytes.Length);
      Array.Copy(idBytes, 0, targetSeed, creationTimeBytes.Length, idBytes.Length);
      return targetSeed;
    }

    private T LoadDlc<T>(string serviceId) where T : class
    {
      return ControllerTarget.DlcLocater().LoadDlc<T>(serviceId);
    }

    /// <summary>
    /// Immutable triple of the id the key keeper assigned, the key it generated from the seed, and
    /// the raw public key bytes.
    /// </summary>
    private sealed class Ids
    {
      public Ids() { }
      public Ids(object publicId, object targetId, byte[] key)
      {
        PublicId = publicId;
        TargetId = targetId;
        Key = key;
      }
      public object PublicId { get; }
      public object TargetId { get; }
      public byte[] Key { get; }
    }
  }
}
