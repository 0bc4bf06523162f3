/*
 * Generates implicit type-conversion statements around a function-diagram part. Inputs are
 * converted into temporaries before the part is used, and the part's result is converted from a
 * temporary into the real output operand afterwards by AfterFunction. Converter pairs come from a
 * static table keyed by TypeClass, and characters inside strings get extra get/set pair
 * statements. The EN/ENO state shared between calls (m_hasEN, m_hasENO, m_EnNF, m_EnoNF,
 * m_firstInputConvert, m_countOfGeneratedENOs) is set by InitEnEno or SetUpStorage, advanced by
 * every input conversion, used by AfterFunction, and cleared by FreeUsedNatives through
 * ResetInitState. The expected order per part is therefore setup, input conversions, output
 * conversion, then FreeUsedNatives.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl
{
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
    using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.PLInternal.BlockLogic.Impl.FLD;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.LanguagePlatform.BlockLogic.Interface;
    using Siemens.Welrator.PlcLanguages.BasicTypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Implicit variant of the conversion helper: it supplies the implicit converter table to the
    /// base class and adds the EN/ENO bookkeeping that brackets each generated conversion
    /// statement.
    /// </summary>
    internal class ImplicitConvertHelper : ConvertHelperBase, IImplicitConvertHelper, IConvertHelperBase
    {
        /// <summary>
        /// The caller's real output operand when the part's result must first go to a temporary. It
        /// is null when the output needs no conversion. SetUpStorage sets it, AfterFunction may
        /// swap it for a char-typed temporary, and ResetInitState clears it.
        /// </summary>
        protected IOperand m_actualOutput;

        /// <summary>
        /// Last output conversion statement built by AfterFunction, or null after a reset.
        /// </summary>
        private IPlusStatement m_OutputConvertStatement;

        /// <summary>
        /// Pool of temporaries tied to this helper, used for both input and output storage;
        /// ResetInitState replaces it so each part starts with an empty pool.
        /// </summary>
        private ReusableTemps m_reuseableTemps;

        public IPlusStatement OutputConvertStatement
        {
            get
            {
                return this.m_OutputConvertStatement;
            }
        }

        /// <summary>
        /// Returns the shared table from ImplicitConvertTable on every access; GetMyTable and the
        /// Cast XLS accessor hand out this same object.
        /// </summary>
        public IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ConvertersByTypes
        {
            get
            {
                return ImplicitConvertTable.GetTable();
            }
        }

        public ImplicitConvertHelper(IConvertHelperBaseDependency dependency, IPlusStatementCompiler compiler, TypeClass destTyp) :
            base(dependency, compiler, destTyp)
        {
            this.m_reuseableTemps = new ReusableTemps(this);
        }

        public ImplicitConvertHelper(IConvertHelperBaseDependency dependency) :
            base(dependency)
        {
        }

        /// <summary>
        /// Exposes the base pair lookup through the IConvertInfo interface; the result can be null
        /// when the table has no entry, as the null checks in AfterFunction show.
        /// </summary>
        public IConvertInfo GetPairInfo(TypeClass sType, TypeClass dType)
        {
            return base.GetPairConverter(sType, dType);
        }

        /// \brief Get the Cast XLS specific Conversion logic implementation table. 
        /// 
        /// \returns A IConvertiblePairFactory table with all Cast XLS specific conversion factory definitions
        public IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetCastXlsImplicitConversionImplementationTable()
        {
            return this.ConvertersByTypes;
        }

        /// <summary>
        /// Gives the base class the implicit table, so base.GetPairConverter resolves against it.
        /// </summary>
        protected override IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetMyTable()
        {
            return ConvertersByTypes;
        }

        /// <summary>
        /// Frees the temporary natives up to lastStatement, then clears all per-part state; without
        /// the reset, EN/ENO stores and the first-conversion flag would carry over into the next
        /// part.
        /// </summary>
        public override void FreeUsedNatives(IPlusStatement lastStatement)
        {
            base.m_CompilerTempIdentProvider.FreeUsedNatives(lastStatement);
            this.ResetInitState();
        }

        /// <summary>
        /// Emits the output-side conversion after the part's operation. When the output needs
        /// conversion, the pair runs from this helper's Type to the output's type. For a character
        /// inside a string, the value is placed into the string with SSetCharInStringPair, after a
        /// char-typed temporary when a type conversion precedes it. The result is the last
        /// statement generated, or null, in which case the callback gets a no-convert notice.
        /// </summary>
        public IPlusStatement AfterFunction(IFLDPartConnection outCon, AfterConvertCallback afterConvertCallback)
        {
            IPlusStatement gen = null;
            bool canFail = false;
            IConvertiblePair pairConvert = null;
            bool outNeeds = this.OutputNeedsConversion(this.m_actualOutput, BlockLogicError.Implicit_Convert_Needed, outCon.Part);
            bool charInStr = IdentInfo.IsCharInString(this.m_actualOutput);
            TypeClass char1Type = TypeClass.Voi;
            // Keeps the original output operand, because m_actualOutput may be replaced by a
            // temporary below; the set-char pair writes into this original.
            IIdent outputStorage = this.m_actualOutput;
            if (outNeeds)
            {
                char1Type = this.m_actualOutput.Type.TypeClass;
                if (charInStr)
                {
                    // With both a type conversion and a char-in-string target, the conversion
                    // first writes into a temporary of the char's type; the string element is set
                    // from it later in the char branch.
                    this.m_actualOutput = this.GetTemp(char1Type, false) as IOperand;
                }
                TypeClass destinationConvertType = this.Type;
                // Source is the helper's own Type, in which the part's result was computed, and
                // destination is the output's type, whatever the local variable's name says.
                pairConvert = this.GetPairConverter(destinationConvertType, char1Type);
                if (pairConvert != null)
                {
                    // canFail later decides whether this conversion gets an ENO flag.
                    canFail = pairConvert.CanFail();
                }
            }
            else if (charInStr)
            {
                char1Type = this.m_actualOutput.Type.TypeClass;
            }

            int outConElementId = outCon.GetLanguageElementId();

            // Saves ENO and restores EN only when an output-side statement follows (type
            // conversion or char placement); with neither, the call ends with an AND or nothing,
            // depending on the stores present.
            this.StoreEnoRestoreEn(outNeeds || charInStr, outConElementId);

            IIdent tmpOutIdent = null;
            if (outNeeds)
            {
                if (pairConvert != null)
                {
                    // For an SSetPair, a separate statement setting the target length to one is
                    // emitted first, conditioned on EN and never producing ENO; it is not
                    // returned.
                    if (pairConvert is SSetPair)
                    {
                        IPlusStatement st = (pairConvert as SSetPair).GenerateSetLenToOne(this, base.m_CompilerTempIdentProvider, this.m_actualOutput, outConElementId);
                        st.Cond = this.m_hasEN;
                        st.Eno = false;
                    }

                    // The pooled output temporary that SetUpStorage handed the part, now the
                    // source of the conversion.
                    tmpOutIdent = this.GetOutputStorage();
                    gen = this.GeneratePairConvert(outCon, tmpOutIdent, this.m_actualOutput, pairConvert, afterConvertCallback);
                }
                gen.Cond = this.m_hasEN;
                // ENO is flagged only for a conversion that can fail, with ENO not disabled and
                // wired, and never for DTToTOD; each flagged statement increments the counter that
                // AndEno checks.
                gen.Eno = canFail && !m_disableENO && this.m_hasENO && gen.Operation != PlusOperator.DTToTOD;
                if (gen.Eno)
                {
                    ++this.m_countOfGeneratedENOs;
                }
                this.m_OutputConvertStatement = gen;

                // With an ENO store present, a failing conversion merges its result into the store
                // again (notLastStatement is charInStr). A non-failing one with an EN store and no
                // char step instead restores the store through UpdateNF, and that statement
                // becomes the returned one.
                if (this.m_EnoNF != null)
                {
                    if (canFail)
                    {
                        this.StoreEnoRestoreEn(charInStr, false, outConElementId);
                    }
                    else if (this.m_EnNF != null && !charInStr)
                    {
                        gen = this.CreateImplicitInstructionGenerator(outConElementId).Generates(PlusOperator.UpdateNF, this.m_EnoNF);
                    }
                }
            }
            if (charInStr)
            {
                // The source for placing the char is the char temporary from the conversion above,
                // or, when no conversion ran, the output temporary the part wrote to.
                tmpOutIdent = this.m_actualOutput;
                if (!outNeeds)
                {
                    tmpOutIdent = this.GetOutputStorage();
                }
                // Source and destination types are both the char type, so this pair only places
                // the value into the string without changing its type.
                ConvertiblePair pair = new SSetCharInStringPair(this.ConvertiblePairDependency, char1Type, char1Type);
                try
                {
                    // The placement gets ENO whenever ENO is wired and not disabled, independent
                    // of canFail.
                    bool enoGen = !this.m_disableENO &&
                                  this.m_hasENO;
                    gen = pair.Generate(this.CreateImplicitInstructionGenerator(outConElementId), tmpOutIdent, outputStorage, this.m_hasEN,
                        enoGen);

                    gen.Cond = this.m_hasEN;
                    gen.Eno = enoGen;
                    if (gen.Eno)
                    {
                        ++this.m_countOfGeneratedENOs;
                    }

                    // Clearing charInStr makes the next call the final one: with an ENO store and
                    // m_firstInputConvert already false it only emits the AND, and it never
                    // restores EN.
                    charInStr = false;

                    this.StoreEnoRestoreEn(charInStr, false, outConElementId);

                    if (afterConvertCallback != null)
                    {
                        afterConvertCallback.Invoke(ConvertCallbackData.ForConvert(pair, tmpOutIdent, outputStorage, gen));
                    }
                }
                catch (Exception e)
                {
                    // The exception is traced and rethrown with its original stack.
                    Trace.WriteLine(e.ToString());
                    throw;
                }
            }
            // When nothing was generated, the callback still learns where the value ended up: the
            // temporary if one was chosen, otherwise the actual output.
            if (afterConvertCallback != null && gen == null)
            {
                afterConvertCallback.Invoke(ConvertCallbackData.ForNoConvert(tmpOutIdent ?? this.m_actualOutput, this.m_actualOutput));
            }
            return gen;
        }

        /// <summary>
        /// Restores every per-part field to its starting value. m_firstInputConvert becomes true
        /// again, so the next part's first failing conversion saves ENO instead of merging into it.
        /// Virtual so derived helpers can reset more.
        /// </summary>
        protected virtual void ResetInitState()
        {
            this.m_EnNF = null;
            this.m_EnoNF = null;
            this.m_hasEN = false;
            this.m_hasENO = false;
            this.m_storedEnAlready = false;
            base.m_firstInputConvert = true;
            this.m_reuseableTemps = new ReusableTemps(this);
            this.m_actualOutput = null;
            this.m_OutputConvertStatement = null;
            this.m_countOfGeneratedENOs = 0;
        }

        /// <summary>
        /// Looks up the EN and ENO pins of the part; a pin that does not exist leaves its
        /// connection null, which InitEnEno treats as not wired.
        /// </summary>
        public void SetUpStorage(IFLDPart part, IOperand outOperand, out IIdent tempOutIdent, BlockLogicError failMessage, bool outConvertNeeded = true)
        {
            IFLDPartConnection enCon;
            part.AccessHelper.TryGetConnection(PinNames.EN, out enCon);
            IFLDPartConnection enoCon;
            part.AccessHelper.TryGetConnection(PinNames.ENO, out enoCon);
            this.SetUpStorage(enCon, enoCon, outOperand, out tempOutIdent, failMessage, part, outConvertNeeded);
        }

        /// <summary>
        /// Defaults the error to Implicit_Convert_Needed and always checks whether the output needs
        /// conversion.
        /// </summary>
        public void SetUpStorage(IFLDPart part, IOperand outOperand, out IIdent tempOutIdent)
        {
            this.SetUpStorage(part, outOperand, out tempOutIdent, BlockLogicError.Implicit_Convert_Needed);
        }

        /// <summary>
        /// Chooses where the part writes its result. tempOutIdent is outOperand itself unless a
        /// conversion is needed or the output is a char in a string of the helper's type. In those
        /// cases it is a pooled output temporary, and m_actualOutput remembers the real operand for
        /// AfterFunction. An ENO store is allocated when ENO is wired.
        /// </summary>
        public void SetUpStorage(IFLDPartConnection enCon, IFLDWireConnection enoCon, IOperand outOperand, out IIdent tempOutIdent, BlockLogicError failMessage, IFLDPart part, bool outConvertNeeded = true)
        {
            this.InitEnEno(enCon, enoCon, part);

            tempOutIdent = outOperand;

            if (outOperand != null)
            {
                if (outConvertNeeded && this.OutputNeedsConversion(outOperand, failMessage, part))
                {
                    tempOutIdent = this.GetOutputStorage();
                    this.m_actualOutput = outOperand;
                    if (this.m_hasENO)
                    {
                        this.m_EnoNF = this.GetNF();
                    }
                }
                // A char inside a string whose type already equals the helper's Type still gets a
                // temporary, so that AfterFunction can place the value with the set-char pair.
                if (IdentInfo.IsCharInString(outOperand) && outOperand.Type.TypeClass == this.Type)
                {
                    tempOutIdent = this.GetOutputStorage();
                    this.m_actualOutput = outOperand;
                    // The null check keeps a store allocated by the conversion branch above
                    // instead of allocating a second one.
                    if (this.m_hasENO && this.m_EnoNF == null)
                    {
                        this.m_EnoNF = this.GetNF();
                    }
                }
            }

            // Runs after m_actualOutput is set, because the output-side EN store depends on a
            // pending output conversion.
            this.StoreEnIfNeededForOutputConvert(enCon);
        }

        /// <summary>
        /// EN is stored at most once per part, and only when EN and ENO are both active and ENO is
        /// not disabled; m_storedEnAlready keeps repeated input conversions from storing it again.
        /// </summary>
        private void StoreEnIfNeededForInputConvert(IFLDPartConnection enCon)
        {
            if (this.m_hasEN && this.m_hasENO && !this.m_disableENO && !this.m_storedEnAlready)
            {
                AssignEnNF(enCon);
            }
        }

        /// <summary>
        /// Same rule as for inputs, plus a pending output conversion is required.
        /// </summary>
        private void StoreEnIfNeededForOutputConvert(IFLDPartConnection enCon)
        {
            if (this.m_actualOutput != null && this.m_hasEN && this.m_hasENO && !this.m_disableENO && !this.m_storedEnAlready)
            {
                AssignEnNF(enCon);
            }
        }

        /// <summary>
        /// Reuses the wire's native ident as the EN store when the pin is not negated and the wire
        /// already references an INativeIdent. A negated pin sees the inverse of the wire, so then
        /// a fresh store is allocated and filled with an UpdateENO statement.
        /// </summary>
        private void AssignEnNF(IFLDPartConnection enCon)
        {
            bool wireInUse = !enCon.Negated &&
                              enCon.Wire.PlusGeneratorWireData().Reference != null &&
                              enCon.Wire.PlusGeneratorWireData().Reference.Ident is INativeIdent;
            if (wireInUse)
            {
                this.m_EnNF = enCon.Wire.PlusGeneratorWireData().Reference.Ident;
            }
            else
            {
                this.m_EnNF = this.GetNF();
                this.CreateImplicitInstructionGenerator(enCon.GetLanguageElementId()).Generates(PlusOperator.UpdateENO, this.m_EnNF);
            }
            this.m_storedEnAlready = true;
        }

        public void InitEnEno(IFLDWireConnection enCon, IFLDWireConnection enoCon, IFLDPart part)
        {
            this.m_disableENO = part.DisableENO;

            // A wire counts only if it joins at least two connections and lies on a code layer; a
            // dangling wire with one connection gives false.
            this.m_hasEN = enCon != null && enCon.Wire != null && enCon.Wire.AccessHelper.ConnectionCount >= 2 && enCon.Wire.Layer.IsLayerCode;
            this.m_hasENO = enoCon != null && enoCon.Wire != null && enoCon.Wire.AccessHelper.ConnectionCount >= 2 && enoCon.Wire.Layer.IsLayerCode;

            IFLDEnBoxGate enBoxGate = part.Gate as IFLDEnBoxGate;
            if (enBoxGate != null)
            {
                // Gates that always set ENO force it on even without a wired ENO, but DisableENO
                // still wins on the next line.
                this.m_hasENO |= enBoxGate.AlwaysSetEno();
            }

            this.m_hasENO &= !this.m_disableENO;
        }

        /// <summary>
        /// Overload for callers that already know the EN/ENO flags; stores are allocated up front
        /// only for conversions that can fail.
        /// </summary>
        public void InitEnEno(bool hasEN, bool hasENO, IFLDPart part, bool canFail)
        {
            this.m_disableENO = part.DisableENO;
            this.m_hasEN = hasEN;

            if (canFail && this.m_hasEN)
            {
                this.m_EnNF = this.GetNF();
            }

            this.m_hasENO = hasENO;
            this.m_hasENO &= !this.m_disableENO;
            if (canFail && this.m_hasENO)
            {
                this.m_EnoNF = this.GetNF();
            }
        }

        /// <summary>
        /// Takes the EN/ENO flags and stores from the caller instead of deriving them from pins. It
        /// does not call InitEnEno, so m_disableENO keeps its previous value.
        /// </summary>
        public void SetUpStorage(bool genEn, bool genEno, IIdent enNF, IIdent enoNF, IOperand outOperand, out IIdent tempOutIdent, BlockLogicError failMessage, IFLDPart part)
        {
            m_hasEN = genEn;
            m_hasENO = genEno;

            tempOutIdent = outOperand;

            if (outOperand != null && this.OutputNeedsConversion(outOperand, failMessage, part))
            {
                tempOutIdent = this.GetOutputStorage();
                this.m_actualOutput = outOperand;
            }

            // The supplied ENO store is taken only when genEno is true; otherwise m_EnoNF keeps
            // its current value.
            if (genEno)
            {
                this.m_EnoNF = enoNF;
            }

            if (genEno)
            {
                this.m_EnNF = enNF;
            }
        }

        /// <summary>
        /// Brackets a conversion statement with ENO saving and EN restoring. With both stores and
        /// more statements to follow, the first conversion saves ENO and restores EN, and later
        /// ones merge. With only an ENO store it saves first, merges while statements follow, and
        /// ANDs at the last one. With only an EN store it restores EN while statements follow.
        /// Returns the last statement generated, or null.
        /// </summary>
        public IPlusStatement StoreEnoRestoreEn(bool notLastStatement, bool firstInputConvert, int languageElement)
        {
            IInstructionGenerator gen = this.CreateImplicitInstructionGenerator(languageElement);

            IPlusStatement st = null;
            if (this.m_EnoNF != null && this.m_EnNF != null && notLastStatement)
            {
                if (firstInputConvert)
                {
                    // From language level 2, one combined operator does both steps; lower levels
                    // emit separate statements, and st keeps the last of them.
                    if(this.LanguageLevel >= 2)
                    {
                        st = gen.Generates(PlusOperator.NF_Swap, this.m_EnoNF, this.m_EnNF); // ENO := NF_OLD; NF := EN
                    }
                    else
                    {
                        st = gen.Generates(PlusOperator.UpdateENO, this.m_EnoNF); // ENO := NF_OLD                     
                        st = gen.Generates(PlusOperator.UpdateNF, this.m_EnNF);    // NF  := EN
                    }                    
                    // Cleared so every later call for this part takes the merging path.
                    this.m_firstInputConvert = false;
                }
                else
                {
                    if (this.LanguageLevel >= 2)
                    {
                        st = gen.Generates(PlusOperator.NF_OrBin, this.m_EnoNF, this.m_EnoNF, this.m_EnNF); // ENO := NF_OLD || ENO_OLD; NF := NF_OLD || EN
                    }
                    else
                    {
                        st = gen.Generates(PlusOperator.And, this.m_EnoNF);     // ENO := NF_OLD || ENO_OLD
                        st = gen.Generates(PlusOperator.UpdateENO, this.m_EnoNF);   // ENO := NF_OLD
                        st = gen.Generates(PlusOperator.UpdateNF, this.m_EnNF);    // NF := NF_OLD || EN
                    }
                }
            }
            else
            {
                // Example: ENO store set, no EN store, firstInputConvert false and
                // notLastStatement false give exactly one And statement.
                if (this.m_EnoNF != null)
                {
                    if (firstInputConvert)
                    {
                        st = gen.Generates(PlusOperator.UpdateENO, this.m_EnoNF);   // ENO := NF_OLD
                        m_firstInputConvert = false;
                    }
                    else if (notLastStatement)
                    {
                        if (this.LanguageLevel >= 2)
                        {
                            st = gen.Generates(PlusOperator.OrBin, this.m_EnoNF, this.m_EnoNF); // ENO := NF_OLD || ENO_OLD                                       
                        }
                        else
                        {
                            st = gen.Generates(PlusOperator.And, this.m_EnoNF);     // ENO := NF_OLD || ENO_OLD
                            st = gen.Generates(PlusOperator.UpdateENO, this.m_EnoNF);   // ENO := NF_OLD
                        }
                    }
                    else
                    {
                        st = gen.Generates(PlusOperator.And, this.m_EnoNF);     // ENO := NF_OLD || ENO_OLD
                    }
                }
                // This branch is reached with an EN store only when no ENO store exists or no
                // statement follows; in the latter case EN is not restored.
                if (this.m_EnNF != null && notLastStatement)
                {
                    st = gen.Generates(PlusOperator.UpdateNF, this.m_EnNF);    // NF  := EN
                }
            }

            return st;
        }

        /// <summary>
        /// Uses the current first-conversion flag, so callers need not track it.
        /// </summary>
        public IPlusStatement StoreEnoRestoreEn(bool notLastStatement, int languageElementId)
        {
            return this.StoreEnoRestoreEn(notLastStatement, this.m_firstInputConvert, languageElementId);
        }

        /// <summary>
        /// Writes the saved ENO back through UpdateNF; returns null when no ENO store exists.
        /// </summary>
        public IPlusStatement RestoreEno(int languageElementId)
        {
            IPlusStatement st = null;
            if (this.m_EnoNF != null)
            {
                st = this.CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.UpdateNF, this.m_EnoNF);
            }
            return st;
        }

        /// <summary>
        /// ANDs the ENO store only when at least one statement of this part was flagged with ENO;
        /// otherwise returns null.
        /// </summary>
        public IPlusStatement AndEno(int languageElementId)
        {
            IPlusStatement st = null;
            if (this.m_EnoNF != null && this.m_countOfGeneratedENOs > 0)
            {
                st = this.CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.And, this.m_EnoNF);
            }
            return st;
        }

        /// <summary>
        /// Delegates to the per-part pool, which ResetInitState replaces.
        /// </summary>
        public IIdent GetOutputStorage()
        {
            return this.m_reuseableTemps.GetOutputStorage();
        }

        /// <summary>
        /// Converts srcIdent into dstIdent with the pair for sTyp to dTyp. EN/ENO are re-derived
        /// from the part's pins on every call, and a pin connection that is not an
        /// IFLDWireConnection counts as not wired. An ENO-flagged result increments the ENO
        /// counter.
        /// </summary>
        public override IPlusStatement Generate(IFLDPartConnection con, TypeClass sTyp, TypeClass dTyp, IIdent srcIdent, IIdent dstIdent, AfterConvertCallback afterConvertCallback)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }
            IPlusStatement gen = null;

            IConvertiblePair pair = base.GetPairConverter(sTyp, dTyp);
            if (pair != null)
            {
                this.InitEnEno(con.Part.AccessHelper.GetConnection(PinNames.EN) as IFLDWireConnection,
                               con.Part.AccessHelper.GetConnection(PinNames.ENO) as IFLDWireConnection,
                               con.Part);
                gen = this.GeneratePairConvert(con, srcIdent, dstIdent, pair, afterConvertCallback);
                if(gen.Eno)
                {
                    ++this.m_countOfGeneratedENOs;
                }
            }

            con.Part.GateFacade.ConvertOperandTypes(gen);

            return gen;
        }

        /// <summary>
        /// Output conversion from the helper's Type to outputType, with inIdent as source and
        /// outOperand as destination.
        /// </summary>
        public IPlusStatement ConvertOutput(IFLDPartConnection convertConnection, IOperand outOperand, TypeClass outputType, IIdent inIdent, AfterConvertCallback afterConvertCallback)
        {
            return this.Generate(convertConnection, this.Type, outputType, inIdent, outOperand, afterConvertCallback);
        }

        /// <summary>
        /// Core of input conversion. It returns null without a statement for a castable constant, a
        /// MoveCastPair, or types castable without a converter, and reports a compile error when a
        /// non-constant has no converter. Otherwise it writes the conversion into externalTemp or
        /// new input storage, points newInput at it, and for failing conversions with ENO emits the
        /// ENO save or merge when genEnoLogic is set.
        /// </summary>
        IPlusStatement ConvertWithPair(IFLDPart part, IIdent input, TypeClass desiredType,
                                             BlockLogicError failMessage, ref IIdent newInput, bool reuseExisting,
                                             IFLDPartConnection convertConnection, AfterConvertCallback convertCallback, bool genEnoLogic,
                                             IOperand inOpd, IsCastableLanguageSpecificCallback languageSpecificCallback, ref TypeClass inTyp,
                                             IConvertiblePair pairCvtr, IIdent externalTemp = null)
        {
            IPlusStatement st = null;

            // A string constant of exactly one character that is not user- or type-qualified is
            // treated as Char, so a Char converter can be used when the string type has none.
            if (pairCvtr == null && IsStringConstantWithSingleChar(inOpd) && !IsUserOrTypeQualifiedConstant(inOpd))
            {
                inTyp = TypeClass.Char;
                pairCvtr = this.GetPairConverter(inTyp, desiredType);
            }

            // Voi and Inv cannot be converted and abort generation.
            if (inTyp == TypeClass.Voi || inTyp == TypeClass.Inv)
            {
                throw new PlusGeneratorException("The input type in CompilerConvertHelper.ConvertInIfNeeded is invalid.");
            }
            if (desiredType == TypeClass.Voi || desiredType == TypeClass.Inv)
            {
                throw new PlusGeneratorException("The desiredType in CompilerConvertHelper.ConvertInIfNeeded is invalid.");
            }

            // A castable constant needs no statement; the callback still receives the pair with
            // the input as both source and target.
            if (IsCastableConstant(languageSpecificCallback, inOpd, desiredType))
            {
                if (convertCallback != null)
                {
                    convertCallback.Invoke(ConvertCallbackData.ForImplicitConvertable(pairCvtr, input, input));
                }
                return st;
            }

            if (pairCvtr is MoveCastPair)
            {
                return st; //no need for move cast
            }

            // Without a converter, types that are directly castable need no statement either.
            if (pairCvtr == null && IdentInfo.IsTypeCastable(inTyp, desiredType))
                return st;

            if (pairCvtr != null)
            {
                // An external temporary, such as the one HandleCharInStr returns, lets the char
                // extraction and this conversion share storage.
                IIdent newTemp = externalTemp;
                if (newTemp == null)
                {
                    try
                    {
                        newTemp = GetInputStorage(reuseExisting, desiredType);
                    }
                    catch (Exception)
                    {
                        // Any failure to get storage is reported as a compile error and then
                        // raised as NetException; the original exception is not kept.
                        GenCompileError(part, inTyp, BlockLogicError.Not_Enough_Slots_For_Implicit_Convert, desiredType);
                        throw new NetException("not enough slots for implicit convert");
                    }
                }
                IFLDPartConnection enCon;
                part.AccessHelper.TryGetConnection(PinNames.EN, out enCon);
                this.StoreEnIfNeededForInputConvert(enCon);
                try
                {
                    bool hasEN = this.m_hasEN;
                    bool hasENO = this.m_hasENO && !m_disableENO;
                    // Marked as first input only while no conversion has run yet and the part has
                    // no EN.
                    bool isFirstInput = this.m_firstInputConvert && !this.m_hasEN;
                    st = pairCvtr.GenerateForFlg(this, this.IdentManager, inTyp, desiredType, convertConnection, input, newTemp, hasEN, hasENO, isFirstInput);
                    if (convertCallback != null)
                    {
                        convertCallback.Invoke(ConvertCallbackData.ForConvert(pairCvtr, input, newTemp, st));
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                    throw;
                }
                newInput = newTemp;
                // Only failing conversions with ENO count towards AndEno; with genEnoLogic false
                // the caller must emit the ENO save or merge itself.
                if (pairCvtr.CanFail() && this.m_hasENO)
                {
                    this.m_countOfGeneratedENOs++;
                    if (genEnoLogic)
                    {
                        if (this.m_EnoNF == null)
                        {
                            this.m_EnoNF = this.GetNF();
                        }
                        IInstructionGenerator gen = this.CreateImplicitInstructionGenerator(convertConnection.GetLanguageElementId());
                        // The first failing conversion saves ENO, and restores EN when an EN store
                        // exists; every later one ORs its result into the ENO store. This path
                        // uses the combined operators at every language level.
                        if (this.m_firstInputConvert)
                        {
                            this.m_firstInputConvert = false;
                            if (this.m_EnNF != null)
                            {
                                //ENO := NF_OLD; NF := EN
                                gen.Generates(PlusOperator.NF_Swap, this.m_EnoNF, this.m_EnNF);
                            }
                            else
                            {
                                //ENO := NF_OLD
                                gen.Generates(PlusOperator.UpdateENO, this.m_EnoNF);
                            }
                        }
                        else
                        {
                            if (this.m_EnNF != null)
                            {
                                //ENO := NF_OLD || ENO_OLD; NF := NF_OLD || EN
                                gen.Generates(PlusOperator.NF_OrBin, this.m_EnoNF, this.m_EnoNF, this.m_EnNF);
                            }
                            else
                            {
                                //ENO := NF_OLD || ENO_OLD
                                gen.Generates(PlusOperator.OrBin, this.m_EnoNF, this.m_EnoNF);
                            }
                        }
                    }
                }
            }
            else if ((inOpd as IConstant) == null)
            {
                // No converter for a non-constant input: the error is reported, and st stays null.
                GenCompileError(part, inTyp, failMessage, desiredType);
            }

            return st;
        }

        /// <summary>
        /// Runs char extraction first, then a type conversion only when implicit conversion is
        /// enabled, the input is an operand of another type, the target is not Str, and the input
        /// is not a native ident. The conversion reads from newInput, the extracted temporary when
        /// one was made, but takes its source type from the original operand.
        /// </summary>
        public IPlusStatement ConvertIfNeeded(IFLDPartConnection convertConnection, IIdent input, TypeClass desiredType,
                                                     BlockLogicError failMessage, out IIdent newInput, bool reuseExisting,
                                                     AfterConvertCallback convertCallback, bool genEnoLogic = true)
        {
            if (convertConnection == null) { throw new ArgumentNullException("convertConnection"); }
            // newInput defaults to the input, so callers receive the original when nothing is
            // converted.
            newInput = input;

            // Get the input operand
            IOperand inOpd = input as IOperand;

            IIdent tempIdent;
            IPlusStatement st = this.HandleCharInStr(convertConnection.Part, input, desiredType, failMessage, ref newInput,
                                                    false, convertConnection, convertCallback, genEnoLogic, inOpd, out tempIdent);

            IPlusStatement gen = st;
            if (FLDUnitCompilerImplHelper.ImplicitConvertEnabled && inOpd != null && inOpd.Type.TypeClass != desiredType &&
                 desiredType != TypeClass.Str && !(input is INativeIdent))
            {
                // Get type of input operand
                TypeClass inTyp = inOpd.Type.TypeClass;

                IConvertiblePair pairCvtr = this.GetPairConverter(inTyp, desiredType);
                gen = ConvertWithPair(convertConnection.Part, newInput, desiredType, failMessage, ref newInput,
                                      reuseExisting, convertConnection, convertCallback, genEnoLogic,
                                      inOpd, this.m_IsCastableLanguageSpecificCallback, ref inTyp, pairCvtr, tempIdent);
            }
            else
            {
                if (convertCallback != null)
                {
                    convertCallback.Invoke(ConvertCallbackData.ForNoConvert(input, newInput));
                }
            }
            // When extraction and conversion both produced statements, the conversion ends the
            // lifetime of the extraction's first operand, except for INT_PARAM2OUT or when the
            // conversion's first two operands are the same ident.
            if (st != null && gen != null && gen != st && gen.Operation != PlusOperator.INT_PARAM2OUT
                && gen.Operands[0].Operand != gen.Operands[1].Operand)
            {
                gen.AddEndLifetime(st.Operands[0].Operand);
            }
            return gen;
        }

        /// <summary>
        /// Extracts a char from a string into a temporary with SGetCharInStringPair; returns null
        /// for any other input. When the char's unordered type matches the desired type, extraction
        /// targets the desired type directly and its temporary is returned in reusabletemp, so the
        /// following conversion can write into the same ident.
        /// </summary>
        private IPlusStatement HandleCharInStr(IFLDPart part, IIdent input, TypeClass desiredType, BlockLogicError failMessage,
                                                          ref IIdent newInput, bool reuseExisting, IFLDPartConnection convertConnection,
                                                          AfterConvertCallback convertCallback, bool genEnoLogic, IOperand inOpd,
                                                          out IIdent reusabletemp)
        {
            IPlusStatement st = null;
            reusabletemp = null;
            if (IdentInfo.IsCharInString(input))
            {
                TypeClass inTyp = (input as IOperand).Type.TypeClass;
                TypeClass charType = inTyp;
                bool charAndDesiredTypeMatch = IdentInfo.UnorderedTypeFromType(desiredType) == IdentInfo.UnorderedTypeFromType(inTyp);
                if (charAndDesiredTypeMatch)
                {
                    charType = desiredType;
                }
                IConvertiblePair pair = new SGetCharInStringPair(this.ConvertiblePairDependency, inTyp, inTyp);
                st = ConvertWithPair(part, input, charType, failMessage, ref newInput,
                                                  reuseExisting, convertConnection, convertCallback, genEnoLogic,
                                                  inOpd, this.m_IsCastableLanguageSpecificCallback, ref inTyp, pair);
                if (charAndDesiredTypeMatch)
                {
                    reusabletemp = st.Operands[0].Operand;
                }
            }

            return st;
        }

        /// <summary>
        /// Slot-based input conversion into the slot's storage. A char in a string is extracted
        /// first: into slot storage of the helper's Type when the unordered types match, otherwise
        /// into a separate temporary whose lifetime ends at the final statement. The value then
        /// goes through the pair from the operand's type to the helper's Type, unless there is no
        /// pair, it is a MoveCastPair, or the input is a castable constant.
        /// </summary>
        public IPlusStatement ConvertIfNeeded(IFLDPartConnection convertConnection, IIdent inIdent, BlockLogicError failMessage, out IIdent tmpIdent, int slotIndex0Based, AfterConvertCallback convertCallback)
        {
            IPlusStatement st = null;
            tmpIdent = inIdent;
            IIdent originalInIdent = inIdent;

            // Get the input operand
            IOperand inOpd = inIdent as IOperand;

            bool storeEnNeeded = false;
            if (IdentInfo.IsCharInString(inIdent))
            {
                IIdent st1outTemp = null;
                TypeClass stringType = (inIdent as IOperand).Type.TypeClass;
                if (IdentInfo.UnorderedTypeFromType(this.Type) == IdentInfo.UnorderedTypeFromType(stringType))
                {
                    st1outTemp = this.GetInputStorage(slotIndex0Based, this.Type);
                }
                else
                {
                    st1outTemp = this.GetTemp(stringType, false);
                    storeEnNeeded = true;
                }
                originalInIdent = st1outTemp;
                tmpIdent = st1outTemp;
                IConvertiblePair pair = new SGetCharInStringPair(this.ConvertiblePairDependency, stringType, stringType);
                IFLDPartConnection enCon = convertConnection.Part.AccessHelper.GetConnection(PinNames.EN) as IFLDPartConnection;
                this.StoreEnIfNeededForInputConvert(enCon);
                st = this.GeneratePairConvert(convertConnection, inIdent, st1outTemp, pair, convertCallback);
                // The extraction is always treated as able to fail, so it gets the ENO save or
                // merge whenever ENO is wired.
                GenInputEnEnoLogic(st, true, convertConnection.Part.UId);
            }
            // The source type comes from the original operand, not from the extracted temporary.
            TypeClass inType = inOpd.Type.TypeClass;
            IConvertiblePair pairCvtr = this.GetPairConverter(inType, this.Type);
            if (pairCvtr != null && !(pairCvtr is MoveCastPair))
            {
                TypeClass destinationConvertType = pairCvtr.DestType;
                // A castable constant returns early; the result is then the extraction statement,
                // or null without one.
                if (this.IsCastableConstant(this.m_IsCastableLanguageSpecificCallback, inOpd, destinationConvertType))
                {
                    return st;
                }
                try
                {
                    tmpIdent = this.GetInputStorage(slotIndex0Based, this.Type);
                }
                catch (Exception)
                {
                    GenCompileError(convertConnection.Part, pairCvtr.DestType, BlockLogicError.Not_Enough_Slots_For_Implicit_Convert, pairCvtr.DestType);
                    throw new NetException("not enough slots for implicit convert");
                }
                IFLDPartConnection enCon;
                if (convertConnection.Part.AccessHelper.TryGetConnection(PinNames.EN, out enCon))
                {
                    this.StoreEnIfNeededForInputConvert(enCon);
                }

                st = this.GeneratePairConvert(convertConnection, originalInIdent, tmpIdent, pairCvtr, convertCallback);
                bool canFail = pairCvtr.CanFail();
                GenInputEnEnoLogic(st, canFail, convertConnection.GetLanguageElementId());
            }
            else
            {
                if (convertCallback != null)
                {
                    convertCallback.Invoke(ConvertCallbackData.ForNoConvert(inIdent, tmpIdent));
                }
            }
            // storeEnNeeded is set only when extraction used a separate temporary; that
            // temporary's lifetime ends at the returned statement.
            if (storeEnNeeded)
            {
                st.AddEndLifetime(originalInIdent);
            }
            return st;
        }

        /// <summary>
        /// Conditions st on EN. For a failing conversion with ENO it flags st, counts it, allocates
        /// the ENO store lazily, and emits the same first-or-merge sequence as ConvertWithPair.
        /// </summary>
        private void GenInputEnEnoLogic(IPlusStatement st, bool isCanFailConvert, int languageElementId)
        {
            st.Cond = this.m_hasEN;
            if (isCanFailConvert && this.m_hasENO)
            {
                st.Eno = true;
                this.m_countOfGeneratedENOs++;
                if (this.m_EnoNF == null)
                {
                    this.m_EnoNF = this.GetNF();
                }
                IInstructionGenerator gen = this.CreateImplicitInstructionGenerator(languageElementId);
                if (this.m_firstInputConvert)
                {
                    this.m_firstInputConvert = false;
                    if (this.m_EnNF != null)
                    {
                        //ENO := NF_OLD; NF := EN
                        gen.Generates(PlusOperator.NF_Swap, this.m_EnoNF, this.m_EnNF);
                    }
                    else
                    {
                        //ENO := NF_OLD
                        gen.Generates(PlusOperator.UpdateENO, this.m_EnoNF);
                    }
                }
                else
                {
                    if (this.m_EnNF != null)
                    {
                        //ENO := NF_OLD || ENO_OLD; NF := NF_OLD || EN
                        gen.Generates(PlusOperator.NF_OrBin, this.m_EnoNF, this.m_EnoNF, this.m_EnNF);
                    }
                    else
                    {
                        //ENO := NF_OLD || ENO_OLD
                        gen.Generates(PlusOperator.OrBin, this.m_EnoNF, this.m_EnoNF);
                    }
                }
            }
        }

        /// <summary>
        /// Emits the 24-hour check through the TOD pair; it is treated as having no EN for the
        /// part's first conversion without EN, and always for DTToTOD. Every check counts as one
        /// generated ENO.
        /// </summary>
        protected override void GenCheck24(IFLDPartConnection con, IIdent tmpIdent,
                                            IPlusStatement st, ITODPair todPair, int languageElementId)
        {
            bool hasNoEn = this.m_firstInputConvert && !this.m_hasEN;
            if (st.Operation == PlusOperator.DTToTOD)
            {
                hasNoEn = true;
            }
            todPair.Gen24hourCheck(this.CreateImplicitInstructionGenerator(languageElementId),
                            con.Net.Dependency.IdentManager, tmpIdent,
                            hasNoEn);
            ++this.m_countOfGeneratedENOs;
        }

        /// <summary>
        /// Same as the full overload, with the helper's Type as the desired type.
        /// </summary>
        public IPlusStatement ConvertIfNeeded(IFLDPartConnection convertConnection, IIdent input, BlockLogicError failMessage, out IIdent newInput, bool reuseExisting, AfterConvertCallback convertCallback, bool genEnoLogic = true)
        {
            return this.ConvertIfNeeded(convertConnection, input, Type, failMessage, out newInput, reuseExisting, convertCallback, genEnoLogic);
        }

        /// <summary>
        /// A desired type other than the helper's Type always gets a fresh temporary; otherwise the
        /// pool reuses a temporary or hands out a new input one, as reuseExisting chooses.
        /// </summary>
        private IIdent GetInputStorage(bool reuseExisting, TypeClass desiredType)
        {
            if (this.Type != desiredType)
            {
                // If input and output types don't match, we can't use reused temporaries
                return this.GetTemp(desiredType, true);
            }
            if (reuseExisting)
            {
                return this.m_reuseableTemps.ReuseTemp(true);
            }
            return this.m_reuseableTemps.GetNewInputTemp();
        }

        /// <summary>
        /// Slot-based variant: matching types reuse the temporary bound to the zero-based slot, and
        /// other types get a temporary from GetTemp called with false, unlike the true used above.
        /// </summary>
        private IIdent GetInputStorage(int slotIndex0Based, TypeClass desiredType)
        {
            if (this.Type != desiredType)
            {
                // If input and output types don't match, we can't use reused temporaries
                return this.GetTemp(desiredType, false);
            }
            return this.m_reuseableTemps.ReuseTempSlotBased(slotIndex0Based);
        }
    }
}
