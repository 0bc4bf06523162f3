/*
 * Holds only compile-time string constants used as icon ids, with no instance state or behaviour;
 * because they are const, their values are compiled into each assembly that references them, so
 * changing one needs those assemblies rebuilt.
 */
using Siemens.Welrator.PlcLanguages.PLCrossRef.Local;
using System.Resources;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView
{
    /// <summary>
    /// The icon ids of the assignment grid.
    /// </summary>
    public class AssignmentGridResource
    {
        // The icon ids the icon manager caches and the grid shows; each id is its resource name.
        public const string ICO_IECPL_ALBitPointerSelected = "ICO_IECPL_ALBitPointerSelected";
        /// <summary>
        /// From the AL bit pointer pair down to the AL pointer pair, the ids come in pairs: each
        /// Selected id is followed by a SelectedUn id with the same stem.
        /// </summary>
        public const string ICO_IECPL_ALBitPointerSelectedUn = "ICO_IECPL_ALBitPointerSelectedUn";
        public const string ICO_IECPL_ALBitSelected = "ICO_IECPL_ALBitSelected";
        public const string ICO_IECPL_ALBitSelectedUn = "ICO_IECPL_ALBitSelectedUn";
        public const string ICO_IECPL_ALByteBodySelected = "ICO_IECPL_ALByteBodySelected";
        public const string ICO_IECPL_ALByteBodySelectedUn = "ICO_IECPL_ALByteBodySelectedUn";
        public const string ICO_IECPL_ALByteFootSelected = "ICO_IECPL_ALByteFootSelected";
        public const string ICO_IECPL_ALByteFootSelectedUn = "ICO_IECPL_ALByteFootSelectedUn";
        public const string ICO_IECPL_ALByteHeadSelected = "ICO_IECPL_ALByteHeadSelected";
        public const string ICO_IECPL_ALByteHeadSelectedUn = "ICO_IECPL_ALByteHeadSelectedUn";
        public const string ICO_IECPL_ALByteSelected = "ICO_IECPL_ALByteSelected";
        public const string ICO_IECPL_ALByteSelectedUn = "ICO_IECPL_ALByteSelectedUn";
        public const string ICO_IECPL_ALPointerSelected = "ICO_IECPL_ALPointerSelected";
        public const string ICO_IECPL_ALPointerSelectedUn = "ICO_IECPL_ALPointerSelectedUn";
        /// <summary>
        /// The Empty id and the PE ids after it have no SelectedUn partner.
        /// </summary>
        public const string ICO_IECPL_Empty = "ICO_IECPL_Empty";
        public const string ICO_PE_ClockMemory = "ICO_PE_ClockMemory";
        public const string ICO_PE_InfoWarning = "ICO_PE_InfoWarning";
        public const string ICO_PE_Legend = "ICO_PE_Legend";
        public const string ICO_PE_RetainIndicator = "ICO_PE_RetainIndicator";
        public const string ICO_PE_SystemMemory = "ICO_PE_SystemMemory";

    }
}
