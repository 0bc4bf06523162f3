/*
 * Base debug unit supplier that can also be loaded as a DLC. It counts how often it has been
 * attached to a compile unit and keeps that unit until the count drops back to zero, and it
 * refuses attachment to a second, different unit meanwhile. The working context is stored
 * separately through Attach and Detach. Its debug queries return -1 or do nothing, so derived
 * classes supply real behavior, and they must override Clone, which throws here.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    public class DebugUnitSupplier : IDebugUnitSupplier, IDlc
    {
        /// <summary>
        /// Counts nested AttachCompileUnit calls against DetachCompileUnit calls. The unit is
        /// released only when the count reaches zero.
        /// </summary>
        private int m_AttachCount;
        private ICompileUnit m_CompileUnit;
        private IWorkingContext m_WorkingContext;

        protected ICompileUnit CompileUnit
        {
            get
            {
                return m_CompileUnit;
            }
        }

        /// <summary>
        /// Example: attach unit A twice, and the count is 2. Attaching unit B then throws, and
        /// attaching A again raises the count to 3. Attaching the same unit while already attached
        /// is allowed.
        /// </summary>
        public virtual void AttachCompileUnit(ICompileUnit compileUnit)
        {
            if (m_AttachCount <= 0)
            {
                m_CompileUnit = compileUnit;
            }
            else if (m_CompileUnit != compileUnit)
            {
                throw new DebugInformationException("Is's not possible to attach this instance to a different compile unit!");
            }

            m_AttachCount++;
        }

        public virtual void CleanUp(IDebugJob debugJob)
        {
        }

        public virtual void DetachCompileUnit()
        {
            // The count is not kept from going below zero, but any value of zero or less still
            // clears the unit, and the next attach treats such a value as unattached.
            m_AttachCount--;

            if (m_AttachCount <= 0)
            {
                m_CompileUnit = null;
            }
        }

        /// <summary>
        /// The -1 results from these lookups mean this base class knows no mapping.
        /// </summary>
        public virtual int GetNetUId(long SAC)
        {
            return -1;
        }

        /// <summary>
        /// True whenever a compile unit is held, whatever the count is.
        /// </summary>
        public virtual bool IsAttachedToCompileUnit
        {
            get { return (m_CompileUnit != null); }
        }

        public virtual void Recalculate(IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer)
        {
        }

        public virtual long GetSAC(int UId)
        {
            return -1;
        }

        public virtual long GetSACForCallPathTrigger(int UId)
        {
            return -1;
        }

        public bool Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Always succeeds and replaces any earlier context.
            m_WorkingContext = workingContext;

            return true;
        }

        public virtual PreDetachResults CanUnload
        {
            get { return PreDetachResults.LetMeGo; }
        }

        public string ClassName
        {
            get { return GetType().Name; }
        }

        public virtual IDlc Clone(IWorkingContext workingContext)
        {
            throw new NotImplementedException("The method or operation has to be overloaded by derived classes.");
        }

        public virtual void Detach()
        {
            m_WorkingContext = null;
        }

        public void PostAttach()
        {
        }

        public virtual void PreDetach()
        {
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// Answers only for IDlc and IDebugUnitSupplier, returning itself; any other service type
        /// gives null.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if(serviceType == typeof(IDlc))
            {
                return this;
            }

            if (serviceType == typeof(IDebugUnitSupplier))
            {
                return this;
            }

            return null;
        }
    }
}
