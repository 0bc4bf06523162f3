/*
 * Presents a core object as a failsafe communication, reading and writing its name, timeout, GUID,
 * direction and UDT name through the object's communication data attribute set. It also reaches
 * linked objects (the cover function block, the cover instance data block, the target CPU and the
 * user type data) by building wrappers through the failsafe object factory. Most accessors call
 * CheckForDisposed first. Callers are expected to ask HasUdt before reading Udt.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FCommunication : FailsafeObjectBase, IFCommunication, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
    {
        public FCommunication(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
            : base(coreObject, failsafeObjectFactory)
        {
        }

        public string CommunicationName
        {
            get
            {
                CheckForDisposed();
                return CoreObject.GetName();
            }
            set
            {
                CheckForDisposed();
                CoreObject.SetName(value);
            }
        }
        public int Timeout
        {
            get
            {
                CheckForDisposed();
                return CommunicationDataAttributeSet.Timeout;
            }
            set
            {
                CheckForDisposed();
                CommunicationDataAttributeSet.Timeout = value;
            }
        }
        public Guid CommunicationGuid
        {
            get
            {
                CheckForDisposed();
                return CommunicationDataAttributeSet.CommunicationGuid;
            }
            set
            {
                CheckForDisposed();
                CommunicationDataAttributeSet.CommunicationGuid = value;
            }
        }

        /// <summary>
        /// The attribute set is looked up on the core object on every access rather than stored in
        /// a field.
        /// </summary>
        IFCommunicationData CommunicationDataAttributeSet => CoreObject.GetAttributeSet<IFCommunicationData>();

        public Direction Direction
        {
            get
            {
                CheckForDisposed();
                // Direction is stored as an int, so the getter casts it to the enum and the setter
                // casts it back; an int with no matching enum member still passes through the
                // cast.
                return (Direction)CoreObject.GetAttributeSet<IFCommunicationData>().Direction;
            }
            set
            {
                CheckForDisposed();
                CommunicationDataAttributeSet.Direction = (int)value;
            }
        }

        /// <summary>
        /// Resolves the linked cover instance data block, wraps it as an instance data block, then
        /// takes its communication cover extension; HasCommunicationCoverInstance tells whether
        /// that link exists.
        /// </summary>
        public ICommunicationCoverInstance Instance =>
            FailsafeObjectFactory.Create<IFInstanceDataBlock>(CoreObject.GetLinkedObject(Siemens.Welrator.Safety.Model.FCommunication.FCommunicationToCoverInstanceDataBlock))
                .GetFBlockExtension<ICommunicationCoverInstance>();

        public ICommunicationCoverSchema Schema =>
            FailsafeObjectFactory.Create<IFFunctionBlock>(CoreObject.GetLinkedObject(Siemens.Welrator.Safety.Model.FCommunication.FCommunicationToCoverFunctionBlock))
                .GetFBlockExtension<ICommunicationCoverSchema>();

        /// <summary>
        /// The &amp;&amp; short-circuits, so Instance is only resolved when the instance link is
        /// present; without it the result is false.
        /// </summary>
        public bool HasUserDefinedPassValuesSet => this.HasCommunicationCoverInstance && this.Instance.HasUserDefinedPassValuesSet;

        public string UdtName
        {
            get
            {
                CheckForDisposed();
                // A null UDT name is reported as an empty string.
                return CommunicationDataAttributeSet.UdtName ?? string.Empty;
            }
            set 
            { 
                CheckForDisposed();
                CommunicationDataAttributeSet.UdtName = value; 
            }
        }
        /// <summary>
        /// The CPU is built from the core object's target, not from a named link.
        /// </summary>
        public IFCpu FCpu => FailsafeObjectFactory.Create<IFCpu>(CoreObject.GetTarget());

        public bool HasCommunicationCoverSchema => CoreObject.HasLinkedObjectNotTRef(Siemens.Welrator.Safety.Model.FCommunication.FCommunicationToCoverFunctionBlock);

        public bool HasCommunicationCoverInstance => CoreObject.HasLinkedObjectNotTRef(Siemens.Welrator.Safety.Model.FCommunication.FCommunicationToCoverInstanceDataBlock);

        public IUdt Udt
        {
            get
            {
                CheckForDisposed();
                // Throws InvalidOperationException when no UDT can be resolved.
                if (!this.TryGetUdt(out IUdt tudt))
                    throw new InvalidOperationException("This FCommunication has no udt - please ask HasUdt before accessing");
                return tudt;
            }
        }
        /// <summary>
        /// Performs the full lookup and factory creation, so it can be false even when a link
        /// exists; it does not check for disposal.
        /// </summary>
        public bool HasUdt
        {
            get
            {
                IUdt tdt;
                return this.TryGetUdt(out tdt);
            }
        }

        /// <summary>
        /// Starts with null so every failure path returns false. Success needs both the user type
        /// data link and a successful factory creation; the result is decided by whether udt ended
        /// up non-null.
        /// </summary>
        private bool TryGetUdt(out IUdt udt)
        {
            udt = (IUdt)null;
            ICoreObject linkedObject;
            if (CoreObject.TryGetLinkedObject(Siemens.Welrator.Safety.Model.FCommunication.FCommunicationToUserTypeData, out linkedObject))
                FailsafeObjectFactory.TryCreate<IUdt>(linkedObject, out udt);
            return udt != null;
        }
    }
}
