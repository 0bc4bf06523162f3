/*
 * Represents one statement as an ordered list of code items, and hands its text building,
 * compilation and deletion to that list in item order. Children and Operands are the statement and
 * operand entries of the list, filtered by type. The recursive properties walk down through nested
 * statements from there. ElementType, Children, Operands, Compile and AppendCodeTextString first
 * check that the element has not been deleted; Condition does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// A statement of a fail-safe block's code: its type, its condition, and the items its text consists of (the
    /// statements among them are its children, the operands its operands).
    /// </summary>
    internal class FailsafeCodeElement : CodeItemBase, IFailsafeCodeElement
    {
        private readonly StatementTypeEnum m_StatementType;
        private readonly IFailsafeCodeItemList m_Items;
        /// <summary>
        /// Created on the first read of ElementType and cached after that; OnDelete disposes it if
        /// the created type is disposable.
        /// </summary>
        private ICodeElementType m_ElementType;

        public FailsafeCodeElement(StatementTypeEnum statementType, string condition, IFailsafeCodeItemList items)
            : base(new AdditionalData())
        {
            m_Items = items ?? throw new ArgumentNullException(nameof(items));
            m_StatementType = statementType;
            Condition = condition;
        }

        /// <summary>
        /// The condition of a branch or loop statement, as the statement gives it.
        /// </summary>
        public string Condition { get; }

        public ICodeElementType ElementType
        {
            get
            {
                CheckForDeleted();
                return m_ElementType ?? (m_ElementType = new CodeElementType(m_StatementType));
            }
        }

        public IEnumerable<IFailsafeCodeElement> Children
        {
            get
            {
                CheckForDeleted();
                return m_Items.OfType<IFailsafeCodeElement>();
            }
        }

        public IEnumerable<IFailsafeCodeOperand> Operands
        {
            get
            {
                CheckForDeleted();
                return m_Items.OfType<IFailsafeCodeOperand>();
            }
        }

        public IEnumerable<IFailsafeCodeElement> AllChildren
        {
            // Pre-order, depth first: each direct child is yielded just before all of its own
            // descendants, so children A (containing B) and C give A, B, C.
            get { return Children.SelectMany(t => new[] { t }.Concat(t.AllChildren)); }
        }

        public IEnumerable<IFailsafeCodeOperand> AllOperands
        {
            // This is not text order: the element's own operands come first, then each child's
            // operands recursively, so items [operand x, statement with operand y, operand z]
            // yield x, z, y.
            get { return Operands.Concat(Children.SelectMany(t => t.AllOperands)); }
        }

        public override void Compile(IMacroCompiler compiler)
        {
            CheckForDeleted();
            foreach (ICodeItem item in m_Items)
            {
                item.Compile(compiler);
            }
        }

        public override void AppendCodeTextString(StringBuilder builder)
        {
            CheckForDeleted();
            m_Items.AppendCodeTextString(builder);
        }

        protected override object CloneInternal()
        {
            // The items are cloned through the list, so the copy owns its own items. The element
            // type is not copied; the clone rebuilds it lazily.
            return new FailsafeCodeElement(m_StatementType, Condition, (IFailsafeCodeItemList)m_Items.Clone());
        }

        protected override void OnDelete()
        {
            // Deletes the owned items before disposing the cached element type. m_ElementType
            // stays null if ElementType was never read, and the null-conditional call allows for
            // that.
            m_Items.DeleteAllItems();
            (m_ElementType as IDisposable)?.Dispose();
        }
    }
}
