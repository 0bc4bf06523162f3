/*
 * Pass-through implementation of IMC7plusExchange2 that sends each call, with the same arguments,
 * to the wrapped output. Every method is virtual, so a subclass overrides only the calls it
 * inspects and calls the base method to keep the stream moving to the next stage. Chaining such
 * subclasses builds a pipeline in which each stage sees the calls in the order they arrive.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public class Forwarder : IMC7plusExchange2
  {
    private readonly IMC7plusExchange2 m_Output;

    /// <summary>
    /// A null output throws ArgumentNullException here, so every method has a target to forward to.
    /// </summary>
    public Forwarder(IMC7plusExchange2 output)
    {
      if (output == null)
      {
        throw new ArgumentNullException("output");
      }

      m_Output = output;
    }

    public virtual void AddDirectNative(int uid, Scope scope, Location location, uint nr) {
      m_Output.AddDirectNative(uid, scope, location, nr);
    }

    public virtual void AddDirectArea(int uid, Area area, uint offset) {
      m_Output.AddDirectArea(uid, area, offset);
    }

    public virtual void AddDirectDB(int uid, Area area, int dbNr, uint offset) {
      m_Output.AddDirectDB(uid, area, dbNr, offset);
    }

    public virtual void AddImmediate(int uid, PlusType type, ulong constant) {
      m_Output.AddImmediate(uid, type, constant);
    }

    public virtual void AddImmediateLong(int uid, PlusType type, byte[] bytes) {
      m_Output.AddImmediateLong(uid, type, bytes );
    }

    public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr) {
      m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
    }

    public virtual void AddIndirect( int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
    {
      m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
    }

    public virtual void AddType(PlusType type) {
      m_Output.AddType(type);
    }

    /// <summary>
    /// The overrides of this method in this code call it first and then update their own state, so
    /// the output sees each instruction before their own handling runs.
    /// </summary>
    public virtual void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag) {
      m_Output.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
    }
  }
}
