using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Takes the instructions of a block one by one: an instruction begins, then its type and operands follow.
    /// </summary>
    public interface IMC7plusExchange2
    {
        void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag);
        void AddType(PlusType type);
        void AddDirectNative(int uid, Scope scope, Location location, uint slotNr);
        void AddDirectArea(int uid, Area area, uint offset);
        void AddDirectDB(int uid, Area area, int dbNr, uint offset);
        void AddImmediate(int uid, PlusType type, ulong constant);
        void AddImmediateLong(int uid, PlusType type, byte[] bytes);
        void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr);
        void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope scope, uint ptrNr, uint offset);
    }
}
