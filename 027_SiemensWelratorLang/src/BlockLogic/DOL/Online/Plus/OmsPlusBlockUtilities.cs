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
