/*
 * Builds, for one CPU object, a list of read-only IO-system descriptions that report isochronous
 * mode and leading/following relations. GetIOSystems checks the CPU, then runs a lazily created
 * delegate that enumerates the CPU's IO-system objects and turns each one into an IIsoIOSystem
 * through the factory matching its device item type. BuildIoSystemList then evaluates every IO
 * system against the complete list to find its leading IO system and alignment state, and packs
 * the results into IOSystemDto objects. Clone returns a new provider attached to the given working
 * context.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Welrator.HwConfiguration.Isochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IOSystemProvider
{
    #region Classes

    /// <summary>
    /// This class has responsibility to provide the collection of IO systems for a given CPU.
    /// </summary>
    internal class IOSystemProvider : DlcBase, IIOSystemProvider
    {
        #region Fields

        /// <summary>
        /// Stays null until GetIsoIOSystemsProperty is first read; after that it holds the delegate
        /// that maps a CPU to its isochronous IO systems.
        /// </summary>
        private Func<ICoreObject, IList<IIsoIOSystem>> m_GetIsoIOSystems;
        #endregion  // Fields

        #region Properties

        private Func<ICoreObject, IList<IIsoIOSystem>> GetIsoIOSystemsProperty
        {
            get
            {
                if (m_GetIsoIOSystems != null)
                {
                    return m_GetIsoIOSystems;
                }

                // Only the delegate is cached, not its result, so each call to GetIOSystems
                // enumerates and creates the IO systems again.
                return m_GetIsoIOSystems = cpu => GetIsoIOSystems(cpu);
            }
        }
        #endregion  // Properties

        #region Methods

        #region Public-Section

        /// <summary>
        /// Clones the IOSystemProvider.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>The clone of IOSystemProvider.</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            IDlc clone = new IOSystemProvider();

            // A clone that cannot attach is dropped and null is returned, so callers of Clone must
            // handle null.
            if (clone.Attach(workingContext) == false)
            {
                return null;
            }

            return clone;
        }

        /// <summary>
        /// Gets the collection of IO system properties for the given CPU.
        /// </summary>
        /// <param name="cpu">The configured device.</param>
        /// <returns>Collection of IO system properties.</returns>
        public IEnumerable<CommonInterface.Isochron.IIoSystem> GetIOSystems(ICoreObject cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            // An empty list here yields an empty result, not null.
            IList<IIsoIOSystem> isoIoSystems = GetIsoIOSystemsProperty(cpu);

            return BuildIoSystemList(isoIoSystems);
        }
        #endregion  // Public-Section

        #region Private-Section

        /// <summary>
        /// Each entry is evaluated against the whole input list, because leading and alignment
        /// relations are defined between IO systems. The output keeps the input order.
        /// </summary>
        private IList<CommonInterface.Isochron.IIoSystem> BuildIoSystemList(IList<IIsoIOSystem> isoIoSystems)
        {
            IList<IOSystemDto> result = new List<IOSystemDto>();

            foreach (IIsoIOSystem ioSystem in isoIoSystems)
            {
                IIsoIOSystem deviceLeadingIOSystem;
                IIsoIOSystem outerLeadingIOSystem;
                // The device-leading IO system is the return value and the outer-leading one comes
                // from the out parameter; either one may be null.
                deviceLeadingIOSystem = ioSystem.GetLeadingIoSystem(isoIoSystems, out outerLeadingIOSystem);
                AlignmentStates alignmentState = ioSystem.GetAlignmentState(isoIoSystems);

                // These two flags are not exclusive. A state with both DeviceController and
                // DeviceDevice set gives isLeading and hasLeading both true.
                bool isLeading = alignmentState.HasFlag(AlignmentStates.DeviceController)
                                 || alignmentState.HasFlag(AlignmentStates.OuterLeading);

                bool hasLeading = alignmentState.HasFlag(AlignmentStates.DeviceDevice)
                                  || alignmentState.HasFlag(AlignmentStates.OuterFollowing);

                // Isochronous mode counts as false when the IO system does not implement
                // IIsochronInfo. The leading number prefers the device-leading system, then the
                // outer-leading one. With neither present it is uint.MaxValue, which becomes -1
                // after the int cast in the default unchecked context. Arguments must follow the
                // constructor order (hasLeading, isIsochronous, isLeading, ...), because three of
                // them share the bool type.
                result.Add(new IOSystemDto(
                    hasLeading,
                    (ioSystem as IIsochronInfo)?.IsIsochronEnabled() ?? false,
                    isLeading,
                    ioSystem.GetName(),
                    (int)ioSystem.GetIoSystemPositionNumber(),
                    (int)ioSystem.GetIoSystemNumber(),
                    (int)(deviceLeadingIOSystem != null ? deviceLeadingIOSystem.GetIoSystemNumber() : outerLeadingIOSystem != null ? outerLeadingIOSystem.GetIoSystemNumber() : uint.MaxValue),
                    alignmentState
                ));
            }

            // The entries are copied into a list of the interface type, because IList<IOSystemDto>
            // cannot be returned as IList<IIoSystem> (IList<T> is invariant).
            return new List<CommonInterface.Isochron.IIoSystem>(result);
        }

        private IList<IIsoIOSystem> GetIsoIOSystems(ICoreObject cpu)
        {
            IEnumerable<ICoreObject> ioSystems = new IsoIoSystemSourceEnumerator(cpu).GetObjects();
            List<IIsoIOSystem> isochronIoSystems = new List<IIsoIOSystem>();

            foreach (ICoreObject ioSystem in ioSystems)
            {
                DeviceItemType deviceItemType = DeviceItemType.Get(ioSystem);
                // IO-system objects without a matching factory, or whose factory returns null, are
                // skipped silently, so the result can be shorter than the enumeration.
                IIsoIOSystemFactory factory = IsoIOSystemUtility.GetIsoIoSystemFactory(ioSystem, deviceItemType);
                if (factory != null)
                {
                    IIsoIOSystem isoIoSystem = factory.CreateIsoIoSystem(ioSystem, false);

                    if (isoIoSystem != null)
                    {
                        isochronIoSystems.Add(isoIoSystem);
                    }
                }
            }

            return isochronIoSystems;
        }
        #endregion  // Private-Section
        #endregion  // Methods
    }

    /// <summary>
    /// A snapshot of one IO system's values taken at build time; the constructor sets every field.
    /// </summary>
    internal class IOSystemDto : CommonInterface.Isochron.IIoSystem
    {
        #region Fields

        private bool m_HasLeading;
        private bool m_IsLeading;
        private bool m_IsIsochronous;
        private string m_Name;
        private int m_PositionNumber;
        private int m_IoSystemNumber;
        private int m_LeadingIoSystemNumber;
        private AlignmentStates m_AlignmentStates;
        #endregion  // Fields

        #region Properties

        public bool HasLeading
        {
            get
            {
                return m_HasLeading;
            }
        }

        public bool IsIsochronous
        {
            get
            {
                return m_IsIsochronous;
            }
        }

        public bool IsLeading
        {
            get
            {
                return m_IsLeading;
            }

            // IsLeading is the only property with a setter. Changing it does not update
            // AlignmentStates or any other IO system's HasLeading.
            set
            {
                m_IsLeading = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        public int PositionNumber
        {
            get
            {
                return m_PositionNumber;
            }
        }

        public int IoSystemNumber
        {
            get
            {
                return m_IoSystemNumber;
            }
        }

        public int LeadingIoSystemNumber
        {
            get
            {
                return m_LeadingIoSystemNumber;
            }
        }

        public AlignmentStates AlignmentStates
        {
            get
            {
                return m_AlignmentStates;
            }
        }
        #endregion  // Properties

        public IOSystemDto(bool hasLeading, bool isIsochronous, bool isLeading, string name, int positionNumber, int ioSystemNumber, int leadingIoSystemNumber, AlignmentStates alignmentState)
        {
            m_HasLeading = hasLeading;
            m_IsIsochronous = isIsochronous;
            m_IsLeading = isLeading;
            m_Name = name;
            m_PositionNumber = positionNumber;
            m_IoSystemNumber = ioSystemNumber;
            m_LeadingIoSystemNumber = leadingIoSystemNumber;
            m_AlignmentStates = alignmentState;
        }
    }
    #endregion  // Classes
}
