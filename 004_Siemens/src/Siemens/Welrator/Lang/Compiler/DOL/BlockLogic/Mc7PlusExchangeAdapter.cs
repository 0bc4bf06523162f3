/*
 * Fans each MC7plus exchange call out to two receivers, first the inserted element and then the
 * wrapped chain, so a second generator or optimizer sees the same instruction stream as the chain.
 * Each of the nine interface methods forwards its arguments unchanged in that order. The static
 * factory builds an adapter only when there is an element to insert, and adapters can be stacked:
 * inserting a in front of the result of inserting b in front of c delivers each call to a, then b,
 * then c.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.Lang.Compiler.DOL.BlockLogic
{
  /// <summary>
  /// This wrapper simply adapts an IMC7plusExchange2 so it can be passed to a different generator/optimizer for further post-processing.
  /// All instruction calls are redirected to the wrapped object.
  /// </summary>
  internal class Mc7PlusExchangeAdapter : IMC7plusExchange2
  {
    /// <summary>
    /// The wire.
    /// </summary>
    private IMC7plusExchange2 m_chain;

    /// <summary>
    /// The inserted element.
    /// </summary>
    private IMC7plusExchange2 m_insertedElement;

    /// <summary>
    /// Returns the chain itself when insertedElement is null, so no wrapper is added and the chain,
    /// possibly null, passes through; otherwise the returned adapter needs a non-null chain,
    /// because every forwarding method calls it.
    /// </summary>
    public static IMC7plusExchange2 InsertNotNullElementBeforeTheChain(IMC7plusExchange2 insertedElement,
      IMC7plusExchange2 chain)
    {
      if (insertedElement == null)
      {
        return chain;
      }

      IMC7plusExchange2 result = new Mc7PlusExchangeAdapter(insertedElement, chain);
      return result;
    }

    /// <summary>
    /// Neither argument is checked here; every method calls both receivers, so both must be
    /// non-null before the first call.
    /// </summary>
    public Mc7PlusExchangeAdapter(IMC7plusExchange2 insertedElement, IMC7plusExchange2 chain)
    {
      m_insertedElement = insertedElement;
      m_chain = chain;
    }

    public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
    {
      // The inserted element is called before the chain on each call, so it observes an
      // instruction's begin and all its operands before the chain does.
      m_insertedElement.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
      m_chain.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
    }

    public void AddType(PlusType type)
    {
      m_insertedElement.AddType(type);
      m_chain.AddType(type);
    }

    public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
    {
      m_insertedElement.AddDirectNative(uid, scope, location, nr);
      m_chain.AddDirectNative(uid, scope, location, nr);
    }

    public void AddDirectArea(int uid, Area area, uint offset)
    {
      m_insertedElement.AddDirectArea(uid, area, offset);
      m_chain.AddDirectArea(uid, area, offset);
    }

    public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
    {
      m_insertedElement.AddDirectDB(uid, area, dbNr, offset);
      m_chain.AddDirectDB(uid, area, dbNr, offset);
    }

    public void AddImmediate(int uid, PlusType type, ulong constant)
    {
      m_insertedElement.AddImmediate(uid, type, constant);
      m_chain.AddImmediate(uid, type, constant);
    }

    public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
    {
      m_insertedElement.AddImmediateLong(uid, type, bytes);
      m_chain.AddImmediateLong(uid, type, bytes);
    }

    public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
    {
      m_insertedElement.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
      m_chain.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
    }

    public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope,
      Location slotLocation, uint slotNr)
    {
      m_insertedElement.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
      m_chain.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
    }
  }
}
