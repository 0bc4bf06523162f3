using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The trimmer lists for going online with a controller of the OMS+ object model: which attributes of
    /// the PLC program's objects are read (NeedeOMSAttributes4GoOnline), which type infos are read
    /// with the configured types (OMSpTypeInfos), and which object classes of the PLC program are
    /// blocks (OMSFilterObjects).
    /// </summary>
    internal class OmsPlusTrimmerList
    {
        /// <summary>
        /// The object classes of the blocks in the PLC program: DB, FB, FC, UDT, the generic OB and
        /// the OBs of each event class.
        /// </summary>
        private static readonly uint[] s_BlockClassRids =
        {
            2574,  // DB
            2578,  // FB
            2579,  // FC
            3932,  // UDT
            2610,  // OB
            2637, 2639, 2640, 2641, 2642, 2643, 2644, 2645, 2646, 2647, 2648, 2649, 2650, 2651, 2652, 2653,
            2654, 2655, 2656, 2657, 2658, 8440  // OBs of the event classes
        };

        /// <summary>
        /// The lists are the same for every OMS version of the project; the program's attributes
        /// include those the target's online extension hooks add.
        /// </summary>
        public OmsPlusTrimmerList(uint projectOms, ICoreObject target)
        {
            NeedeOMSAttributes4GoOnline = new PLCProgramTrimmerList(0, target.GetWorkingContext(), target).ToArray();
            OMSpTypeInfos = new ConfiguredTypesTrimmerList().ToArray();
            OMSFilterObjects = new List<uint>(s_BlockClassRids);
        }

        public uint[] NeedeOMSAttributes4GoOnline { get; }

        public uint[] OMSpTypeInfos { get; }

        public List<uint> OMSFilterObjects { get; }
    }
}
