/*
 * Base debug block supplier that implements the working-context lifecycle, the supplier interface
 * and a minimal service lookup. It keeps the working context from Attach until Detach and the code
 * block from AttachCodeBlock until DetachCodeBlock; nearly all supplier queries throw
 * NotImplementedException, so derived classes must override whatever they serve. GetService hands
 * out the object itself for the two interfaces it implements.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <exclude/>
    public class DebugBlockSupplier : IDlc, IDebugBlockSupplier, IServiceProvider
    {
        private IWorkingContext m_WorkingContext;
        private ICodeBlock m_CodeBlock;

        #region Helper methods for IDlc Members

        /// <summary>
        /// The setter lets derived classes replace the block without the null check that
        /// AttachCodeBlock applies.
        /// </summary>
        protected ICodeBlock CodeBlock
        {
            get { return m_CodeBlock; }
            set { m_CodeBlock = value; }
        }

        #endregion

        #region IDlc Members

        /// <summary>
        /// Accepts any context, null included, and always reports success; PostAttach and PreDetach
        /// do nothing.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Unloading is never vetoed unless a derived class overrides this.
        /// </summary>
        public virtual PreDetachResults CanUnload
        {
            get { return PreDetachResults.Yes; }
        }

        public string ClassName
        {
            // Uses the runtime type, so each derived class reports its own name.
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Throws unless overridden, so the base class offers no cloning of its own.
        /// </summary>
        public virtual IDlc Clone(IWorkingContext workingContext)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        public void Detach()
        {
            this.m_WorkingContext = null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion

        #region IDebugBlockSupplier Members

        public virtual void AttachCodeBlock(ICodeBlock codeBlock)
        {
            if(codeBlock == null)
                throw new ArgumentNullException("codeBlock");
            
            m_CodeBlock = codeBlock;
        }

        public virtual void DetachCodeBlock()
        {
            // Clears only the block; IsAttachedToCodeBlock turns false while the working context
            // stays.
            this.m_CodeBlock = null;
        }

        public virtual int GetBeginNetSAC(int netIndex)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        public virtual int GetCompileUnitIndex(long SAC)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        public virtual int GetEndNetSAC(int netIndex)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        public virtual bool GetLanguageElementFromSac(long sac, out int compileUnitRefId, out int elementUId)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        /// <summary>
        /// Defaults to the language-element lookup, so a derived class overriding only
        /// GetLanguageElementFromSac also answers call queries.
        /// </summary>
        public virtual bool GetCallFromSac(long sac, out int compileUnitRefId, out int uId)
        {
            return GetLanguageElementFromSac(sac, out compileUnitRefId, out uId);
        }
        
        public bool IsAttachedToCodeBlock
        {
            get { return m_CodeBlock != null; }
        }

        /// <summary>
        /// The ident cache facade reads the ident XML through this call, so a supplier used there
        /// must override it.
        /// </summary>
        public virtual string GetIdentXml()
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        #endregion

        #region IDebugBlockSupplier Members


        public virtual void CleanUp(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJob debugJob)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
        }

        public virtual void Recalculate(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJob debugJob)
        {
            throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");            
        }

        public long GetSACForCallPathTrigger(int cuId, int uId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Returns the instance for IDlc and IDebugBlockSupplier and null for any other type,
        /// including IServiceProvider; derived classes can override to add services.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDlc))
            {
                return this;
            }
            if (serviceType == typeof(IDebugBlockSupplier)) 
            {
                return this;
            }
            return null;
        }

        #endregion
    }
}
