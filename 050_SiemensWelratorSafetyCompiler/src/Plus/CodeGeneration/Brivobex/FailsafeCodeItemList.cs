/*
 * Keeps a statement's code items in text order and forwards deletion, text building and cloning to
 * each item in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// The items (fragments, operands and statements) a statement's text consists of, in the order of the text.
    /// </summary>
    internal class FailsafeCodeItemList : Collection<ICodeItem>, IFailsafeCodeItemList
    {
        /// <summary>
        /// The source sequence is copied into a new list here, so a lazy sequence such as the one
        /// Clone passes is evaluated once, at construction.
        /// </summary>
        public FailsafeCodeItemList(IEnumerable<ICodeItem> items)
            : base(new List<ICodeItem>(items ?? throw new ArgumentNullException(nameof(items))))
        {
        }

        public void DeleteAllItems()
        {
            foreach (ICodeItem item in this)
            {
                item.Delete();
            }

            // Clearing after the deletes leaves no deleted item reachable through the list.
            Clear();
        }

        public void AppendCodeTextString(StringBuilder builder)
        {
            foreach (ICodeItem item in this)
            {
                item.AppendCodeTextString(builder);
            }
        }

        public object Clone()
        {
            return new FailsafeCodeItemList(this.Select(t => (ICodeItem)t.Clone()));
        }
    }
}
