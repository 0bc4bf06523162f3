using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Isochron;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// Builds the isochronous IO systems of a CPU (or of its PROFINET interface) and finds the one an isochronous OB
    /// runs on: the IO system whose process image partitions ("PnIsoPips") hold one of the OB's. While a compile runs
    /// the built IO systems are kept until <see cref="Invalidate"/>; otherwise they are built anew on every request.
    /// </summary>
    public class IsoIoSystemBuilder
    {
        /// <summary>The "SelectedNumber" that selects no IO system.</summary>
        private const int c_NoSelectedNumber = -1;

        private readonly ICoreObject m_CoreObject;

        private IList<IIsoIOSystem> m_IsoIoSystems;

        public IsoIoSystemBuilder(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        /// <summary>Drops the IO systems built so far.</summary>
        public void Invalidate()
        {
            m_IsoIoSystems = null;
        }

        /// <summary>
        /// The isochronous IO system of the CPU whose partitions hold one of <paramref name="pipList"/>; where several
        /// do, the one with the number <paramref name="selectedNumber"/> (-1: none), else the first. Null where none does.
        /// </summary>
        public IIsoIOSystem GetIsoIoSystemOfCpu(IList<uint> pipList, int selectedNumber, bool? compileIsRunning)
        {
            IList<IIsoIOSystem> isoIoSystems = m_IsoIoSystems ?? BuildIsoIoSystems();
            m_IsoIoSystems = compileIsRunning == true ? isoIoSystems : null;

            List<IIsoIOSystem> candidates = isoIoSystems
                .Where(isoIoSystem => pipList != null && PnIsochronUtilities.GetAssignedPIPs(isoIoSystem.GetConfigObject()).Any(pip => pip >= 0 && pipList.Contains((uint)pip)))
                .ToList();

            if (selectedNumber != c_NoSelectedNumber)
            {
                IIsoIOSystem selected = candidates.FirstOrDefault(isoIoSystem => isoIoSystem.GetIoSystemNumber() == (uint)selectedNumber);
                if (selected != null)
                {
                    return selected;
                }
            }

            return candidates.FirstOrDefault();
        }

        private IList<IIsoIOSystem> BuildIsoIoSystems()
        {
            List<IIsoIOSystem> isoIoSystems = new List<IIsoIOSystem>();
            foreach (ICoreObject ioSystem in new IsoIoSystemSourceEnumerator(m_CoreObject).GetObjects())
            {
                IIsoIOSystem isoIoSystem = IsoIOSystemUtility.GetIsoIoSystemFactory(ioSystem, DeviceItemType.Get(ioSystem))?.CreateIsoIoSystem(ioSystem, true);
                if (isoIoSystem != null)
                {
                    isoIoSystems.Add(isoIoSystem);
                }
            }
            return isoIoSystems;
        }
    }
}
