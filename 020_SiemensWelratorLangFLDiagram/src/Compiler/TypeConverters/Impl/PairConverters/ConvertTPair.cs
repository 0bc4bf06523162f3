using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Int.Ref.Annotation;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    /// <summary>
    /// Convert Pair for date and time destinations.
    /// </summary>
    internal abstract class ConvertTPair : ConvertiblePair
    {
        /// <summary>
        /// Set when a Date, TOD or LTOD source goes into DT, DTL or LDT; the whole destination is
        /// then initialized before the conversion.
        /// </summary>
        private readonly bool m_bMustInitOutput;
        /// <summary>
        /// True by default; only Date to DTL/LDT and Time to LTime are unguarded.
        /// </summary>
        private readonly bool m_isGuarded = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="srcType"></param>
        /// <param name="destType"></param>
        public ConvertTPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
            : base(dependency, srcType, destType)
        {
            // A date or time of day converted into a date and time value
            // sets only a part of the destination, so the destination
            // has to be initialized before the conversion.

            // set default value
            m_Operator = PlusOperator.C2T;
            // Only DT, DTL and LDT destinations can be partly written by a date or time-of-day
            // source.
            switch (destType)
            {
                case TypeClass.DT:
                case TypeClass.DTL:
                case TypeClass.LDT:
                    if (srcType == TypeClass.Date ||
                        srcType == TypeClass.TOD ||
                        srcType == TypeClass.LTOD) m_bMustInitOutput = true;
                    break;
            }
            // set guarded flag
            if (srcType == TypeClass.Date)
            {
                // Date into DT stays guarded; only the DTL and LDT destinations are unguarded.
                if (destType == TypeClass.DTL || destType == TypeClass.LDT)
                    m_isGuarded = false;
            }
            else if (srcType == TypeClass.Time && destType == TypeClass.LTime)
            {
                m_isGuarded = false;
            }
        }

        /// <summary>
        /// m_isGuarded indicates whether the conversion is guarded.
        /// </summary>
        public override bool IsGuardedConvert => m_isGuarded;

        public IPlusStatement Generate(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }
            if (helper == null)
            {
                throw new System.ArgumentNullException("helper");
            }
            TraceConvertPair(this.CanFail() ? "ConvertTCanFailPair" : "ConvertTCannotFailPair");			// Debugging output
            // The init statement is generated ahead of the conversion, but it is not part of the
            // returned statement; GenerateList returns both.
            InitOutput(helper, dstIdent, genEN);
            return GenerateAfterInit(helper, srcIdent, dstIdent, genEN, genENO);
        }

        private IPlusStatement GenerateAfterInit(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            // Cond and Eno here always follow the caller's flags, independent of CanFail.
            IPlusStatement st = helper.Generates(m_Operator, dstIdent, srcIdent);
            st.Types[0] = this.DestType;
            st.Types[1] = this.SrcType;
            st.Cond = genEN;
            st.Eno = genENO;
            return st;
        }

        private IPlusStatement InitOutput(IInstructionGenerator helper, IIdent dstIdent, bool genEN)
        {
            IPlusStatement initStat = null;
            // A full init takes priority; the temp init only runs for guarded pairs without a full
            // init.
            if (this.m_bMustInitOutput)
            {
                initStat = InitOutputVariable(helper, dstIdent, genEN);
            }
            else if (m_isGuarded)
            {
                // Can still return null when the destination is not a temporary.
                initStat = InitTempOutputVariable(helper, dstIdent, genEN);
            }
            return initStat;
        }

        /// <summary>
        /// Conversion for date and time types
        /// </summary>
        /// <param name="srcIdent">Input operand.</param>
        /// <param name="dstIdent">Output operand.</param>
        /// <param name="helper"></param>
        /// <returns>Generated Plus Code.</returns>
        public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            if (helper == null)
            {
                throw new System.ArgumentNullException("helper");
            }
            // Uses the ident manager of the helper so that both overloads share one path.
            return Generate(helper, helper.IdentManager, srcIdent, dstIdent, genEN, genENO);
        }

        public override List<IPlusStatement> GenerateList(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            var statements = new List<IPlusStatement>(1);
            // The init statement comes first so the destination holds a valid value before the
            // conversion writes to it.
            IPlusStatement initOutputStatement = InitOutput(helper, dstIdent, genEN);
            if (initOutputStatement != null)
            {
                statements.Add(initOutputStatement);
            }
            IPlusStatement setStatement = GenerateAfterInit(helper, srcIdent, dstIdent, genEN, genENO);
            statements.Add(setStatement);
            return statements;
        }

        /// <summary>
        /// InitTempOutputVariable(Var) initializes Var if Var is a temp variable.
        /// That will avoid exceptions during a conversion into an undefined temp value.
        /// </summary>
        /// <param name="dstIdent">Generated destination ident.</param>
        /// <param name="helper"></param>
        /// <returns>Generated PlusStatement (if not a temp variable, do nothing and null is returned).</returns>
        protected IPlusStatement InitTempOutputVariable(IInstructionGenerator helper, IIdent dstIdent, bool genEN)
        {
            var identInfo      = helper.IdentInfo;
            IPlusStatement res = null;
            // Only temporaries are initialized, because their content is undefined before the
            // conversion.
            if (identInfo.IsTemporaryIdent(dstIdent))
            {
                // The zero assignment is typed with the unordered form of the destination type.
                TypeClass neededResTypeClass = identInfo.UnorderedTypeFromType(this.DestType);
                switch (this.DestType)
                {
                    // A zero is not a valid value for DT and DTL, so they get a valid date by
                    // conversion instead.
                    case TypeClass.DT:
                    case TypeClass.DTL:
                        res = InitWithConvertTime(helper, dstIdent);
                        break;
                    default:
                        // The UInt zero is assigned and typed as the destination; its lifetime
                        // ends after this statement.
                        IIdent constVal0 = PlusFragment.CreateConstantRef(TypeClass.UInt, helper.IdentManager, 0, "zero");
                        res = helper.Generates(PlusOperator.ASSIGN, dstIdent, constVal0);
                        res.Types[0] = neededResTypeClass;
                        res.AddEndLifetime(constVal0);
                        break;
                }
                // The init only runs under the same EN as the conversion.
                res.Cond = genEN;
            }
            return res;
        }

        /// <summary>
        /// Init temp output variable for conversion to DT/DTL by converting the
        /// smallest valid LDT value of the destination type into the destination.
        /// Because we do not know the result of the conversion we have to make sure not running into an
        /// overflow or underflow by writing a working value to the output value
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="dstIdent"></param>
        /// <returns>convert statement that initializes the destination in order to avoid a possible conversion exception</returns>
        private IPlusStatement InitWithConvertTime(IInstructionGenerator helper, IIdent dstIdent)
        {
            IInitInfo fwInit = helper.IdentManager.CreateInitInfo();
            // The start value is always given as LDT and converted into the destination by C2T.
            fwInit.DataType = TypeClass.LDT;
            switch (this.DestType)
            {
                case TypeClass.DT:
                    {
                        // The earliest date a DT can hold, as an LDT value; a smaller LDT would
                        // not fit into DT.
                        fwInit.LWordVal = 631152000000000000UL;	// 1990-01-01 as LDT
                    }
                    break;
                case TypeClass.DTL:
                    {
                        // LDT zero is the earliest LDT, which DTL can hold.
                        fwInit.LWordVal = 0UL;
                    }
                    break;
                default:
                    {
                        // Only DT and DTL reach this method from InitTempOutputVariable.
                        throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("Unexpected convert destination for InitOutputVariable()");
                    }
            }
            var fwWorkingValue = fwInit.ValueString;				// get display string
            // The constant has an explicit type and an empty display string; its lifetime ends
            // after the fill statement.
            IConstant fwTempWorking = this.CreateTempConstant(fwInit, string.Empty, true, helper.IdentManager);
            IPlusStatement stFill = helper.Generates(PlusOperator.C2T, dstIdent, fwTempWorking);
            stFill.Types[0] = this.DestType;
            stFill.Types[1] = TypeClass.LDT;
            stFill.AddEndLifetime(fwTempWorking);
            return stFill;
        }

        /// <summary>
        /// Create temporary constant.
        /// </summary>
        /// <param name="constantInitInfo">Ident init informations.</param>
        /// <param name="constantDisplayString">Ident display string.</param>
        /// <param name="isTypeSpecified">Specifies if the constant has an datatype assigned.</param>
        /// <param name="identManager">Uses the identManager functionality.</param>
        /// <returns>A temporary constant.</returns>
        public IConstant CreateTempConstant(IInitInfo constantInitInfo, string constantDisplayString, bool isTypeSpecified, IIdentManager identManager)
        {
            var constantFormatFlag = isTypeSpecified ? FormatFlags.ExplicitType : FormatFlags.None;
            var result = identManager.IdentFactory.CreateConstant(null, constantDisplayString, constantInitInfo, constantFormatFlag);
            // A null or invalid constant stops compilation with the type and value named in the
            // message.
            if (result == null || result.IsValid() == false)
            {
                throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("IdentManager could not create a \"" + constantInitInfo.DataType + "\" temporary constant for: " + constantInitInfo.ValueString);
            }
            return result;
        }

        /// <summary>
        /// Init output variable and THEN do a conversion
        /// Output var = 0 or earliest date and time; out:=in
        /// Needed if conversion can fail
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="dstIdent">Generated destination ident.</param>
        /// <param name="genEN"></param>
        /// <returns>Generated PlusStatements.</returns>
        protected IPlusStatement InitOutputVariable(IInstructionGenerator helper, IIdent dstIdent, bool genEN)
        {
            // be aware that dstIdent is out for conversion
            var neededTemp = helper.IdentInfo.UnorderedTypeFromType(this.DestType);

            switch (this.DestType)
            {
                case TypeClass.DT:
                    return InitOutputDT(helper, dstIdent, genEN);
                case TypeClass.DTL:
                    return InitOutputDTL(helper, dstIdent, genEN);

                case TypeClass.LDT:
                    // For LDT, zero is the earliest valid value, so a plain assignment is enough.
                    IIdent constVal0 = PlusFragment.CreateConstantRef(TypeClass.UInt, helper.IdentManager, 0, "zero");
                    IPlusStatement stZero = helper.Generates(PlusOperator.ASSIGN, dstIdent, constVal0);
                    stZero.Types[0] = neededTemp;
                    stZero.Cond = genEN;
                    stZero.AddEndLifetime(constVal0);
                    return stZero;

                default:
                    // The constructor sets a full init only for DT, DTL and LDT, so other
                    // destinations mean a wrong call.
                    throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("Unexpected convert destination for InitOutputVariable()");
            }
        }

        protected IPlusStatement InitOutputDT(IInstructionGenerator helper, IIdent dstIdent, bool genEN)
        {
            IInitInfo d = dstIdent.IdentManager.CreateInitInfo();
            d.DataType = TypeClass.DT;
            d.ConstantFormat = Format.Constant;
            var s7DateTime = new S7DateTime();
            // DT fields are BCD coded; these set the year, month and day of the first date a DT
            // can hold.
            s7DateTime.year = 0x90;
            s7DateTime.month = 0x01;
            s7DateTime.day = 0x01;
            s7DateTime.ms_wd = 0x02;
            d.DateAndTimeVal = s7DateTime;
            IIdent e = helper.IdentManager.IdentFactory.CreateConstant(null, string.Empty, d, FormatFlags.None) as IConstant;
            // The type id of the destination is passed as a constant so WR_DATE knows which layout
            // it writes.
            var rid = (dstIdent as IOperand).Type.Rid;
            IIdent f = PlusFragment.CreateConstantRef(TypeClass.UDInt, helper.IdentManager, (int)rid, "map_id");

            // WR_DATE writes the constant e into the destination; e and f end their lifetime after
            // this statement.
            var s = helper.Generates(PlusOperator.WR_DATE, f, dstIdent, e);
            s.AddEndLifetime(e);
            s.AddEndLifetime(f);
            s.Cond = genEN;
            return s;
        }

        protected IPlusStatement InitOutputDTL(IInstructionGenerator helper, IIdent dstIdent, bool genEN)
        {
            // Every DTL member is set one by one; only the last statement is returned, the others
            // are only emitted by the generator.
            string sMemberName = "YEAR";
            int value = 1970;
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);

            sMemberName = "MONTH";
            value = 1;
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);

            sMemberName = "DAY";
            value = 1;
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);

            sMemberName = "WEEKDAY";
            // The weekday that belongs to the start date set just above.
            value = 5;
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);

            // Hour, minute, second and nanosecond all start at zero.
            value = 0;
            sMemberName = "HOUR";
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);
            sMemberName = "MINUTE";
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);
            sMemberName = "SECOND";
            InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);
            sMemberName = "NANOSECOND";
            return InitOutputDTLMember(helper, dstIdent, sMemberName, value, genEN);
        }

        protected IPlusStatement InitOutputDTLMember(IInstructionGenerator helper, IIdent dstIdent, string sMembername, int value, bool genEN)
        {
            var identInfo = helper.IdentInfo;
            IIdent member = identInfo.GetTempMemberAccess(dstIdent, sMembername);
            // The constant takes the unordered type of the member, so each member gets a constant
            // of its own width.
            TypeClass tc = identInfo.UnorderedTypeFromIdent(member);
            IIdent constRef = PlusFragment.CreateConstantRef(tc, helper.IdentManager, value, "");
            IPlusStatement setMember = helper.Generates(PlusOperator.ASSIGN, member, constRef);
            setMember.Types[0] = tc;
            setMember.Cond = genEN;
            setMember.AddEndLifetime(constRef);
            return setMember;
        }
    }
}
