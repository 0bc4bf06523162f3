using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent
{
    /// <summary>
    /// Fluent wrapper that switches single option flags on the wrapped statement. Each setter can
    /// only turn a flag on. Passing false returns without touching the statement, so a flag that is
    /// already set stays set. Setting a flag a second time throws InvalidOperationException. Every
    /// setter returns this, so flags can be chained in any order, each at most once.
    /// </summary>
    public class FlagTypeOperand : TypeOperand
    {
        /// <summary>
        /// Both arguments go straight to the base class, which exposes the wrapped statement as
        /// Statement.
        /// </summary>
        public FlagTypeOperand(IIdentFactory identFactory, IPlusStatement statement)
            : base(identFactory, statement)
        { }

        /// <summary>
        /// Sets the ENO flag
        /// </summary>
        public FlagTypeOperand _Eno(bool value = true)
        {
            // False is a no-op rather than a clear, so a caller can pass a user option straight
            // through. For example, _Eno(option) sets ENO only when option is true.
            if (!value) return this;
            // The check comes before the write, so when it throws the statement is left as it was.
            // A repeated set is treated as an error in the generating code and is never silently
            // ignored.
            if (Statement.Eno) throw new InvalidOperationException("Flag is set. Check you code if you hava a typo!");
            Statement.Eno = true;
            return this;
        }

        /// <summary>
        /// Sets the COND flag
        /// </summary>
        public FlagTypeOperand _Cond(bool value = true)
        {
            // Same rule as ENO: false leaves COND as it is, and true sets it once.
            if (!value) return this;
            if (Statement.Cond) throw new InvalidOperationException("Flag is set. Check you code if you hava a typo!");            
            Statement.Cond = true;
            return this;
        }

        /// <summary>
        /// Sets the STW (status word) flag
        /// </summary>
        public FlagTypeOperand _Stw(bool value = true)
        {
            if (!value) return this;
            if (Statement.STW) throw new InvalidOperationException("Flag is set. Check you code if you hava a typo!");            
            Statement.STW = true;
            return this;
        }

        /// <summary>
        /// Sets the NOI flag
        /// </summary>
        public FlagTypeOperand _Noint(bool value = true)
        {
            if (!value) return this;
            // NoInterrupt is the statement property behind the NOI flag.
            if (Statement.NoInterrupt) throw new InvalidOperationException("Flag is set. Check you code if you hava a typo!");            
            Statement.NoInterrupt = true;
            return this;
        }

        /// <summary>
        /// Sets the W (write) flag
        /// </summary>
        public FlagTypeOperand _Write(bool value = true)
        {
            if (!value) return this;
            if (Statement.Write) throw new InvalidOperationException("Flag is set. Check you code if you hava a typo!");            
            Statement.Write = true;
            return this;
        }

        /// <summary>
        /// Sets the negation flag (NOT)
        /// </summary>
        public FlagTypeOperand _Not(bool value = true)
        {
            if (!value) return this;
            if (Statement.Negated) throw new InvalidOperationException("Flag is set. Check you code if you hava a typo!");            
            Statement.Negated = true;
            return this;
        }
    }

    /// <summary>
    /// Adds the statement's execution condition on top of the flag setters. Every named condition
    /// method routes through _, so all of them share its set-once rule. They return
    /// FlagTypeOperand, whose static type offers no condition methods, so a chain that has picked a
    /// condition can go on only with flags.
    /// </summary>
    public class RelFlagTypeOperand : FlagTypeOperand
    {
        /// <summary>
        /// Same construction as the base class; no state of its own.
        /// </summary>
        public RelFlagTypeOperand(IIdentFactory identFactory, IPlusStatement statement)
            : base(identFactory, statement)
        { }

        /// <summary>
        /// Sets the statement condition, only call directly if you are unsure about an available option or the user did not select any.
        /// </summary>
        public FlagTypeOperand _(Condition condition)
        {
            // Condition.None counts as unset. Passing None is accepted and leaves the condition
            // open for a later call. Once any other value is stored, every further call throws,
            // even one with the same value.
            if (Statement.StatementCondition != Condition.None) throw new InvalidOperationException("Statement condition is set, a change is not allowed. Check you code if it uses current instance properly");
            // Stored only after the check has passed, so a refused change keeps the earlier
            // condition intact.
            Statement.StatementCondition = condition;
            return this;
        }

        /// <summary>
        /// Statement condition: RLO = 1
        /// </summary>
        public FlagTypeOperand _RLO() { return _(Condition.RLO1); }

        /// <summary>
        /// Statement condition: RLO = 0
        /// </summary>
        public FlagTypeOperand _NOT_RLO() { return _(Condition.NOT_RLO); }

        /// <summary>
        /// Statement condition: BR = 1
        /// </summary>
        public FlagTypeOperand _BR() { return _(Condition.BR); }

        /// <summary>
        /// Statement condition: BR = 0
        /// </summary>
        public FlagTypeOperand _NOT_BR() { return _(Condition.NOT_BR); }

        /// <summary>
        /// Statement condition: OV = 1
        /// </summary>
        public FlagTypeOperand _OV() { return _(Condition.OV); }

        /// <summary>
        /// Statement condition: OV = 0
        /// </summary>
        public FlagTypeOperand _NOT_OV() { return _(Condition.NOT_OV); }

        /// <summary>
        /// Statement condition: OS = 1
        /// </summary>
        public FlagTypeOperand _OS() { return _(Condition.OS); }

        /// <summary>
        /// Statement condition: OS = 0
        /// </summary>
        public FlagTypeOperand _NOT_OS() { return _(Condition.NOT_OS); }

        /// <summary>
        /// Statement condition: RLO = true and A0 = 0 and A1 = 0
        /// </summary>
        public FlagTypeOperand _EQ() { return _(Condition.EQ); }

        /// <summary>
        /// Statement condition: RLO = true and (A0 = 1 or A1 = 1)
        /// </summary>
        public FlagTypeOperand _NE() { return _(Condition.NE); }

        /// <summary>
        /// Statement condition: RLO = true and A0 = 1 and A1 = 0
        /// </summary>
        public FlagTypeOperand _GT() { return _(Condition.GT); }

        /// <summary>
        /// Statement condition: RLO = true and A0 = 0 and A1 = 1
        /// </summary>
        public FlagTypeOperand _LT() { return _(Condition.LT); }

        /// <summary>
        /// Statement condition: RLO = true and (A0 = 1 and A1 = 1) or (A0 = 0 and A1 = 0)
        /// </summary>
        public FlagTypeOperand _GE() { return _(Condition.GE); }

        /// <summary>
        /// Statement condition: RLO = true and (A0 = 0 and A1 = 1) or (A0 = 1 and A1 = 0)
        /// </summary>
        public FlagTypeOperand _LE() { return _(Condition.LE); }

        /// <summary>
        /// Statement condition: A1 and A0 = 1 and NOT A1 and A0 = 1 and NOT OS
        /// </summary>
        public FlagTypeOperand _UO() { return _(Condition.UO); }

        /// <summary>
        /// Statement condition: NOT (A1 and A0)
        /// </summary>
        public FlagTypeOperand _NU() { return _(Condition.NU); }

        /// <summary>
        /// Statement condition: RLO = true && A1 or RLO = false && A0
        /// </summary>
        public FlagTypeOperand _A1() { return _(Condition.A1); }

        /// <summary>
        /// Statement condition: RLO = false && A1 or RLO = true && A0
        /// </summary>
        public FlagTypeOperand _A0() { return _(Condition.A0); }

        /// <summary>
        /// Statement condition: RLO = true || A0
        /// </summary>
        public FlagTypeOperand _OR() { return _(Condition.OR); }

        /// <summary>
        /// Statement condition: RLO = false || A0
        /// </summary>
        public FlagTypeOperand _NOT_OR() { return _(Condition.NOT_OR); }

        /// <summary>
        /// Statement condition: A1 = SB
        /// </summary>
        public FlagTypeOperand _STA() { return _(Condition.STA); }

        /// <summary>
        /// Statement condition: A1 = NOT SB
        /// </summary>
        public FlagTypeOperand _NOT_STA() { return _(Condition.NOT_STA); }

        /// <summary>
        /// Statement condition: A0 = NOT SB
        /// </summary>
        public FlagTypeOperand _NFL() { return _(Condition.NFL); }

        /// <summary>
        /// Statement condition: A0 = SB
        /// </summary>
        public FlagTypeOperand _NOT_NFL() { return _(Condition.NOT_NFL); }

        /// <summary>
        /// Statement condition: NOT (RLO = true and A0 = 0 and A1 = 0)
        /// </summary>
        public FlagTypeOperand _NOT_EQ() { return _(Condition.NOT_EQ); }

        /// <summary>
        /// Statement condition: NOT (RLO = true and (A0 = 1 or A1 = 1))
        /// </summary>
        public FlagTypeOperand _NOT_NE() { return _(Condition.NOT_NE); }

        /// <summary>
        /// Statement condition: NOT (RLO = true and A0 = 1 and A1 = 0)
        /// </summary>
        public FlagTypeOperand _NOT_GT() { return _(Condition.NOT_GT); }

        /// <summary>
        /// Statement condition: NOT (RLO = true and A0 = 0 and A1 = 1)
        /// </summary>
        public FlagTypeOperand _NOT_LT() { return _(Condition.NOT_LT); }

        /// <summary>
        /// Statement condition: NOT (RLO = true and (A0 = 1 and A1 = 1) or (A0 = 0 and A1 = 0))
        /// </summary>
        public FlagTypeOperand _NOT_GE() { return _(Condition.NOT_GE); }

        /// <summary>
        /// Statement condition: NOT (RLO = true and (A0 = 0 and A1 = 1) or (A0 = 1 and A1 = 0))
        /// </summary>
        public FlagTypeOperand _NOT_LE() { return _(Condition.NOT_LE); }

        /// <summary>
        /// Statement condition: NOT (A1 and A0 = 1) or NOT A1 and A0 = 1 or OS
        /// </summary>
        public FlagTypeOperand _NOT_UO() { return _(Condition.NOT_UO); }

        /// <summary>
        /// Statement condition: A1 and A0
        /// </summary>
        public FlagTypeOperand _NOT_NU() { return _(Condition.NOT_NU); }
    }
}
