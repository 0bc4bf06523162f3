using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Base of the hardware configuration's DLCs: keeps the working context it is attached to until it is detached.
    /// </summary>
    public abstract class DlcBase : IDlc
    {
        /// <summary>The context the DLC is attached to; null before Attach and after Detach.</summary>
        public IWorkingContext WorkingContext { get; private set; }

        /// <summary>The DLC manager of the attached context.</summary>
        protected IDlcManager DlcManager
        {
            get
            {
                if (WorkingContext == null)
                    throw new InvalidOperationException("The Dlc " + GetType().FullName + " is not attached.");
                return WorkingContext.DlcManager;
            }
        }

        public virtual PreDetachResults CanUnload => PreDetachResults.Allow;

        public virtual string ClassName => GetType().FullName;

        public virtual bool Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
                return false;
            WorkingContext = workingContext;
            return true;
        }

        public virtual void PostAttach()
        {
        }

        public virtual void PreDetach()
        {
        }

        /// <summary>Overrides run while the context is still set; it is cleared afterwards.</summary>
        public virtual void Detach()
        {
            WorkingContext = null;
        }

        /// <summary>A new instance of the same DLC, attached to the given context.</summary>
        public virtual IDlc Clone(IWorkingContext workingContext)
        {
            var clone = (DlcBase)Activator.CreateInstance(GetType(), true);
            clone.Attach(workingContext);
            return clone;
        }
    }
}
