/*
 * Fills an IPlusStatement through a fluent chain. Each type call writes the next entry of
 * Statement.Types and each operand call writes the next operand slot, with two private counters
 * tracking both positions. The _Local, _Block, _Call, _Global and _Virtual objects create native
 * idents of a location in their scope and append them as operands. Their out-variants also record
 * a lifetime start on the statement and hand the ident back, so a later chain can end it with
 * SetEndLifeTimeOf. _Const appends typed constants built from a value, and _Area appends an area
 * access. Appending calls return this instance, while _() and the lifetime setters return the
 * statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent
{
    using System;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.Platform.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Built only by derived classes through the protected constructor. Its counters only increase,
    /// so one instance fills its statement once, starting at index 0.
    /// </summary>
    public class TypeOperand
    {
        /// <summary>
        /// Position of the next Statement.Types write; only _(TypeClass) advances it, and TYP does
        /// so through that method, so types land in call order from 0.
        /// </summary>
        private int m_Types;
        /// <summary>
        /// Position of the next operand, shared by _(ident, uid), OPT, _Area, every slot call and
        /// every constant, so mixing them numbers operands purely by call order; in a fresh
        /// instance, _Local.Slot32(out a) then _Const.Int(5) fill operands 0 and 1.
        /// </summary>
        private int m_Opnds;


        private IIdentFactory IdentFactory { get; set; }
        /// <summary>
        /// A derived class may replace this through the protected setter, but m_Types and m_Opnds
        /// are not reset, so writes continue at the old indexes.
        /// </summary>
        public IPlusStatement Statement { get; protected set; }

        /// <summary>
        /// Both arguments are checked before anything is built, because the scope objects and the
        /// constant creator reach the factory and the statement through this instance; IdentFactory
        /// must be set before _Const is created, since the creator keeps its own reference to it.
        /// </summary>
        protected TypeOperand(IIdentFactory identFactory, IPlusStatement statement)
        {
            if (identFactory == null) { throw new ArgumentNullException("identFactory"); }
            if (statement == null) { throw new ArgumentNullException("statement"); }
            this.IdentFactory = identFactory;
            this.Statement = statement;
            _Local = new SlotScope(OperandScope.Local, this);
            _Block = new SlotScope(OperandScope.Block, this);
            _Call = new SlotScope(OperandScope.Call, this);
            _Global = new SlotScope(OperandScope.Global, this);
            _Virtual = new SlotScope(OperandScope.Virtual, this);
            _Const = new ConstantCreator(this.IdentFactory, this);
        }

        /// <summary>
        /// Ends the chain by returning the statement that the types and operands were written into.
        /// </summary>
        public IPlusStatement _()
        {
            return Statement;
        }

        public TypeOperand _(TypeClass type)
        {
            // Post-increment writes at the current index and then advances it, so three calls fill
            // Types[0], Types[1] and Types[2].
            Statement.Types[m_Types++] = type;
            return this;
        }

        /// <summary>
        /// Records that the ident's lifetime starts in this statement and returns the same ident,
        /// so slot creation can wrap it inline while appending the operand.
        /// </summary>
        private IIdent StartLifeTime(IIdent ident)
        {
            Statement.AddStartLifetime(ident);
            return ident;
        }

        /// <summary>
        /// Idents that are IConstant are skipped. A native ident also has Reserved cleared before
        /// its end is recorded, while other idents are only recorded. Returns the statement, so
        /// this call ends the chain.
        /// </summary>
        public IPlusStatement SetEndLifeTimeOf(params IIdent[] idents)
        {
            if (idents == null)
                throw new ArgumentNullException("idents");

            foreach (var ident in idents)
            {
                if (!(ident is IConstant))
                {
                    if (ident is INativeIdent) ((INativeIdent)ident).Reserved = false;
                    Statement.AddEndLifetime(ident);
                }
            }
            return Statement;
        }

        /// <summary>
        /// Counterpart of SetEndLifeTimeOf: non-constant idents get a lifetime start through
        /// StartLifeTime, Reserved is left untouched, and the statement is returned.
        /// </summary>
        public IPlusStatement SetStartLifeTimeOf(params IIdent[] idents)
        {
            if (idents == null)
                throw new ArgumentNullException("idents");

            foreach (var ident in idents)
            {
                if (!(ident is IConstant))
                    StartLifeTime(ident);
            }
            return Statement;
        }

        /// <summary>
        /// Writes the ident and uid at the current operand index and then advances it; uid defaults
        /// to 0.
        /// </summary>
        public TypeOperand _(IIdent ident, int uid = 0)
        {
            Statement.SetOperand(m_Opnds++, uid, ident);
            return this;
        }

        /// <summary>The next type of the statement, as _(type).</summary>
        public TypeOperand TYP(TypeClass type)
        {
            return _(type);
        }

        /// <summary>The next operand of the statement, as _(ident, uid).</summary>
        public TypeOperand OPT(IIdent ident, int uid = 0)
        {
            return _(ident, uid);
        }

        /// <summary>
        /// Constant builders, one per type; calling _Const.Int(value), for example, appends an Int
        /// constant as the next operand and returns this TypeOperand for chaining.
        /// </summary>
        public IConstantCreator _Const { get; private set; }
        private class ConstantCreator : IConstantCreator
        {
            private readonly TypeOperand m_Parent;
            private readonly IIdentFactory m_IdentFactory;

            /// <summary>
            /// Each delegate is created once here, so every property keeps the same delegate for
            /// the life of the creator, and the delegates differ only in the captured type.
            /// </summary>
            public ConstantCreator(IIdentFactory identFactory, TypeOperand parent)
            {
                m_Parent = parent;
                m_IdentFactory = identFactory;
                Bool = CreateConstantCreatorDelegate(TypeClass.Bool);
                USInt = CreateConstantCreatorDelegate(TypeClass.USInt);
                UInt = CreateConstantCreatorDelegate(TypeClass.UInt);
                UDInt = CreateConstantCreatorDelegate(TypeClass.UDInt);
                ULInt = CreateConstantCreatorDelegate(TypeClass.ULInt);
                Byte = CreateConstantCreatorDelegate(TypeClass.Byte);
                Word = CreateConstantCreatorDelegate(TypeClass.Word);
                DWord = CreateConstantCreatorDelegate(TypeClass.DWord);
                LWord = CreateConstantCreatorDelegate(TypeClass.LWord);
                Pointer = CreateConstantCreatorDelegate(TypeClass.Pointer);
                ARef = CreateConstantCreatorDelegate(TypeClass.ARef);
                Any = CreateConstantCreatorDelegate(TypeClass.Any);
                SInt = CreateConstantCreatorDelegate(TypeClass.SInt);
                Int = CreateConstantCreatorDelegate(TypeClass.Int);
                DInt = CreateConstantCreatorDelegate(TypeClass.DInt);
                Time = CreateConstantCreatorDelegate(TypeClass.Time);
                LInt = CreateConstantCreatorDelegate(TypeClass.LInt);
                Real = CreateConstantCreatorDelegate(TypeClass.Real);
                LReal = CreateConstantCreatorDelegate(TypeClass.LReal);
                Bcd16 = CreateConstantCreatorDelegate(TypeClass.Bcd16);
                Bcd32 = CreateConstantCreatorDelegate(TypeClass.Bcd32);
                Date = CreateConstantCreatorDelegate(TypeClass.Date);
                Time_Of_Day = CreateConstantCreatorDelegate(TypeClass.Time_Of_Day);
                Date_And_Time = CreateConstantCreatorDelegate(TypeClass.Date_And_Time);
                LTOD = CreateConstantCreatorDelegate(TypeClass.LTOD);
                LDT = CreateConstantCreatorDelegate(TypeClass.LDT);
                DTL = CreateConstantCreatorDelegate(TypeClass.DTL);
                S5Time = CreateConstantCreatorDelegate(TypeClass.S5Time);
                Block_FB = CreateConstantCreatorDelegate(TypeClass.Block_FB);
                Block_SFB = CreateConstantCreatorDelegate(TypeClass.Block_SFB);
                Block_FC = CreateConstantCreatorDelegate(TypeClass.Block_FC);
                Block_SFC = CreateConstantCreatorDelegate(TypeClass.Block_SFC);
                Multi_CB = CreateConstantCreatorDelegate(TypeClass.Multi_CB);
                Multi_MTH = CreateConstantCreatorDelegate(TypeClass.Multi_MTH);
                Char = CreateConstantCreatorDelegate(TypeClass.Char);
                WChar = CreateConstantCreatorDelegate(TypeClass.WChar);
                BBool = CreateConstantCreatorDelegate(TypeClass.BBool);
            }
            /// <summary>
            /// The closure captures type. Each call builds a new constant from init info holding
            /// the value as Value64 and that type, then appends it through the parent's operand
            /// method, which advances the shared operand index.
            /// </summary>
            private ConstantCreatorDelegate CreateConstantCreatorDelegate(TypeClass type)
            {
                return new ConstantCreatorDelegate(value =>
                {
                    var initInfo = new ParserInitInfo()
                    {
                        Value64 = value,
                        DataType = type,
                    };
                    // No lifetime start is recorded for constants, unlike the out-variants of
                    // SlotScope.
                    var constant = m_IdentFactory.CreateConstant(null, string.Empty, initInfo);

                    return m_Parent._(constant);
                });
            }

            public ConstantCreatorDelegate Bool { get; private set; }
            public ConstantCreatorDelegate USInt { get; private set; }
            public ConstantCreatorDelegate UInt { get; private set; }
            public ConstantCreatorDelegate UDInt { get; private set; }
            public ConstantCreatorDelegate ULInt { get; private set; }
            
            public ConstantCreatorDelegate Byte { get; private set; }
            public ConstantCreatorDelegate Word { get; private set; }
            public ConstantCreatorDelegate DWord { get; private set; }
            public ConstantCreatorDelegate LWord { get; private set; }
            
            public ConstantCreatorDelegate Pointer { get; private set; }
            public ConstantCreatorDelegate ARef { get; private set; }
            public ConstantCreatorDelegate Any { get; private set; }

            
            public ConstantCreatorDelegate SInt { get; private set; }
            public ConstantCreatorDelegate Int { get; private set; }
            public ConstantCreatorDelegate DInt { get; private set; }
            public ConstantCreatorDelegate Time { get; private set; }
            public ConstantCreatorDelegate LInt { get; private set; }
            public ConstantCreatorDelegate Real { get; private set; }
            public ConstantCreatorDelegate LReal { get; private set; }

            public ConstantCreatorDelegate Bcd16 { get; private set; }
            public ConstantCreatorDelegate Bcd32 { get; private set; }

            public ConstantCreatorDelegate Date { get; private set; }
            public ConstantCreatorDelegate Time_Of_Day { get; private set; }
            public ConstantCreatorDelegate Date_And_Time { get; private set; }
            public ConstantCreatorDelegate LTOD { get; private set; }
            public ConstantCreatorDelegate LDT { get; private set; }
            public ConstantCreatorDelegate DTL { get; private set; }
            public ConstantCreatorDelegate S5Time { get; private set; }

            public ConstantCreatorDelegate Block_FB { get; private set; }
            public ConstantCreatorDelegate Block_SFB { get; private set; }
            public ConstantCreatorDelegate Block_FC { get; private set; }
            public ConstantCreatorDelegate Block_SFC { get; private set; }

            public ConstantCreatorDelegate Multi_CB { get; private set; }
            public ConstantCreatorDelegate Multi_MTH { get; private set; }

            public ConstantCreatorDelegate Char { get; private set; }
            public ConstantCreatorDelegate WChar { get; private set; }
            public ConstantCreatorDelegate BBool { get; private set; }

        }

        /// <summary>
        /// Binds one OperandScope to the parent. Each method asks the factory for a native ident of
        /// a fixed Location in that scope, appends it as the parent's next operand, and returns the
        /// parent so the chain can go on.
        /// </summary>
        private class SlotScope : ISlotScope
        {
            private readonly TypeOperand m_Parent;
            private readonly OperandScope m_Scope;

            public SlotScope(OperandScope scope, TypeOperand parent)
            {
                m_Parent = parent;
                this.m_Scope = scope;
            }
            private IIdentFactory IdentFactory
            {
                get
                {
                    return m_Parent.IdentFactory;
                }
            }

            /// <summary>
            /// Out-variants create a fresh native ident, record its lifetime start, append it with
            /// the given uid and return it through slot, so the caller can reuse it later and end
            /// its lifetime with SetEndLifeTimeOf. The cast to TOutIdent fails at run time if the
            /// created ident is not of that type.
            /// </summary>
            public TypeOperand SlotBit<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.Bit, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }

            /// <summary>
            /// Same steps as SlotBit&lt;TOutIdent&gt; but with Location.Slot8; the remaining
            /// out-variants differ only in the Location they pass.
            /// </summary>
            public TypeOperand Slot8<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.Slot8, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }

            public TypeOperand Slot16<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.Slot16, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }

            public TypeOperand Slot32<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.Slot32, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }

            public TypeOperand Slot64<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.Slot64, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }

            public TypeOperand SlotReal<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.SlotReal, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }

            public TypeOperand Pointer<TOutIdent>(out TOutIdent slot, int uid = 0) where TOutIdent : IOperand
            {
                slot = (TOutIdent)IdentFactory.CreateNativeIdent(Location.Pointer, m_Scope);
                m_Parent._(m_Parent.StartLifeTime(slot), uid);
                return m_Parent;
            }
            /// <summary>
            /// Numbered variants pass nr to the factory, append the result with uid 0, record no
            /// lifetime start, and do not return the ident to the caller.
            /// </summary>
            public TypeOperand SlotBit(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.Bit, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }

            public TypeOperand Slot8(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.Slot8, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }

            public TypeOperand Slot16(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.Slot16, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }

            public TypeOperand Slot32(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.Slot32, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }

            public TypeOperand Slot64(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.Slot64, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }

            public TypeOperand SlotReal(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.SlotReal, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }

            public TypeOperand Pointer(int nr)
            {
                var ident = IdentFactory.CreateNativeIdent(Location.Pointer, m_Scope, nr);
                m_Parent._(ident);
                return m_Parent;
            }
        }

        /// <summary>
        /// Scope entry points built in the constructor; for example, _Local.Slot16(out x) creates a
        /// Local Slot16 ident, and _Global.Slot8(3) passes 3 as nr in the Global scope.
        /// </summary>
        public ISlotScope _Local { get; private set; }

        public ISlotScope _Block { get; private set; }

        public ISlotScope _Call { get; private set; }

        public ISlotScope _Global { get; private set; }

        public ISlotScope _Virtual { get; private set; }

        /// <summary>
        /// Builds the access through the factory's internal interface; the explicit cast throws
        /// InvalidCastException if IdentFactory does not implement INativeIdentFactoryInternal. The
        /// operand gets uid 0 and no lifetime start.
        /// </summary>
        public TypeOperand _Area(Area area, uint offset, uint length)
        {
            var ident = ((INativeIdentFactoryInternal)IdentFactory).CreateNativeAreaAccess(area, offset, length);
            // Calls SetOperand directly instead of _(ident) but still advances m_Opnds, so later
            // operands keep their place.
            Statement.SetOperand(m_Opnds++, 0, ident);
            return this;
        }
    }
}
