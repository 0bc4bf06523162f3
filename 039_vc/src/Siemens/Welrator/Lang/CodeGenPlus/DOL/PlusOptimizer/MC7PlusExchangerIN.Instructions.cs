/*
 * Every public method below turns one exchange call into a delegate over IMC7plusExchange2 and
 * stores it through Record, so nothing reaches an exchange when the method is called. The stored
 * delegates run only when the instruction list is replayed against a real exchange. Each delegate
 * captures its arguments, or their native codes, at recording time. The byte array of
 * AddImmediateLong is cloned first, so that later changes by the caller can't alter a recorded
 * instruction.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer
{
   using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
   using System;

   // The rest of MC7PlusExchangerIN: it creates its native object and keeps each call it is given
   // in the native instruction list, in order, for the optimizer to hand on. Operators, conditions,
   // types, scopes and locations are kept in their native codes (Module1's conversions) and turned
   // back into managed ones as they are handed on.
   public partial class MC7PlusExchangerIN
   {
      public unsafe MC7PlusExchangerIN()
      {
         // The native exchanger that Record appends to; every instruction method depends on it.
         m_Impl = Module1.NewExchangerIN();
      }

      /// <summary>
      /// The delegate is handed to the native list as it is, and only a later replay invokes it.
      /// </summary>
      private unsafe void Record(Action<IMC7plusExchange2> call)
      {
         Module1.RecordInstruction(m_Impl, call);
         // Keeps this object reachable until the native call has returned, so the holder of m_Impl
         // can't be collected while that call still uses it.
         GC.KeepAlive(this);
      }

      public virtual void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
      {
         // The conversions run now, so the delegate captures native codes and turns them back into
         // managed values only on replay.
         UmPlusOperator op = Module1.ToUmPlusOperator(plusOperator);
         UmPlusCondition cond = Module1.ToUmCondition(condition);
         Record(x => x.BeginInstruction(uid, Module1.ConvertToPlusOperator(op), Module1.ToPlusCondition(cond), condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag));
      }

      public virtual void AddType(PlusType type)
      {
         var um = (UmPlusTypes.type)type;
         Record(x => x.AddType(Module1.ConvertToPlusType(um)));
      }

      public virtual void AddDirectNative(int uid, Scope scope, Location location, uint slotNr)
      {
         UmPlusScope umScope = Module1.ToUmScope((PlusScope)scope);
         UmPlusLocation.type umLocation = Module1.ToUmLocationType((PlusLocation)location);
         Record(x => x.AddDirectNative(uid, (Scope)umScope, (Location)umLocation, slotNr));
      }

      public virtual void AddDirectArea(int uid, Area area, uint offset)
      {
         // Area and offset need no native code, so they are captured unchanged.
         Record(x => x.AddDirectArea(uid, area, offset));
      }

      public virtual void AddDirectDB(int uid, Area area, int dbNr, uint offset)
      {
         Record(x => x.AddDirectDB(uid, area, dbNr, offset));
      }

      public virtual void AddImmediate(int uid, PlusType type, ulong constant)
      {
         var um = (UmPlusTypes.type)type;
         Record(x => x.AddImmediate(uid, Module1.ConvertToPlusType(um), constant));
      }

      public virtual void AddImmediateLong(int uid, PlusType type, byte[] bytes)
      {
         // The lambda runs later, so a shared array would show the caller's later writes; the copy
         // fixes the constant as it was at this call.
         byte[] copy = (byte[])bytes.Clone();
         var um = (UmPlusTypes.type)type;
         Record(x => x.AddImmediateLong(uid, Module1.ConvertToPlusType(um), copy));
      }

      public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
      {
         // Pointer scope and slot scope are converted separately, since they may differ.
         UmPlusScope umPtrScope = Module1.ToUmScope((PlusScope)ptrScope), umSlotScope = Module1.ToUmScope((PlusScope)slotScope);
         UmPlusLocation.type umLocation = Module1.ToUmLocationType((PlusLocation)slotLocation);
         Record(x => x.AddIndirect(uid, typeSafeFlag, grantedFlag, (Scope)umPtrScope, ptrNr, (Scope)umSlotScope, (Location)umLocation, slotNr));
      }

      public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope scope, uint ptrNr, uint offset)
      {
         UmPlusScope umScope = Module1.ToUmScope((PlusScope)scope);
         Record(x => x.AddIndirect(uid, typeSafeFlag, grantedFlag, (Scope)umScope, ptrNr, offset));
      }
   };
}
