/*
 * Compile-time ident factory built on TmpIdentFactory with a CompileIdentManager and an alarm
 * service. Every public method passes its arguments unchanged to the inherited Impl object and
 * returns the result, with no checks or state of its own. The overloads create native registers,
 * native idents, indirect accesses through a pointer, native area accesses and virtual resources.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    using global::Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using static global::Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
    using global::Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
    using global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using global::Siemens.Welrator.PlcLanguages.PLInternal;
    using global::Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal class CompileIdentFactory : TmpIdentFactory
    {
        internal CompileIdentFactory(CompileIdentManager identManager, IIdentManagerAlarmService alarmService)
            : base(identManager, alarmService)
        {
        }

        public INativeRegister CreateNativeRegister(RegisterName register, TypeClass operandType)
        {
            return Impl.CreateNativeRegister(register, operandType);
        }

        /// <summary>
        /// This overload creates the native ident from an operand type; the next two identify it by
        /// location, one of them also by a number.
        /// </summary>
        public INativeIdent CreateNativeIdent(TypeClass operandType, OperandScope scope)
        {
            return Impl.CreateNativeIdent(operandType, scope);
        }

        public INativeIdent CreateNativeIdent(Location location, OperandScope scope)
        {
            return Impl.CreateNativeIdent(location, scope);
        }

        public INativeIdent CreateNativeIdent(Location location, OperandScope scope, int number)
        {
            return Impl.CreateNativeIdent(location, scope, number);
        }

        /// <summary>
        /// The four CreateNativeIndirect overloads differ in how the pointer and the target are
        /// given. The pointer is given either by ref id or by scope, number and location, and the
        /// target either by an offset or by slot location, scope and number. Granted, typeSafe and
        /// the parent statement are passed through in all four.
        /// </summary>
        public INativeIndirect CreateNativeIndirect(int pointerRefID, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            return Impl.CreateNativeIndirect(pointerRefID, pointerOffset, granted, typeSafe, parentSpecificStatement);
        }

        public INativeIndirect CreateNativeIndirect(int pointerRefID, Location slotLocation, OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            return Impl.CreateNativeIndirect(pointerRefID, slotLocation, slotScope, slotNumber, granted, typeSafe, parentSpecificStatement);
        }

        public INativeIndirect CreateNativeIndirect(OperandScope pointerScope, int pointerNumber, Location pointerLocation, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            return Impl.CreateNativeIndirect(pointerScope, pointerNumber, pointerLocation, pointerOffset, granted, typeSafe, parentSpecificStatement);
        }

        public INativeIndirect CreateNativeIndirect(OperandScope pointerScope, int pointerNumber, Location slotLocation, OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            return Impl.CreateNativeIndirect(pointerScope, pointerNumber, slotLocation, slotScope, slotNumber, granted, typeSafe, parentSpecificStatement);
        }
			
        /// <summary>
        /// Area, offset and length are forwarded as given, and no range check is made here.
        /// </summary>
        public INativeAreaAccess CreateNativeAreaAccess(Area area, uint offset, uint length)
        {
            return Impl.CreateNativeAreaAccess(area, offset, length);
        }

        /// <summary>
        /// Virtual resources can be created from a TypeClass, from an SPL software type, or from a
        /// software type with an explicit bit size. In the software type overloads the local stack
        /// storage type defaults to Default and the navigator item to null.
        /// </summary>
        public IVirtualResource CreateVirtualResource(TypeClass operandType)
        {
            return Impl.CreateVirtualResource(operandType);
        }

        public IVirtualResource CreateVirtualResource(ISplSwType operandSwType, LocalStackStorageType lStackType = LocalStackStorageType.Default, IMemberContainer navigatorItem = null)
        {
            return Impl.CreateVirtualResource(operandSwType, lStackType, navigatorItem);
        }

        public IVirtualResource CreateVirtualResource(ISplSwType operandSwType, uint bitSize, LocalStackStorageType lStackType = LocalStackStorageType.Default, IMemberContainer navigatorItem = null)
        {
            return Impl.CreateVirtualResource(operandSwType, bitSize, lStackType, navigatorItem);
        }
    }
}
