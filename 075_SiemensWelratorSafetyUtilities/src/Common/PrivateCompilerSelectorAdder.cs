namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Automation.CommonServices;
    using Safety.Interface.FOM;
    using PlcLanguages.BlockLogic;

    /// <summary>
    /// Adds a private substitute compiler selector to the block.
    /// </summary>
    /// <remarks>
    /// If the library changes its substitute compiler selector line, this class will stop working.
    /// </remarks>
    public sealed class PrivateCompilerSelectorAdder : IPrivateCompilerSelectorAdder
    {
        /// <summary>
        /// The template compiler which is set on the call statements.
        /// </summary>
        private const string c_FEngine = "Siemens.Welrator.FPlus.FEngine";

        private readonly Automation.ObjectFrame.ICoreObject m_CoreObject;
        private readonly IList<string> m_ForbiddenGuidsForSafetyCompiler;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivateCompilerSelectorAdder"/> class.
        /// </summary>
        /// <param name="block">The block which shall be used.</param>
        public PrivateCompilerSelectorAdder(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_CoreObject = block.ExtractEncapsulatedCoreObject();
            // Call statements that target these library object ids are left with their compiler
            // unchanged.
            m_ForbiddenGuidsForSafetyCompiler = new List<string>
                                                {
                                                    "FDE5A1F7-D46F-4853-BE8A-E3D4A2A89640",
                                                    "EB767695-0AE8-41BF-870C-20A90FC5C485"
                                                };
        }

        /// <summary>
        /// Changes the selector of the call statements of every compile unit of the specified block.
        /// </summary>
        /// <returns>The result command.</returns>
        public CommandResult AddSelector()
        {
            var block = IecplUtilities.GetBusinessLogicBlock(m_CoreObject) as IBlock;
            if (block == null)
            {
                return new CommandResult(CommandReturnCodes.Unsuccessful);
            }

            // The registration is disposed when the loop ends, so it covers all compile-unit
            // changes.
            using (((IIECPLObject)block).IdentManager.Register())
            {
                foreach (var compileUnit in block.CompileUnits)
                {
                    IAwlStatementCompiler awlCompiler = compileUnit.GetAwlCompiler();
                    if (!InitCompilUnit(compileUnit, awlCompiler))
                    {
                        continue;
                    }

                    // Writing the XML back only when a selector changed avoids modifying compile
                    // units that are already marked.
                    if (ChangeSelectorOfCallStatement(awlCompiler))
                    {
                        compileUnit.Xml = awlCompiler.GetXml();
                    }
                }
            }

            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <summary>
        /// Changes the selector of the call statements.
        /// </summary>
        /// <param name="compiler">The statement list compiler.</param>
        /// <returns><see langword="true"/> if we changed something, <see langword="false"/> otherwise.</returns>
        private bool ChangeSelectorOfCallStatement(IAwlStatementCompiler compiler)
        {
            bool changedSomething = false;

            foreach (var statement in compiler.StatementArray)
            {
                if (statement.CallInfo != null && IsCompilerSelectorSafetyAllowed(statement))
                {
                    // The flag is set only if a statement had a different compiler. Setting the
                    // same value again does not count as a change.
                    changedSomething |= !statement.CallInfo.TemplateCompiler.Equals(c_FEngine);
                    statement.CallInfo.TemplateCompiler = c_FEngine;
                }
            }

            return changedSomething;
        }

        private bool IsCompilerSelectorSafetyAllowed(IBaseStatement statement)
        {
            // Only the first operand is checked. The cast to Guid assumes LibraryObjectId holds a
            // Guid and throws InvalidCastException otherwise.
            if (statement.Operands[0].Operand is Lang.IdentManager.DOLExternal.Ident.IInstruction instruction &&
                IsSafetyCompilerAllowed((Guid)instruction.LibraryObjectId))
            {
                return true;
            }

            return false;
        }

        private bool IsSafetyCompilerAllowed(Guid libraryObjectId)
        {
            // Guid.ToString gives the lowercase "D" form, and the list is uppercase. That is why
            // the comparison ignores case.
            if (m_ForbiddenGuidsForSafetyCompiler.Any(t => string.Equals(t, libraryObjectId.ToString(), StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            return true;
        }

        private bool InitCompilUnit(ICompileUnit compileUnit, IAwlStatementCompiler compiler)
        {
            // A compiler without statements is first loaded from the stored XML. A unit with empty
            // XML is skipped.
            return compiler.HasStatements || UpdateAwlXml(compileUnit, compiler);
        }

        private bool UpdateAwlXml(ICompileUnit compileUnit, IAwlStatementCompiler compiler)
        {
            bool compileUnitModified = false;
            if (TryGetReader(compileUnit, out XmlReader reader))
            {
                reader.MoveToContent();
                var xml = reader.ReadOuterXml();
                compiler.SetXml(xml);
                compileUnit.Xml = compiler.GetXml();
                compileUnitModified = true;
            }

            return compileUnitModified;
        }

        private bool TryGetReader(ICompileUnit compileUnit, out XmlReader reader)
        {
            reader = null;
            if (compileUnit.Xml.Length > 0)
            {
                reader = compileUnit.XmlReader;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
