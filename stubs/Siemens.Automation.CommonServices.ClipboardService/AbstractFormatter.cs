// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService class AbstractFormatter, the base
// of a clipboard formatter (a DLC): it fills a data object with its object's data, or attaches to a data object that
// came over the clipboard and reads it from there. A derived formatter says which data objects it can attach to.
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.ClipboardService
{
    public abstract class AbstractFormatter : IDlc, IFormatter
    {
        private bool m_AttachedToRemoteDataObject;

        public IWorkingContext WorkingContext { get; private set; }

        public virtual string ClassName
        {
            get { return GetType().FullName; }
        }

        public virtual PreDetachResults CanUnload
        {
            get { return PreDetachResults.Allow; }
        }

        /// <summary>The data object the formatter fills or was attached to (null before either).</summary>
        protected IDataObject DataObject { get; private set; }

        /// <summary>Whether the formatter reads a data object that came over the clipboard instead of filling its own.</summary>
        protected bool IsAttachedToRemoteDataObject
        {
            get { return m_AttachedToRemoteDataObject; }
        }

        public virtual bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public virtual void PostAttach()
        {
        }

        public virtual void PreDetach()
        {
        }

        public virtual void Detach()
        {
            WorkingContext = null;
        }

        public abstract IDlc Clone(IWorkingContext workingContext);

        /// <summary>How well the formatter can read the data object: lower is better, int.MaxValue not at all.</summary>
        public virtual int CanAttach(IDataObject transportContainer)
        {
            return int.MaxValue;
        }

        /// <summary>Attaches the formatter to a data object that came over the clipboard.</summary>
        public virtual void Attach(IDataObject transportContainer)
        {
            DataObject = transportContainer;
            m_AttachedToRemoteDataObject = transportContainer != null;
        }

        /// <summary>Fills the formatter's data object with its object's data; false when nothing was written.</summary>
        public bool Fill()
        {
            return FillDataObject();
        }

        protected abstract bool FillDataObject();

        /// <summary>The formatter's own data object, created on first use.</summary>
        protected IDataObject GetCreateDataObject()
        {
            if (DataObject == null)
            {
                DataObject = new DataObject();
            }
            return DataObject;
        }

        /// <summary>Throws when the formatter is no longer attached to a working context.</summary>
        protected void CheckForDetach(string operation)
        {
            if (WorkingContext == null)
            {
                throw new ObjectDisposedException(GetType().Name, operation + " called on a detached formatter.");
            }
        }

        /// <summary>Whether the data object was written by an installation this one can read (one that put its data in).</summary>
        protected bool IsFromCompatibleInstallation(IDataObject transportContainer)
        {
            return transportContainer != null && transportContainer.GetFormats().Length > 0;
        }
    }
}
