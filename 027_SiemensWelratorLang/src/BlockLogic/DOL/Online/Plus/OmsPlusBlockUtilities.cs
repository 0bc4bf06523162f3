using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
  /// <summary>
  /// Reads and writes attributes of the managed OMS+ objects of a download: time stamps, the ES consistency flag, the
  /// culture of the PLC program and its change counters (the attributes OmsPlusBlockUtilitiesLoad reads).
  /// </summary>
  internal static class OmsPlusBlockUtilities
  {
    /// <summary>The PLC's runtime program object, which holds the program change counters.</summary>
    private const uint RuntimeProgramRid = 56u;

    /// <summary>The engineering object of the PLC, which holds the engineering version (as the card reader download writes it).</summary>
    private const uint EsObjectRid = 1u;

    /// <summary>The engineering version: four bytes, major, minor, build and revision.</summary>
    private const uint EsVersionAid = 2459u;

    /// <summary>The range of numbers of data blocks the PLC creates itself: two 16-bit numbers, minimum and maximum (as the download's transformator writes it).</summary>
    private const uint DynSubrangesAid = 4543u;

    /// <summary>
    /// The block class of an OMS+ class rid (the rids <see cref="Siemens.Welrator.PlcLanguages.Utilities.OmsPlusStaticUtilities"/>
    /// gives the block classes); unknown for a rid of no block class.
    /// </summary>
    public static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass GetClassRIDBlockType(uint classRid)
    {
      foreach (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass in Enum.GetValues(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)))
      {
        if (classRid != 0 && (Siemens.Welrator.PlcLanguages.Utilities.OmsPlusStaticUtilities.GetClassRIDFromBlockType(blockClass) == classRid ||
                              Siemens.Welrator.PlcLanguages.Utilities.OmsPlusStaticUtilities.GetBlockTypeObjectRID(blockClass) == classRid))
        {
          return blockClass;
        }
      }
      return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Unknown;
    }

    /// <summary>
    /// The time stamp attribute of the object in engineering time; the attribute must hold a time stamp.
    /// </summary>
    public static DateTime GetTimestampAttribute(Automation.OMSPlus.Managed.Object omsPlusObject, uint attributeId)
    {
      return DateTimeExtensions.ConvertPLCToESTime((ulong)((Timestamp)OmsPlusBlockUtilities2.GetAttributeValue(omsPlusObject, attributeId)).Int64Value);
    }

    /// <summary>
    /// Writes the ES consistency flag of the PLC connected by the client session (on its PD configuration object).
    /// </summary>
    public static Error SetESConsistent(ClientSession clientSession, bool consistent)
    {
      int cacheHint = -1;
      using (Value value = new Value(consistent))
      {
        return clientSession.SetVariableRemote(new Rid(OmsPlusBlockUtilitiesLoad.PdConfigurationRid), new Aid(OmsPlusBlockUtilitiesLoad.EsConsistentAid), value, 0, ref cacheHint);
      }
    }

    /// <summary>
    /// Writes the ES consistency flag of the PLC program container.
    /// </summary>
    public static Error SetESConsistent(ref GuardedObject plcProgramContainer, bool consistent)
    {
      using (Value value = new Value(consistent))
      {
        return plcProgramContainer.ObjectGuarded.SetVariable(new Aid(OmsPlusBlockUtilitiesLoad.EsConsistentAid), value);
      }
    }

    /// <summary>
    /// Writes the culture (language id) of the PLC program container.
    /// </summary>
    public static Error SetCulture(ref GuardedObject plcProgramContainer, ClientSession clientSession, ushort culture)
    {
      using (Value value = new Value(culture))
      {
        return plcProgramContainer.ObjectGuarded.SetVariable(new Aid(OmsPlusBlockUtilitiesLoad.CultureAid), value);
      }
    }

    /// <summary>
    /// Reads one change counter of the PLC's runtime program object (the counters the download writes there, see
    /// PlusDownloadPLCStrategy.SetChangeCounterInPlcProgramChangeObject) from the PLC. 0 where the session is gone or
    /// the read fails.
    /// </summary>
    public static ulong GetChangeCounterRemote(ClientSession clientSession, uint changeCounterAid)
    {
      if ((clientSession == null)
          || (clientSession.ObjectState == ObjectStateType.Removed)
          || (clientSession.ProxyObjectRoot == null))
      {
        return 0uL;
      }

      int cacheHint = -1;
      Value pValue = new Value();
      ulong changeCounter = 0uL;
      Error error = clientSession.GetVariableRemote(new Rid(RuntimeProgramRid), new Aid(changeCounterAid), ref pValue, ref cacheHint);
      if (error.Succeeded && pValue.GetValue(ref changeCounter).Failed)
      {
        changeCounter = 0uL;
      }
      pValue.Dispose();
      return changeCounter;
    }

    /// <summary>
    /// Reads the engineering version from the PLC connected by the client session into the bytes of the version (as
    /// many as both hold).
    /// </summary>
    public static Error GetESVersion(ClientSession clientSession, ref byte[] version)
    {
      int cacheHint = -1;
      Value pValue = new Value();
      try
      {
        Error error = clientSession.GetVariableRemote(new Rid(EsObjectRid), new Aid(EsVersionAid), ref pValue, ref cacheHint);
        return error.Failed ? error : CopyVersionBytes(pValue, version);
      }
      finally
      {
        pValue.Dispose();
      }
    }

    /// <summary>
    /// Reads the engineering version from the engineering object (of a memory card) into the bytes of the version (as
    /// many as both hold).
    /// </summary>
    public static Error GetESVersion(GuardedObject esObject, ref byte[] version)
    {
      using (Value value = new Value())
      {
        Error error = esObject.ObjectGuarded.GetVariable(new Aid(EsVersionAid), value);
        return error.Failed ? error : CopyVersionBytes(value, version);
      }
    }

    private static Error CopyVersionBytes(Value versionValue, byte[] version)
    {
      for (uint i = 0; i < version.Length && i < versionValue.ElementCount; i++)
      {
        Value element = null;
        byte part = 0;
        Error error = versionValue.GetValue(i, ref element);
        if (error.Succeeded)
        {
          error = element.GetValue(ref part);
        }
        if (error.Failed)
        {
          return error;
        }
        version[i] = part;
      }
      return new Error();
    }

    /// <summary>
    /// Writes the range of numbers of the data blocks the PLC creates itself (the device's DBnumberDynRange) to the PLC
    /// program folder.
    /// </summary>
    public static Error SetDBnumberDynRange(ref GuardedObject plcProgramFolder, ClientSession clientSession, Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceEdit mddServiceEdit)
    {
      using (Value subranges = new Value())
      using (Value bound = new Value())
      {
        Error error = subranges.SetEmptyArrayValue(new Siemens.Automation.OMSPlus.Managed.ValueType(ScalarValueType.VE_UINT16, ArrayValueType.Array), 2u);
        if (error.Succeeded)
        {
          error = bound.SetValue((ushort)mddServiceEdit.DBnumberDynRange.MinValue);
        }
        if (error.Succeeded)
        {
          error = subranges.SetValue(0, bound);
        }
        if (error.Succeeded)
        {
          error = bound.SetValue((ushort)mddServiceEdit.DBnumberDynRange.MaxValue);
        }
        if (error.Succeeded)
        {
          error = subranges.SetValue(1, bound);
        }
        return error.Failed ? error : plcProgramFolder.ObjectGuarded.SetVariable(new Aid(DynSubrangesAid), subranges);
      }
    }

    /// <summary>
    /// Writes the change counter to the attribute of the proxy object.
    /// </summary>
    public static Error SetChangeCounterValueToProxyObject(ref GuardedObject proxyObject, ulong changeCounter, Aid changeCounterAid)
    {
      using (Value value = new Value(changeCounter))
      {
        return proxyObject.ObjectGuarded.SetVariable(changeCounterAid, value);
      }
    }
  }
}
