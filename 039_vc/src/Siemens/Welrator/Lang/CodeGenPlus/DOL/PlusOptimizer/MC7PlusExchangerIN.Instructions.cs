namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer
{
   using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
   using System;

   // The rest of MC7PlusExchangerIN: it creates its native object and keeps each call it is given
   // in the native instruction list, in order, for the optimizer to hand on.
   public partial class MC7PlusExchangerIN
   {
      public unsafe MC7PlusExchangerIN()
      {
         m_Impl = Module1.NewExchangerIN();
      }

      private unsafe void Record(Action<IMC7plusExchange2> call)
      {
         Module1.RecordInstruction(m_Impl, call);
         GC.KeepAlive(this);
      }

      public virtual void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
      {
         Record(x => x.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag));
      }

      public virtual void AddType(PlusType type)
      {
         Record(x => x.AddType(type));
      }

      public virtual void AddDirectNative(int uid, Scope scope, Location location, uint slotNr)
      {
         Record(x => x.AddDirectNative(uid, scope, location, slotNr));
      }

      public virtual void AddDirectArea(int uid, Area area, uint offset)
      {
         Record(x => x.AddDirectArea(uid, area, offset));
      }

      public virtual void AddDirectDB(int uid, Area area, int dbNr, uint offset)
      {
         Record(x => x.AddDirectDB(uid, area, dbNr, offset));
      }

      public virtual void AddImmediate(int uid, PlusType type, ulong constant)
      {
         Record(x => x.AddImmediate(uid, type, constant));
      }

      public virtual void AddImmediateLong(int uid, PlusType type, byte[] bytes)
      {
         byte[] copy = (byte[])bytes.Clone();
         Record(x => x.AddImmediateLong(uid, type, copy));
      }

      public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
      {
         Record(x => x.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr));
      }

      public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope scope, uint ptrNr, uint offset)
      {
         Record(x => x.AddIndirect(uid, typeSafeFlag, grantedFlag, scope, ptrNr, offset));
      }
   };
}
