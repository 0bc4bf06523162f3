/*
 * Common base for code items that can be deleted once. Deletion marks the item, clears and drops
 * its additional data, and then runs the OnDelete hook for derived classes. After deletion,
 * ToCodeTextString, Clone and the AdditionalData getter throw InvalidOperationException, while
 * IsDeleted stays readable. Cloning and text output are delegated to derived classes through
 * CloneInternal and AppendCodeTextString.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal abstract class CodeItemBase : ICodeItem
    {

        public bool IsDeleted { get; private set;}
        
        private IAdditionalData m_AdditionalData;

        protected abstract object CloneInternal();
        
        public abstract void Compile(IMacroCompiler compiler);

        public abstract void AppendCodeTextString(StringBuilder builder);
        
        protected CodeItemBase(IAdditionalData additionalData)
        {
            if (additionalData == null)
            {
                throw new ArgumentNullException("additionalData");
            }
            m_AdditionalData = additionalData;
        }
        
        /// <summary>
        /// A second call does nothing, so OnDelete runs at most once per item.
        /// </summary>
        public void Delete()
        {
            if (!this.IsDeleted)
            {
                this.IsDeleted = true;
                // The data is cleared before the reference is dropped, so any other holder of the
                // same IAdditionalData instance also sees it emptied.
                m_AdditionalData.Clear();
                m_AdditionalData = null;
                this.OnDelete();
            }
        }

        public string ToCodeTextString()
        {
            CheckForDeleted();
            StringBuilder bldr = new StringBuilder();
            this.AppendCodeTextString(bldr);
            return bldr.ToString();
        }

        public object Clone()
        {
            CheckForDeleted();
            return CloneInternal();
        }
        
        protected void CheckForDeleted()
        {
            if (IsDeleted)
            {
                throw new InvalidOperationException(this.GetType().FullName + " already deleted!");
            }
        }
        
        protected virtual void OnDelete()
        {
        }

        public IAdditionalData AdditionalData
        {
            get
            {
                CheckForDeleted();
                return m_AdditionalData;
            }
        }
    }
}
