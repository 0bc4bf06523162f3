/*
 * Holds the target of a pointer: its byte number, bit, operand width, operand value and related
 * core objects, all set and read through internal properties. The numeric fields are nullable, so
 * an unset value reads as null, not zero.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

  public class PointerStructure
  {
    /// <summary>
    /// Starts as an array of eight null entries; the setter can replace it with an array of any
    /// length.
    /// </summary>
    ICoreObject[] m_CoreObjectRef = new ICoreObject[8];
    int? m_TargetByteNr;
    int? m_TargetBit;
    OperandWidth m_TargetWidth;
    int? m_Operand;


    internal int? Operand
    {
      get { return m_Operand; }
      set { m_Operand = value; }
    }

    internal int? TargetByteNr
    {
      get { return m_TargetByteNr; }
      set { m_TargetByteNr = value; }
    }

    internal int? TargetBit
    {
       get { return m_TargetBit; }
      set { m_TargetBit = value; }
    }

    internal OperandWidth TargetWidth
    {
      get { return m_TargetWidth; }
      set { m_TargetWidth = value; }
    }

    internal ICoreObject[] CoreObjectRef { get { return m_CoreObjectRef; } set { m_CoreObjectRef = value; } }

  }
}
