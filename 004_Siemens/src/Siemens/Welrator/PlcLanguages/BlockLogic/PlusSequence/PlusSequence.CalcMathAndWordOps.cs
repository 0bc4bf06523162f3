/*
 * Computes Stw debug values for a set of instructions by handing their operands to calculators
 * from DebugInfoCreator.Get. The calculators used are INeg, IRealArithmetic, IRealConvert,
 * ITimerCounter, IAnd, IOr, IXor, ISr, ISl, IRr, IRl, IConvert and ILdStw. Each method applies
 * GetDecorated to its operands and passes them on, adding a TypeClass or a Condition where the
 * calculator's call takes one. These methods keep no state, so the result rests wholly on the
 * calculator and the operands passed in. Every method that takes an operands array reads it by
 * index without checking its length, so callers must supply at least as many operands as the
 * method indexes.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Reads only operands[0], so an empty array throws IndexOutOfRangeException and any
        /// further operands are ignored. The INeg calculator is cast explicitly to IUnaryStw, so an
        /// implementation without that interface throws InvalidCastException instead of yielding
        /// null. INT is the type class the calculator is asked to evaluate in.
        /// </summary>
        private IDebugValue CalcNEG_I(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<INeg>())
                .CalculateStw(TypeClass.INT, operands[0].GetDecorated());
        }
        
        /// <summary>
        /// Takes the same path as CalcNEG_I and differs only in passing DINT as the type class.
        /// </summary>
        private IDebugValue CalcNEG_D(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<INeg>())
                .CalculateStw(TypeClass.DINT, operands[0].GetDecorated());
        }
        
        /// <summary>
        /// This method and the nine after it all go through CalcStwForRealValue with the decorated
        /// first operand. The Stw result therefore depends only on the operand, not on which of
        /// these methods was called, so giving one of them its own behaviour means changing only
        /// that method's body.
        /// </summary>
        private IDebugValue CalcSQRT(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcSQR(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcLN(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcEXP(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcSIN(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcASIN(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcCOS(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcACOS(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcTAN(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }
        private IDebugValue CalcATAN(params IDebugValue[] operands)
        {
            return CalcStwForRealValue(operands[0].GetDecorated());
        }

        /// <summary>
        /// This method, CalcRND_P, CalcRND_M and CalcTRUNC share one body. The IRealConvert
        /// calculator receives the decorated operand alone, with no type class or other selector,
        /// so all four yield the same Stw for the same input.
        /// </summary>
        private IDebugValue CalcRND(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IRealConvert>().CalculateStw(operands[0].GetDecorated());
        }
        
        private IDebugValue CalcRND_P(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IRealConvert>().CalculateStw(operands[0].GetDecorated());
        }
        
        private IDebugValue CalcRND_M(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IRealConvert>().CalculateStw(operands[0].GetDecorated());
        }
        
        private IDebugValue CalcTRUNC(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IRealConvert>().CalculateStw(operands[0].GetDecorated());
        }
        
        /// <summary>
        /// Passes two operands to CalculateStwForSetTimerCounter, operands[0] first and operands[1]
        /// second, so the array needs at least two elements or indexing throws. CalcSV_SE, CalcSS,
        /// CalcSA and CalcS below make the identical call.
        /// </summary>
        private IDebugValue CalcSI(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ITimerCounter>()
                .CalculateStwForSetTimerCounter(operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcSV_SE(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ITimerCounter>()
                .CalculateStwForSetTimerCounter(operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcSS(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ITimerCounter>()
                .CalculateStwForSetTimerCounter(operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcSA(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ITimerCounter>()
                .CalculateStwForSetTimerCounter(operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcS(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ITimerCounter>()
                .CalculateStwForSetTimerCounter(operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        
        /// <summary>
        /// Although the calculator is IAnd, only operands[0] is read, and the call goes through the
        /// unary IUnaryStw interface with a single value. The same holds for CalcOW and CalcXW with
        /// IOr and IXor. WORD here, and DWORD in CalcAD, CalcOD and CalcXD, is the only thing that
        /// separates the two groups.
        /// </summary>
        private IDebugValue CalcAW(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<IAnd>())
                .CalculateStw(TypeClass.WORD, operands[0].GetDecorated());
        }
        
        private IDebugValue CalcOW(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<IOr>())
                .CalculateStw(TypeClass.WORD, operands[0].GetDecorated());
        }
        
        private IDebugValue CalcXW(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<IXor>())
                .CalculateStw(TypeClass.WORD, operands[0].GetDecorated());
        }
        
        private IDebugValue CalcAD(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<IAnd>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated());
        }
        
        private IDebugValue CalcOD(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<IOr>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated());
        }

        private IDebugValue CalcXD(params IDebugValue[] operands)
        {
            return ((IUnaryStw)DebugInfoCreator.Get<IXor>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated());
        }
        
        /// <summary>
        /// This method and those down to CalcRLD cast their calculator to IBinaryStw and pass
        /// operands[0] then operands[1] in that order. Swapping the two operands changes which
        /// value the calculator receives in each position. ISr is used here with DINT, in CalcSSI
        /// with INT, and in CalcSRW and CalcSRD with WORD and DWORD.
        /// </summary>
        private IDebugValue CalcSSD(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<ISr>())
                .CalculateStw(TypeClass.DINT, operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcSSI(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<ISr>())
                .CalculateStw(TypeClass.INT, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        private IDebugValue CalcSRW(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<ISr>())
                .CalculateStw(TypeClass.WORD, operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        /// <summary>
        /// ISl is paired with WORD here and with DWORD in CalcSLD. As with the ISr methods, the
        /// explicit cast throws if the calculator lacks IBinaryStw.
        /// </summary>
        private IDebugValue CalcSLW(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<ISl>())
                .CalculateStw(TypeClass.WORD, operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcSRD(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<ISr>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        private IDebugValue CalcSLD(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<ISl>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated(), operands[1].GetDecorated());
        }

        /// <summary>
        /// IRr here and IRl in CalcRLD are used only with DWORD in this file. Both take operands[0]
        /// and operands[1] in order.
        /// </summary>
        private IDebugValue CalcRRD(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<IRr>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        private IDebugValue CalcRLD(params IDebugValue[] operands)
        {
            return ((IBinaryStw)DebugInfoCreator.Get<IRl>())
                .CalculateStw(TypeClass.DWORD, operands[0].GetDecorated(), operands[1].GetDecorated());
        }
        
        /// <summary>
        /// IConvert.CalculateStw takes the source type class, the decorated value and the target
        /// type class, in that order. Here the source is INT and the target is BCD16, and CalcDTB
        /// does the same from DINT to BCD32.
        /// </summary>
        private IDebugValue CalcITB(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IConvert>()
                .CalculateStw(TypeClass.INT, operands[0].GetDecorated(), TypeClass.BCD16);
        }
        
        private IDebugValue CalcDTB(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IConvert>()
                .CalculateStw(TypeClass.DINT, operands[0].GetDecorated(), TypeClass.BCD32);
        }
        
        /// <summary>
        /// This is the reverse pairing, BCD16 to INT, with CalcBTD going from BCD32 to DINT.
        /// Because the source always comes first, exchanging the two TypeClass arguments turns one
        /// method into its counterpart.
        /// </summary>
        private IDebugValue CalcBTI(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IConvert>()
                .CalculateStw(TypeClass.BCD16, operands[0].GetDecorated(), TypeClass.INT);
        }
        
        private IDebugValue CalcBTD(params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<IConvert>()
                .CalculateStw(TypeClass.BCD32, operands[0].GetDecorated(), TypeClass.DINT);
        }
        
        /// <summary>
        /// Takes a single value rather than an operand array. It calls GetDecorated on realValue
        /// itself before passing it to IRealArithmetic.CalculateStw.
        /// </summary>
        private IDebugValue CalcStwForRealValue(IDebugValue realValue)
        {
            return DebugInfoCreator.Get<IRealArithmetic>().CalculateStw(realValue.GetDecorated());
        }
        
        /// <summary>
        /// Forwards the caller's Condition unchanged, together with the decorated operands[0], to
        /// ILdStw.CalculateRloOS. The next three methods follow the same pattern with
        /// CalculateRloOV, CalculateRloBR and CalculateRloGE, so each one selects a different
        /// ILdStw method rather than a different argument.
        /// </summary>
        private IDebugValue CalcLdStwOS(Condition condition, params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ILdStw>().CalculateRloOS(condition, operands[0].GetDecorated());
        }
        
        private IDebugValue CalcLdStwOV(Condition condition, params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ILdStw>().CalculateRloOV(condition, operands[0].GetDecorated());
        }
        
        private IDebugValue CalcLdStwBR(Condition condition, params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ILdStw>().CalculateRloBR(condition, operands[0].GetDecorated());
        }
        
        /// <summary>
        /// As in the other LdStw methods, an empty operands array throws, and any operands after
        /// the first are ignored.
        /// </summary>
        private IDebugValue CalcLdStwGE(Condition condition, params IDebugValue[] operands)
        {
            return DebugInfoCreator.Get<ILdStw>().CalculateRloGE(condition, operands[0].GetDecorated());
        }
    }
}
