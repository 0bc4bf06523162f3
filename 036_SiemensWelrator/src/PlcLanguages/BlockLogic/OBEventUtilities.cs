using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utility Class for OB Events.
    /// </summary>
    public static class OBEventUtilities
    {
        /// <summary>
        /// Invalid io sys number.
        /// </summary>
        public const UInt32 InvalidIoSysNum = 0xFFFFFFFF;

        /// <summary>
        /// Gets the CycleTime in the unit provided.
        /// </summary>
        /// <param name="eventObject">Event object</param>
        /// <param name="unit">Unit in which cycletime is requested.</param>
        /// <returns>Value of cycletime.</returns>
        public static double GetCyclicTime(ICoreObject eventObject, TimeUnit unit)
        {
            // Values are stored in microseconds. For example, a stored 10000 gives 10 ms or
            // 10000000 ns.
            if (eventObject == null)
            {
                throw new ArgumentNullException("eventObject", "GetCyclicTime");
            }

            // c1.getAttributeSet cannot be used here since we want to allow this call if the
            // CoreObject is in TRef-Mode; or in general, the attribute is defined but no value
            // has been set
            var aset = eventObject.GetAttributeSet<ICyclicInterruptEventData>();
            double retValue;
            switch (unit)
            {
                case TimeUnit.Nanoseconds:
                    // The nanosecond result is microseconds times 1000.
                    retValue = (double) aset.CyclicTime*1000L;
                    break;
                case TimeUnit.Microseconds:
                    retValue = (double) aset.CyclicTime;
                    break;
                case TimeUnit.Milliseconds:
                    // The millisecond result is floating-point division, so 1500 gives 1.5.
                    retValue = (double) aset.CyclicTime/1000L;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unit", "GetCyclicTime - Call with invalid time unit");
            }

            return retValue; ;
        }

        /// <summary>
        /// Gets the Phase Shift time in the unit provided.
        /// </summary>
        /// <param name="eventObject">Event object</param>
        /// <param name="unit">Unit in which phase shift is requested.</param>
        /// <returns>Value of phase shift time.</returns>
        public static double GetPhaseShift(ICoreObject eventObject, TimeUnit unit)
        {
            if (eventObject == null)
            {
                throw new ArgumentNullException("eventObject");
            }

            // c1.getAttributeSet cannot be used here since we want to allow this call if the
            // CoreObject is in TRef-Mode; or in general, the attribute is defined but no value
            // has been set
            var aset = eventObject.GetAttributeSet<ICyclicInterruptEventData>();
            double retValue;
            switch (unit)
            {
                case TimeUnit.Nanoseconds:
                    // This uses the same microsecond base and the same conversion factors as
                    // GetCyclicTime.
                    retValue = (double)aset.PhaseShift * 1000L;
                    break;
                case TimeUnit.Microseconds:
                    retValue = (double)aset.PhaseShift;
                    break;
                case TimeUnit.Milliseconds:
                    retValue = (double)aset.PhaseShift / 1000L;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unit",
                                                          "GetCyclicTime - Call with invalid time unit");
            }

            return retValue; ;
        }

        /// <summary>
        /// Gets the download time for a given event object (OB).
        /// </summary>
        /// <param name="eventObject">eventObject for which the download time is requested.</param>
        /// <returns>Download Time (for the first call, initial creation time of the event object will be returned)</returns>
        public static DateTime GetEventDownloadTime(this ICoreObject eventObject)
        {
            // There is no null check here, unlike in the setter.
            return eventObject.GetExpandoAttribute<DateTime>("DownloadTime");
        }

        /// <summary>
        /// Set the download time to the time passed.
        /// </summary>
        /// <param name="eventObject">event object to set time for.</param>
        /// <param name="downloadTime">Time of download.</param>
        public static void SetEventDownloadTime(this ICoreObject eventObject, DateTime downloadTime)
        {
            // A null event object is ignored silently; no exception is thrown.
            if (eventObject != null)
            {
                eventObject.SetExpandoAttribute("DownloadTime", downloadTime);
            }
        }

        /// <summary>
        /// Retrieves the classic priority for the given block using the catalog data.
        /// </summary>
        /// <param name="block">the block</param>
        /// <param name="prio">return value for the priority</param>
        /// <returns>true if the priority could be determined from the catalog</returns>
        public static bool GetClassicPriority(IIECPLObject block, out uint prio)
        {
            prio = 0;

            object res;
            var args = new NameObjectCollection(3)
                       {
                           {"OBNumber", block.Number},
                           {"Controller", block.ControllerTarget}
                       };

            // The result comes back through res, and the priority comes back through args under
            // "OBPriority". Both are unboxed directly, so any other types would throw an invalid
            // cast.
            block.CoreObject.GetCommonService<IHwcnBasicsFacade>().CallMethod("GetOBInfo", "IECPL", args, out res);

            if ((bool) res)
            {
                prio = (uint) args["OBPriority"];
            }

            return (bool) res;
        }

        /// <summary>
        /// Gets the PIP name for a Plc.
        /// </summary>
        /// <param name="plc">Plc for which the name of the PIP should be returnd.</param>
        /// <param name="pip">PIP</param>
        /// <returns>Name of the PIP.</returns>
        public static string GetPipNameFromSystemConstants(VELVOTROInfo plc, uint pip)
        {
            if (null == plc)
            {
                return null;
            }

            // Simulation targets never get a PIP name.
            if (plc.Environment == TargetEnvironment.Simulation)
            {
                return null;
            }

            // iterate constants
            var controller = plc.ControllerTarget;
            var tagService = plc.Services.Get<ITagService>();

            var constantTagType = controller.Context.Meta.GetObjectType("Siemens.Automation.DomainModel.SimaticConstantTagData");
            var tagList = tagService.FindControllerTargetTags(controller, constantTagType);

            if (tagList != null && 0 < tagList.Count)
            {
                foreach (IBLTag tag in tagList)
                {
                    uint value;

                    // Only system-defined tags of type PIP, compared case-insensitively, whose
                    // value parses as unsigned are considered. The first one matching pip wins.
                    if ((tag.IsSystemDefined)
                        && ("PIP" == tag.DataTypeName.ToUpperInvariant())
                        && (uint.TryParse(tag.Value, out value)))
                    {
                        if (pip == value)
                        {
                            return tag.Name;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unpacks a networkwide pip number blob.
        /// </summary>
        /// <param name="binaryBlob">the blob to use</param>
        /// <returns>List of unpacked PIPs.</returns>
        public static List<uint> GetPipListFromBinaryBlob(CoreBlob binaryBlob)
        {
            var pipList = new List<uint>();

            if (binaryBlob == null)
            {
                // A missing blob yields the single value 65535.
                pipList.Add(65535u);
            }
            else
            {
                using (Stream blobStream = binaryBlob.GetStream(BlobMode.Plain, FileAccess.Read))
                {
                    blobStream.Seek(0, SeekOrigin.Begin);

                    // blobs are stored in little endian
                    int lowestByteLittle;
                    while ((lowestByteLittle = blobStream.ReadByte()) != -1)
                    {
                        int lower2ByteLittle = blobStream.ReadByte();
                        int upper2ByteLittle = blobStream.ReadByte();
                        int highestByteLittle = blobStream.ReadByte();
                        if (lower2ByteLittle == -1 || upper2ByteLittle == -1 || highestByteLittle == -1)
                        {
                            break;
                        }

                        pipList.Add((uint)(byte)lowestByteLittle | ((uint)(byte)lower2ByteLittle << 8) | ((uint)(byte)upper2ByteLittle << 16) | ((uint)(byte)highestByteLittle << 24));
                    }
                }
            }

            return pipList;
        }    

        /// <summary>
        /// Packs a networkwide pip number blob.
        /// </summary>
        /// <param name="pipList">List of PIPs to store in the blob.</param>
        /// <returns>Core Blob.</returns>
        public static CoreBlob InitializeBinaryBlobFromPipList(List<uint> pipList)
        {
            if (pipList == null)
            {
                throw new ArgumentNullException("pipList");
            }

            var blob = new CoreBlob();
            using (Stream blobStream = blob.GetStream(BlobMode.Plain, FileAccess.Write))
            {
                blobStream.Seek(0, SeekOrigin.Begin);

                // Each PIP is written as four little-endian bytes, so an empty list gives an empty
                // blob.
                foreach (uint pip in pipList)
                {
                    blobStream.WriteByte((byte)(pip));
                    blobStream.WriteByte((byte)(pip >> 8));
                    blobStream.WriteByte((byte)(pip >> 16));
                    blobStream.WriteByte((byte)(pip >> 24));
                }

                blobStream.Flush();
            }

            return blob;
        }

        /// <summary>
        /// Retrieves the PIP list of a block.
        /// </summary>
        /// <param name="block">block to retrieve the PIPs from</param>
        /// <returns>list of PIPs</returns>
        internal static List<uint> GetPipList(IBlock block)
        {
            // Synchronous-cycle OBs take their PIPs from the expando blob. All other blocks are
            // cast to IOnlinePlusCodeBlock and give their single OBData PIP.
            var pipList = StringDefs.OBSubtypes.EqualsSynchronousCycle(block.Subtype)
                ? GetPipListFromBinaryBlob((CoreBlob)((IExpandoAttributeAccess)block).GetExpandoBlockAttribute("SyncCycleObAllowedPIP"))
                : new List<uint> { ((IOnlinePlusCodeBlock)block).OBData.PIP };
            return pipList;
        }
    }
}
