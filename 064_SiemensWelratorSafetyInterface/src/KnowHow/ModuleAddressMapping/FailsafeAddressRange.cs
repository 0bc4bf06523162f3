/*
 * Models a span of fail-safe addresses from a start to an end address and derives its inclusive
 * size and shared operand range from those ends. The overlap test first requires both spans to lie
 * in the same operand range, and for block data also in the same block, then checks whether any
 * endpoint of either span falls inside the other. Equality compares both ends with IsEqu.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
  public class FailsafeAddressRange : IFailsafeAddressRange
  {
    private readonly IFailsafeAddress m_StartAdress;
    private readonly IFailsafeAddress m_EndAdress;

    public FailsafeAddressRange(IFailsafeAddress startAdress, IFailsafeAddress endAdress)
    {
      m_StartAdress = startAdress;
      m_EndAdress = endAdress;
    }

    public IFailsafeAddress EndAdress {
      get {
        return m_EndAdress;
      }
    }

    public IFailsafeAddress StartAdress {
      get {
        return m_StartAdress;
      }
    }

    public int IncludedBitCount
    {
      get
      {
        // The +1 makes the count inclusive of both endpoints, so a span whose ends are one apart
        // includes two.
        return (int) EndAdress.Subtract(StartAdress).AbsoluteOffset + 1;
      }
    }

    public OperandRange OperandRange
    {
      get
      {
        if (m_StartAdress.Range == m_EndAdress.Range)
        {
          return m_StartAdress.Range;
        }
        // A span whose ends lie in different operand ranges has no single one and reports Invalid
        // instead.
        return OperandRange.Invalid;
      }
    }

    bool IFailsafeAddressRange.Overlapping(IFailsafeAddressRange adressRange1)
    {
      if (adressRange1 == null)
        throw new ArgumentNullException("adressRange1");
      IFailsafeAddressRange adressRange2 = this;
      if (AreOperandRangesEqual(adressRange1))
      {
        // Testing endpoints in both directions catches containment: for 10..50 against 20..30,
        // neither endpoint of the outer span lies inside 20..30, but 20 lies inside 10..50.
        if (adressRange1.StartAdress.IsGte(adressRange2.StartAdress) && adressRange1.StartAdress.IsLte(adressRange2.EndAdress) || (adressRange1.EndAdress.IsGte(adressRange2.StartAdress) && adressRange1.EndAdress.IsLte(adressRange2.EndAdress) || (adressRange2.StartAdress.IsGte(adressRange1.StartAdress) && adressRange2.StartAdress.IsLte(adressRange1.EndAdress)) || (adressRange2.EndAdress.IsGte(adressRange1.StartAdress) && adressRange2.EndAdress.IsLte(adressRange1.EndAdress))))
          return true;
      }
      return false;
    }

    public override bool Equals(object obj)
    {
            if (ReferenceEquals(this, obj))
      {
                return true;
      }
            if (!(obj is IFailsafeAddressRange rangeToCheck))
      {
                return false;
      }
            if (rangeToCheck.StartAdress.IsEqu(m_StartAdress) && rangeToCheck.EndAdress.IsEqu(m_EndAdress))
      {
                return true;
            }
                return false;
        }

    public override int GetHashCode()
    {
      return m_StartAdress.GetHashCode() ^ m_EndAdress.GetHashCode();
    }

    private bool AreOperandRangesEqual(IFailsafeAddressRange addressRange1)
    {
      IFailsafeAddressRange addressRange2 = this;
      // Two block data spans must also share the same BlockDataCore of their start addresses.
      if (addressRange1.OperandRange == OperandRange.BlockData && addressRange2.OperandRange == OperandRange.BlockData)
        return addressRange1.StartAdress.BlockDataCore == addressRange2.StartAdress.BlockDataCore;
      return addressRange1.OperandRange == addressRange2.OperandRange;
    }
  }
}
