using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// This class is should help to implement the control blocks in CAX in a robust way
    /// </summary>
    internal abstract class ControlBlocksBase<T> where T : class, IFBlock
    {
        /// <summary>
        /// These names are used only in exception messages.
        /// </summary>
        const string Control1String = "Control1";
        const string Control2String = "Control2";
        const string ControlDString = "ControlD";
        const string ControlRtString = "ControlRt";

        readonly string m_ControlPostFix;
        readonly string m_ContainerName;

        /// <summary>
        /// The getters return null when the slot is empty. The Has* properties and the checked
        /// getters rely on that.
        /// </summary>
        protected abstract T TryGetControl1();

        protected abstract T TryGetControl2();

        protected abstract T TryGetControlD();

        protected abstract T TryGetControlRt();

        /// <summary>
        /// These return false when the container refuses the value. The setters turn that into an
        /// InvalidOperationException.
        /// </summary>
        protected abstract bool TrySetControl1(T value);

        protected abstract bool TrySetControl2(T value);

        protected abstract bool TrySetControlD(T value);

        protected abstract bool TrySetControlRt(T value);

        /// <summary>
        /// Always throws. Callers rely on this to stop the setter before any association is
        /// removed.
        /// </summary>
        protected void ThrowSetArgumentException(string control)
        {
            throw new ArgumentException($"The {control}{m_ControlPostFix} is null on {m_ContainerName}");
        }

        protected void ThrowSetException(IFObject value, string control)
        {
            throw new InvalidOperationException($"It is not allowed to set {value.Name} as {control}{m_ControlPostFix} on {m_ContainerName}");
        }

        protected ControlBlocksBase(string containerName, string controlPostFix)
        {
            m_ContainerName = containerName ?? throw new ArgumentNullException(nameof(containerName));
            m_ControlPostFix = controlPostFix ?? throw new ArgumentNullException(nameof(controlPostFix));
        }

        /// <summary>
        /// Each check calls the Try getter again, so a following getter access queries the
        /// container a second time.
        /// </summary>
        protected bool HasControl1 => TryGetControl1() != null;

        protected bool HasControl2 => TryGetControl2() != null;

        protected bool HasControlD => TryGetControlD() != null;

        protected bool HasControlRt => TryGetControlRt() != null;

        /// <summary>
        /// Gets Control 1 of the container. Before accessing it, call HasControl1
        /// </summary>
        protected T Control1
        {
            // Throws instead of returning null, so callers must check HasControl1 first.
            get
            {
                var result = TryGetControl1();
                if (result == null)
                {
                    throw new InvalidOperationException("Call HasControl1 before accessing it");
                }
                return result;
            }
            set
            {
                // A null value throws here, so the old block is never detached for a null
                // assignment.
                if (value == null)
                {
                    ThrowSetArgumentException(Control1String);
                }
                // The previous block is detached before the new one is set. If TrySetControl1 then
                // fails, the old block stays detached.
                if (HasControl1)
                {
                    RemoveControl1Association(Control1);
                }
                if (!TrySetControl1(value))
                {
                    ThrowSetException(value, Control1String);
                }
            }
        }

        /// <summary>
        /// Gets Control 2 of the container. Before accessing it, call HasControl2
        /// </summary>
        protected T Control2
        {
            get
            {
                var result = TryGetControl2();
                if (result == null)
                {
                    throw new InvalidOperationException("Call HasControl2 before accessing it");
                }
                return result;
            }
            set
            {
                if (value == null)
                {
                    ThrowSetArgumentException(Control2String);
                }
                // Same order as Control1: validate, detach the old block, then set.
                if (HasControl2)
                {
                    RemoveControl2Association(Control2);
                }
                if (!TrySetControl2(value))
                {
                    ThrowSetException(value, Control2String);
                }
            }
        }

        /// <summary>
        /// Gets Control D of the container. Before accessing it, call HasControlD
        /// </summary>
        protected T ControlD
        {
            get
            {
                var result = TryGetControlD();
                if (result == null)
                {
                    throw new InvalidOperationException("Call HasControlD before accessing it");
                }
                return result;
            }
            set
            {
                if (value == null)
                {
                    ThrowSetArgumentException(ControlDString);
                }
                // Same order as Control1: validate, detach the old block, then set.
                if (HasControlD)
                {
                    RemoveControlDAssociation(ControlD);
                }
                if (!TrySetControlD(value))
                {
                    ThrowSetException(value, ControlDString);
                }
            }
        }

        /// <summary>
        /// Gets Control Rt of the container. Before accessing it, call HasControlRt
        /// </summary>
        protected T ControlRt
        {
            get
            {
                var result = TryGetControlRt();
                if (result == null)
                {
                    throw new InvalidOperationException("Call HasControlRt before accessing it");
                }
                return result;
            }
            set
            {
                if (value == null)
                {
                    ThrowSetArgumentException(ControlRtString);
                }
                // Same order as Control1: validate, detach the old block, then set.
                if (HasControlRt)
                {
                    RemoveControlRtAssociation(ControlRt);
                }
                if (!TrySetControlRt(value))
                {
                    ThrowSetException(value, ControlRtString);
                }
            }
        }

        /// <summary>
        /// Cleans up the given block, so that is is no longer part of this container( E.g. for overwriting with another block)
        /// </summary>
        protected virtual void RemoveControlDAssociation(T block)
        {
            //empty implementation in base class
            //overwrite in cax if special behavior is needed
        }

        /// <summary>
        /// Cleans up the given block, so that is is no longer part of this container( E.g. for overwriting with another block)
        /// </summary>
        protected virtual void RemoveControl2Association(T block)
        {
            //empty implementation in base class
            //overwrite in cax if special behavior is needed
        }

        /// <summary>
        /// Cleans up the given block, so that is is no longer part of this container( E.g. for overwriting with another block)
        /// </summary>
        protected virtual void RemoveControl1Association(T block)
        {
            //empty implementation in base class
            //overwrite in cax if special behavior is needed
        }

        /// <summary>
        /// Cleans up the given block, so that is is no longer part of this container( E.g. for overwriting with another block)
        /// </summary>
        protected virtual void RemoveControlRtAssociation(T block)
        {
            //empty implementation in base class
            //overwrite in cax if special behavior is needed
        }
    }
}
