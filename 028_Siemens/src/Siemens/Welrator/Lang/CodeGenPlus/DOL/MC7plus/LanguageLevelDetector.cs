/*
 * Wraps a language-level detector that lives in a 4-byte native block: the constructor allocates
 * that block through Module1.@new and hands it to Module1.ResetLanguageLevel, HighestLanguageLevel
 * reads the first int of the block, and BeginInstruction converts the operator and forwards it to
 * Module1.BeginNativeInstruction. The Add methods accept type and operand details and ignore them.
 * Dispose(true) frees the block and sets the pointer to null, so the level and BeginInstruction
 * are usable only before Dispose.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    internal class LanguageLevelDetector : IMC7plusUsedLanguageLevelDetector, IDisposable
    {

        private unsafe UmLanguageLevelDetector* m_Impl;

        public unsafe LanguageLevelDetector()
        {
            this.m_Impl = Module1.ResetLanguageLevel((UmLanguageLevelDetector*)Module1.@new(4ul));
        }

        private unsafe void ReleaseImpl()
        {
            Module1.delete((void*)this.m_Impl, 4ul);
            this.m_Impl = null;
        }

        public virtual unsafe int HighestLanguageLevel { get {
            // The result is copied out before KeepAlive, which keeps this wrapper reachable until
            // the native memory has been read.
            int result_ = *(int*)this.m_Impl;
            GC.KeepAlive(this);
            return result_;
        } }

        public virtual unsafe void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            UmLanguageLevelDetector* _this = this.m_Impl;
            // Of all the arguments, only plusOperator reaches native code; uid, condition and the
            // flags are not used.
            UmPlusOperator umPlusOperator = Module1.ToUmPlusOperator(plusOperator);
            Module1.BeginNativeInstruction(_this, umPlusOperator);
            GC.KeepAlive(this);
        }

        public virtual void AddType(PlusType type)
        {
        }

        public virtual void AddDirectNative(int uid, Scope scope, Location location, uint slotNr)
        {
        }

        public virtual void AddDirectArea(int uid, Area area, uint offset)
        {
        }

        public virtual void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
        }

        public virtual void AddImmediate(int uid, PlusType type, ulong constant)
        {
        }

        public virtual void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
        }

        public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
        {
        }

        public virtual void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope scope, uint ptrNr, uint offset)
        {
        }
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path frees the block; with false nothing is released.
            if (disposing)
            {
                this.ReleaseImpl();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize runs after the block is freed, so no finalization pass follows an
            // explicit Dispose.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
