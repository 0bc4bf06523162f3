using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // BYTE:=ROL_A1 "value"
    internal class Rol_A1 : BaseInstruction
    {
        internal Rol_A1(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Intruction compile for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one template value named "value_type" is required; the dictionary lookup
            // below depends on it.
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
            {
                // das ist ein interner Fehler, der eigentlich nie auftreten drfte
                // Liegt vermutlich an einem falsch erzeugten Templete Code fr den Befehl
                throw new System.InvalidOperationException("Incorrect template parameters");
            }

            IInstructionCompilerStatement statement = null;

            // create jump over condition if en set
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel enDestinationLabel = null;
            if (this.GenerateEn)
            {
                // The label is shared by the skip statement and the closing ResetEnableBitRLO and
                // is null when EN is not generated.
                enDestinationLabel =
                    this.CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, 
                        Lang.IdentManager.DOLExternal.Ident.OperandScope.INTERNAL_SECTION, Lang.IdentManager.DOLExternal.Ident.AccessModifier.WRITE_ACCESS) as
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;
                // Unlike Or and Xor, this skip is not negated and it sets Eno so that ENO starts
                // at FALSE when the instruction is skipped.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SkipStatement);
                statement.Cond = true;
                statement.Eno = true; // Set ENO to its default FALSE value
                statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                instructionCompilerStatementList.Add(statement);
            }

            var typeclass = this.InstructionTemplates.OperandTypeDict["value_type"];

            // only unordered types (TypeClass.BYTE, TypeClass.WORD, TypeClass.DWORD and TypeClass.LWORD) are allowed according to the addin documentation.
            // therefore convert it in unordered type if someone try to use an address register
            typeclass = IdentInfo.UnorderedTypeFromType(typeclass);

            statement =
             PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenericRotateLeftOperation_A1);
            statement.Types = new TypeClass[] { typeclass };
            // Reference order is ActualValues[1] then ActualValues[0], the reverse of declaration
            // order.
            statement.AddReference(this.ActualValues[1]);
            statement.AddReference(this.ActualValues[0]);
            instructionCompilerStatementList.Add(statement);

            // create jump destination for EN
            if (this.GenerateEn)
            {
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ResetEnableBitRLO);
                statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                instructionCompilerStatementList.Add(statement);
            }
        }

        /// <summary>
        /// ROL_A1 is not an ENO-relevant instruction
        /// </summary>
        internal override bool IsENORelevant
        {
            get
            {
                return false;
            }
        }
    }
}
