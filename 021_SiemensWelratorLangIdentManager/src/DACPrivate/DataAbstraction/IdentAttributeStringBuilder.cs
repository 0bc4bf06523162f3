/*
 * Renders an ident's dirty state as text: "CLEAN" when the flag given at construction is false,
 * otherwise "DIRTY: " followed by each attribute enum that the supplied delegate hands to a
 * callback. The delegate drives the loop and decides which attributes appear and in what order.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using System;
using System.Text;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class IdentAttributeStringBuilder
    {
        private readonly Action<Action<Enum>> m_DoActionWithDirtyAttributes;
        private readonly bool m_IsDirty;
        private StringBuilder m_StringBuilder;

        public IdentAttributeStringBuilder(bool isDirty, Action<Action<Enum>> doActionWithDirtyAttributes)
        {
            m_IsDirty = isDirty;
            m_DoActionWithDirtyAttributes = doActionWithDirtyAttributes;
        }

        public string GetString()
        {
            // Example: if the delegate reports A then B, the result is "DIRTY: A, B, " with a
            // trailing separator; if it reports none, the result is "DIRTY: ".
            return m_IsDirty ? GetStringForDirtyAttributes() : "CLEAN";
        }

        private string GetStringForDirtyAttributes()
        {
            // A fresh builder is made on each call, so repeated calls do not pile up text.
            m_StringBuilder = new StringBuilder();
            m_StringBuilder.Append("DIRTY: ");
            m_DoActionWithDirtyAttributes.Invoke(AppendDirtyAttributesToStringBuilder);
            return m_StringBuilder.ToString();
        }

        private void AppendDirtyAttributesToStringBuilder(Enum dirtyAttributes)
        {
            m_StringBuilder.Append(dirtyAttributes + ", ");
        }

    }
}
