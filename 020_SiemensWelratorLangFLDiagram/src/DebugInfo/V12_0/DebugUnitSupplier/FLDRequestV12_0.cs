using System;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  /// <summary>
  /// Class to identify connected widgets in projection mode.
  /// </summary>
  public class FLDRequestV12_0
  {
    /// <summary>
    /// Parameterless constructor to create a new request (SBSTSPC-491).
    /// </summary>
    public FLDRequestV12_0(){}

    /// <summary>
    /// Constructor to create a new request.
    /// </summary>
    /// <param name="meaning">Enum value to identify, if the pointer is a result ref id or an sbst call/parameter.</param>
    /// <param name="uid">Result ref id or call.</param>
    /// <param name="position">Parameter position of the call.</param>
    public FLDRequestV12_0(UIdMeaning meaning, int uid, int position)
    {
      // Only this constructor sets Position; the parameterless one leaves it at the field default
      // of -1.
      m_Meaning = meaning;
      m_Uid = uid;
      m_Position = position;
    }

    /// <summary>
    /// Enum value to identify, if the pointer is a result ref id or an sbst call/parameter.
    /// </summary>
    public UIdMeaning Meaning
    {
      get { return m_Meaning; }
      set { m_Meaning = value; }
    }

    /// <summary>
    /// Result ref id or call.
    /// </summary>
    public int UId
    {
      get { return m_Uid; }
      set { m_Uid = value; }
    }

    /// <summary>
    /// Parameter position of the call.
    /// </summary>
    public int Position
    {
      get { return m_Position; }
      set { m_Position = value; }
    }

    /// <summary>
    /// Overrided Equals and GetHashCode methods, because its a hashable type in native code dictionaries.
    /// </summary>
    public override bool Equals(object obj)
    {
      // Reference equality short-cuts the field comparison.
      if (obj == this)
        return true;
      if (!(obj is FLDRequestV12_0))
        return false;

      FLDRequestV12_0 cmp = (FLDRequestV12_0)obj;
      // All three fields must match; two requests differing only in Position are distinct keys.
      if (cmp.m_Meaning == m_Meaning && cmp.m_Position == m_Position && cmp.m_Uid == m_Uid)
        return true;

      return false;
    }

    /// <summary>
    /// GetHashCode
    /// </summary>
    public override int GetHashCode()
    {
      // Combined with OR, so many field combinations share a hash; equal requests still always get
      // equal hashes, which is all a dictionary needs.
      return m_Meaning.GetHashCode() | m_Position.GetHashCode() | ~m_Uid.GetHashCode();
    }

    // ------------------------------ overrides ---------------------------------

    /// <summary>
    /// This is used for debug logging.
    /// </summary>
    public override string ToString()
    {
      // Format indexes reorder the output so UId is printed first although it is argument 2.
      return String.Format("UId: {2}, Meaning: {0}, Position: {1}, {3}", m_Meaning, m_Position, m_Uid, "{" + base.ToString() + "}");
    }

    // --------------------------------------------------------------------------

    /// <summary>
    /// Enum value to identify, if the pointer is a result ref id or an sbst call/parameter.
    /// </summary>
    private UIdMeaning m_Meaning;

    /// <summary>
    /// Result ref id or call.
    /// </summary>
    private int m_Uid;

    /// <summary>
    /// Parameter position of the call.
    /// </summary>
    private int m_Position = -1;
  }
}
