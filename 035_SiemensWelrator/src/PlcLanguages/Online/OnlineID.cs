using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.Online
{
  /// <summary>
  /// Defines the id of an running object in the instance tree
  /// </summary>
  [PublicUse]
  public abstract class OnlineID : IEquatable<OnlineID>, IComparable<OnlineID>
  {
    /// <summary>
    /// Subclasses define equality, ordering and hashing; the operators and Equals(object) here
    /// route to them.
    /// </summary>
    public abstract bool Equals(OnlineID other);

    public abstract int CompareTo(OnlineID other);

    public abstract override int GetHashCode();

    public override bool Equals(object other)
    {
      if (other == null) { return false; }

      var onlineId = other as OnlineID;
      if (onlineId == null) { return false; }

      return Equals(onlineId);
    }

    /// <summary>
    /// The object casts avoid calling this operator recursively. Two nulls are equal, and null
    /// never equals an instance.
    /// </summary>
    public static bool operator==(OnlineID id1, OnlineID id2)
    {
      // If one is null, but not both, return false.
      if (((object)id1 == null) || ((object)id2 == null))
      {
        return Object.Equals(id1, id2);
      }

      // Return true if the ids are equal
      return (id1.Equals(id2));
    }

    public static bool operator!=(OnlineID id1, OnlineID id2)
    {
      // If one is null, but not both, return true.
      if (((object)id1 == null) || ((object)id2 == null))
      {
        return Object.Equals(id1, id2) == false;
      }

      // Return true if the ids are not equal
      return (id1.Equals(id2) == false);
    }

    /// <summary>
    /// Returns null unless a subclass supplies a conversion.
    /// </summary>
    public virtual EntityInstanceId ToEntityInstanceId()
    {
      return null;
    }

    /// <summary>The number of a rid (the ids the loader takes as numbers are rids; null gives 0).</summary>
    public static explicit operator uint(OnlineID id)
    {
      return (OnlineRid)id;
    }
  }

  /// <summary>
  /// Defines a rid as running object id
  /// </summary>
  [PublicUse]
  public class OnlineRid : OnlineID
  {
    // The object classes and areas of the device the loader names, each with a number of its own. The tag areas are
    // the objects the PLC content's areas and the download's area items name (I 80, Q 81, M 82, counters 83, timers
    // 84); the data block class is the one the upload tables and the consistency check test (2574).
    public static readonly OnlineRid Counter = new OnlineRid(83u);
    public static readonly OnlineRid CounterFirmware = new OnlineRid(83u);
    public static readonly OnlineRid DB = new OnlineRid(2574u);
    // The class of the objects that handle events, the OBs (2610): the upload links an OB to its software event with the
    // same relation ids the online reader follows for it.
    public static readonly OnlineRid EventHandlerClass = new OnlineRid(2610u);
    public static readonly OnlineRid HMIEvR = new OnlineRid(2130706437u);
    public static readonly OnlineRid IecplSystemLibraryConstants = new OnlineRid(2130706438u);
    public static readonly OnlineRid MemoryArea = new OnlineRid(82u);
    public static readonly OnlineRid MemoryAreaFirmware = new OnlineRid(82u);
    // The global constants holding the PLC content, as SPL_PLC_CONTENT (the online model reads its bytes the same way).
    public static readonly OnlineRid OB_PLC_CONTENT = new OnlineRid(4273u);
    // The tag table upload explores these global constants so as to read the content locator's object (4273) next.
    public static readonly OnlineRid OM_GLOBALCONSTANTS_NAMIDXKOMP = new OnlineRid(4273u);
    public static readonly OnlineRid PROXY_OF_DB = new OnlineRid(2130706443u);
    public static readonly OnlineRid PROXY_OF_OBBLOCK = new OnlineRid(2130706444u);
    // The online data blocks: their header read takes the data block class alone.
    public static readonly OnlineRid PROXY_OF_OBDB = DB;
    public static readonly OnlineRid PROXY_OF_STDB = new OnlineRid(2130706446u);
    public static readonly OnlineRid PROXY_OF_TOPOLOGYDB = new OnlineRid(2130706447u);
    // The PLC program folder, as the download and the consistency check read it (3).
    public static readonly OnlineRid PlcProgramFolder = new OnlineRid(3u);
    public static readonly OnlineRid ProcessImageInputAreaFirmware = new OnlineRid(80u);
    public static readonly OnlineRid ProcessImageoutputFirmware = new OnlineRid(81u);
    public static readonly OnlineRid SPL_OBBLOCK = new OnlineRid(2130706451u);
    // The PLC program change object whose station and download ids and change counters are read (56, as the quick
    // compare and the culture read find it).
    public static readonly OnlineRid SPL_PLC_CHANGESTAMP = new OnlineRid(56u);
    // The PLC content lies in the global constants of this id (as the upload and the content locator read it).
    public static readonly OnlineRid SPL_PLC_CONTENT = new OnlineRid(4273u);
    public static readonly OnlineRid Timers = new OnlineRid(84u);
    public static readonly OnlineRid TimersFirmware = new OnlineRid(84u);
    // The tag areas are constants: the loader switches on a rid's number over them.
    public const uint UserDefBooleanTagsArea = 2130706456u;
    public const uint UserDefByteTagsArea = 2130706457u;
    public const uint UserDefDWordTagsArea = 2130706458u;
    public const uint UserDefLWordTagsArea = 2130706459u;
    public const uint UserDefWordTagsArea = 2130706460u;
    public static readonly OnlineRid getHashCode = new OnlineRid(2130706461u);

    private readonly uint m_Rid;

    private OnlineRid()
    {
    }

    /// <summary>Creates an instance of an OmsObject with a specified Rid.</summary>
    /// <param name="rid">The Rid.</param>
    public OnlineRid(uint rid)
    {
      m_Rid = rid;
    }

    /// <summary>Creates an instance of an OmsObject with a specified Rid.</summary>
    /// <param name="rid">The Rid.</param>
    public OnlineRid(EntityInstanceRid rid)
    {
      m_Rid = (uint) rid;
    }

    /// <summary>Creates an instance of an OmsObject with a specified Rid.</summary>
    /// <param name="rid">The Rid.</param>
    public OnlineRid(Siemens.Automation.OMSPlus.Managed.Rid rid)
    {
      m_Rid = rid.RID;
    }

    public override bool Equals(OnlineID other)
    {
      var onlineRid = other as OnlineRid;
      // Only another OnlineRid with the same rid value is equal; a different OnlineID subtype
      // never is.
      return (object)onlineRid != null && m_Rid == onlineRid.m_Rid;
    }

    public override int CompareTo(OnlineID other)
    {
      // Null sorts first.
      if (other == null) { return 1; }

      var onlineRid = other as OnlineRid;

      // An OnlineID that is not a rid sorts before any rid.
      if (onlineRid == null) { return -1; }

      // Explicit comparisons avoid the overflow that subtracting unsigned values could cause.
      if (m_Rid > onlineRid.m_Rid) { return 1; }
      if (m_Rid < onlineRid.m_Rid) { return -1; }
      return 0;
    }

    public override int GetHashCode()
    {
      // The fixed string hash is the same for every instance, so only the rid changes the result.
      int h = m_UniqueId.GetHashCode();
      // The cast does not overflow-check; rids above int.MaxValue become negative. For example,
      // 0x80000000 becomes int.MinValue.
      var key = (int)m_Rid;
      // (h << 5) + h is h * 33.
      return ((h << 5) + h) ^ key;
    }

    public static explicit operator OnlineRid(uint rid)
    {
      return new OnlineRid(rid);
    }

    public static explicit operator OnlineRid(Siemens.Automation.OMSPlus.Managed.Rid rid)
    {
      return new OnlineRid(rid);
    }

    public static implicit operator uint(OnlineRid rid)
    {
      // A null rid converts to 0, so a null reference and rid 0 become the same uint.
      return rid == null ? 0 : rid.m_Rid;
    }

    public static implicit operator Siemens.Automation.OMSPlus.Managed.Rid(OnlineRid rid)
    {
        // This goes through the uint conversion above, so a null rid becomes Rid(0).
        return new Siemens.Automation.OMSPlus.Managed.Rid((uint)rid);
    }

    public override string ToString()
    {
      return m_Rid.ToString();
    }

    public override EntityInstanceId ToEntityInstanceId()
    {
      return new EntityInstanceRid(m_Rid);
    }

    private static readonly string m_UniqueId = "6C8BA690-780F-4986-B4EA-E8FF3DEE11E5";
  }
}
