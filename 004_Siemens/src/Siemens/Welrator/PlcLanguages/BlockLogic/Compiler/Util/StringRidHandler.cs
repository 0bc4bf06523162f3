namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Utilities.Internal.ExceptionSystem;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Provides functionalities for generating rid calculation sequences.
    /// </summary>
    internal class StringRidHandler : IStringRidHandler, IStringRidHandlerForFLD
    {
        /// <summary>
        /// Gets an instance of <see cref="ICompilerTempIdentProvider"/>.
        /// </summary>
        public ICompilerTempIdentProvider CompilerTempIdentProvider
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringRidHandler"/> class.
        /// </summary>
        /// <param name="compilerTempIdentProvider"> An instance of <see cref="ICompilerTempIdentProvider"/>.</param>
        public StringRidHandler(ICompilerTempIdentProvider compilerTempIdentProvider)
        {
            // The provider is required because both generation methods draw their temporaries from
            // it.
            if (compilerTempIdentProvider == null)
            {
                throw new ArgumentNullException(nameof(compilerTempIdentProvider));
            }

            this.CompilerTempIdentProvider = compilerTempIdentProvider;
        }

        /// <summary>
        /// Checks if an rid calculation sequence is needed for an operand.
        /// </summary>
        /// <param name="operand">The operand that should be checked.</param>
        /// <returns>True if an rid calculation sequence is needed for the operand, else false.</returns>
        public bool IsSequenceForRidCalculationNeeded(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }

            // Only STRING and WSTRING operands can ever need the sequence; every other type
            // returns false.
            if (operand.Type.TypeClass == TypeClass.STRING || operand.Type.TypeClass == TypeClass.WSTRING)
            {
                // The hidden sequence with 2 PLUS instructions is needed for:
                if (this.IsAccessDereferencedInLastLevel(operand) == true)
                {
                    // A string reached through a pointer or reference needs the sequence
                    // regardless of block class or section.
                    return true;
                }

                // If any link in this chain is null, blockClass has no value and all level-0
                // interface checks below are skipped, so the method returns false unless the
                // dereference check above already matched.
                var blockClass = operand.IdentManager?.ExternalContext?.ContextBL?.Blocktype;
                var interfaceAccess = operand as IInterfaceAccess;
                // The sequence is only considered for a direct interface member, meaning at most
                // one access object and not an element of an array.
                if (blockClass.HasValue && interfaceAccess != null && IsAccesOnLevel0(operand) == true && IsArrayMember(operand) == false)
                {
                    // IsSequenceForStringManipulationNeeded
                    if (blockClass is BlockClass.FC or BlockClass.FB or BlockClass.OB)
                    {
                        // For FC, FB and OB, every parameter section qualifies, but static and
                        // temp sections do not.
                        if (interfaceAccess.Section == Section.Input || interfaceAccess.Section == Section.Output || interfaceAccess.Section == Section.InOut || interfaceAccess.Section == Section.Return)
                        {
                            return true;
                        }
                    }

                    // IsSequenceForDeviceBlockWithStringAccessNeeded
                    if (blockClass is BlockClass.SFC or BlockClass.SFB)
                    {
                        // For SFC and SFB, only InOut parameters qualify.
                        if (interfaceAccess.Section == Section.InOut)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Generates an rid calculation sequence for an operand (the calculated rid will be generated into an newly generated target).
        /// </summary>
        /// <param name="nonVariantOperand">The nonVariant operand for which the rid calculation sequence should be generated.</param>
        /// <param name="con">The welrator FLD connection for which the PLUS-generation should be done.</param>
        /// <param name="frag">The welrator FLD plus fragment for which the PLUS-generation should be done.</param>
        /// <returns>An newly created target that should be linked to an FLD connection.</returns>
        public IIdent GenerateRidCalculationSequence(IReference nonVariantOperand, IFLDPartConnection con, IFLDPlusFragment frag)
        {
            if (nonVariantOperand == null)
            {
                throw new ArgumentNullException(nameof(nonVariantOperand));
            }

            if (con == null)
            {
                throw new ArgumentNullException(nameof(con));
            }

            if (frag == null)
            {
                throw new ArgumentNullException(nameof(frag));
            }

            // This is the first X:=RIDX(a); statement
            var operand = (IOperand)nonVariantOperand.Operand;
            var ridOperand = nonVariantOperand;
            // Both temporaries are keyed to the same UId but requested with different type
            // classes, DINT here and UDINT below, so the RIDX result and the final sum stay
            // separate targets.
            var ridRef = this.CompilerTempIdentProvider.GetNativeRef(nonVariantOperand.UId, TypeClass.DINT);
            var x = frag.Generates(PlusOperator.RIDX, con, ridRef, ridOperand);
            x.Types = GetConvertTypesForOperand(operand);

            // This is the second X:=X+c; statement
            var ridxPlusConstType = GetRidConstantForOperand(operand);
            var ridxPlusConstOperand = frag.CreateConstantRef(TypeClass.UDINT, con.Net.Dependency.IdentManager, ridxPlusConstType, "map_id");
            var ridPlusConstRef = this.CompilerTempIdentProvider.GetNativeRef(nonVariantOperand.UId, TypeClass.UDINT);
            // The operand order is target, constant, RIDX result, so the sum is ridPlusConstRef :=
            // constant + ridRef, and it relies on ridRef having been produced by the RIDX
            // statement generated just above.
            var eqPlus2 = frag.Generates(PlusOperator.ADD_OPERATOR, con, ridPlusConstRef, ridxPlusConstOperand, ridRef);
            // The ADD statement's first type entry is overwritten so the addition is typed UDINT,
            // matching the UDINT constant and target rather than the DINT RIDX result.
            eqPlus2.Types[0] = TypeClass.UDINT;

            // The target of the 2nd operand should be returned
            return ridPlusConstRef.Operand;
        }

        /// <summary>
        /// Generates an rid calculation sequence for an operand (the calculated rid will be generated into an newly generated target).
        /// </summary>
        /// <param name="nonVariantOperand">The operand for which the rid calculation sequence should be generated.</param>
        /// <param name="plusStatementGenerator">An instance of <see cref="IPlusStatementsGenerator"/>.</param>
        /// <param name="instructionCompilerStatementList">The instructionCompilerStatementList into which the statements will be added.</param>
        /// <returns>An newly created target that should be linked to an FLD connection.</returns>
        public IIdent GenerateRidCalculationSequence(IReference nonVariantOperand, IPlusStatementsGenerator plusStatementGenerator, IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (nonVariantOperand == null)
            {
                throw new ArgumentNullException(nameof(nonVariantOperand));
            }

            if (plusStatementGenerator == null)
            {
                throw new ArgumentNullException(nameof(plusStatementGenerator));
            }

            if (instructionCompilerStatementList == null)
            {
                throw new ArgumentNullException(nameof(instructionCompilerStatementList));
            }

            // This is the first X:=RIDX(a); statement
            var operand = (IOperand)nonVariantOperand.Operand;
            var ridRef = this.CompilerTempIdentProvider.GetNativeRef(nonVariantOperand.UId, TypeClass.DINT);
            var instructionCompilerStatement = plusStatementGenerator.CreateInstructionCompilerStatement(PlusOperator.RIDX);
            instructionCompilerStatement.Types = GetConvertTypesForOperand(operand);
            instructionCompilerStatement.AddReference(ridRef);
            instructionCompilerStatement.AddReference(nonVariantOperand);
            // The RIDX statement must be added to the list before the ADD statement, because the
            // ADD reads ridRef, which only the RIDX statement writes.
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // This is the second X:=X+c; statement
            var ridxPlusConstType = GetRidConstantForOperand(operand);
            var ridxPlusConstOperand = this.CompilerTempIdentProvider.CreateTempConstant(ridxPlusConstType, TypeClass.UDINT);
            var ridPlusConstRef = this.CompilerTempIdentProvider.GetNativeRef(nonVariantOperand.UId, TypeClass.UDINT);
            instructionCompilerStatement = plusStatementGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD_OPERATOR);
            // Typed UDINT so the addition matches the UDINT constant and the UDINT target.
            instructionCompilerStatement.Types = new[] { TypeClass.UDINT };
            instructionCompilerStatement.AddReference(ridPlusConstRef);
            // The constant is wrapped in a reference carrying the operand's UId so that it is tied
            // to the same operand as the other references of this sequence.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(nonVariantOperand.UId, ridxPlusConstOperand));
            instructionCompilerStatement.AddReference(ridRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // The target of the 2nd operand should be returned
            return ridPlusConstRef.Operand;
        }

        /// <summary>
        /// Checks if an access refers to a char of a string or to a complete string.
        /// </summary>
        /// <param name="operand">The emitted welrator ident of an operand.</param>
        /// <returns>True if the last access object in AccessObjects is dereferenced, else false.</returns>
        public bool IsAccessDereferencedInLastLevel(IIdent operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }

            var operandAccess = operand as IInterfaceAccess;

            // A null or empty AccessObjects array yields false; only the last access object's
            // deref flag is examined.
            if (operandAccess != null && (operandAccess.AccessObjects?.Length > 0 && operandAccess.AccessObjects[operandAccess.AccessObjects.Length - 1].DerefFlagsValue == DerefFlags.AccessedObjectIsReferencedByPointerOrReference))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the constant for calculating the Rid of a string oder a string subset.
        /// </summary>
        /// <param name="operand">The operand for which the constant should be returned.</param>
        /// <returns>The constant for calculating the Rid of a string oder a string subset.</returns>
        public uint GetRidConstantForOperand(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }

            switch (operand.Type.TypeClass)
            {
                // STRING and WSTRING each use a fixed constant instead of operand.Type.Rid.
                case TypeClass.STRING: return 34209792u;
                case TypeClass.WSTRING: return 34275328u;
                // Any type class other than STRING or WSTRING falls back to the type's own Rid, so
                // this method also yields a value for operands that never pass the STRING/WSTRING
                // check in IsSequenceForRidCalculationNeeded.
                default: return operand.Type.Rid;
            }
        }

        /// <summary>
        /// Gets the input operand of the rid calculation sequence.
        /// </summary>
        /// <param name="operand">The operand for which the input type of the sequence should be returned.</param>
        /// <returns>The input operand of the rid calculation sequence.</returns>
        private static TypeClass[] GetConvertTypesForOperand(IOperand operand)
        {
            // The first entry is always DINT. The second is CHAR only for STRING; every other type
            // class, including WSTRING, gets WCHAR.
            return new[] { TypeClass.DINT, operand.Type.TypeClass == TypeClass.STRING ? TypeClass.CHAR : TypeClass.WCHAR };
        }

        /// <summary>
        /// Checks if an access refers to level 0 (for normal (not device) blocks).
        /// </summary>
        /// <param name="operand">The operand in which an level 0 access should be checked.</param>
        /// <returns>True if the operand refers to an access on level 0, else false.</returns>
        private static bool IsAccesOnLevel0(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }

            var welratorStorageExtended = operand as ISimaticStorageExtended;
            // A null AccessObjects array makes the pattern test fail, so the result is false,
            // while an empty array counts as level 0.
            if (welratorStorageExtended != null && welratorStorageExtended.AccessObjects?.Length is 0 or 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if an operand is an array member.
        /// </summary>
        /// <param name="operand">The operand that should be checked.</param>
        /// <returns>True if the operand is an array member, else false.</returns>
        private static bool IsArrayMember(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }

            var welratorStorageExtended = operand as ISimaticStorageExtended;

            // This only inspects the immediate parent's type; an operand that does not implement
            // IWelratorStorageExtended is never treated as an array member.
            if (welratorStorageExtended != null && welratorStorageExtended.ParentOperandType == TypeClass.ARRAY)
            {
                return true;
            }

            return false;
        }
    }
}
