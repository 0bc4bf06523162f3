using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.Algoritm.CRC32;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using PLI = Siemens.Welrator.Lang.PLInternal;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Helper to check if a OMS+ type is valid in the PLC
    /// </summary>
    internal struct OMSpTypeInfoDownloadKeys
    {
        /// <summary>
        /// A special key for blocks without any structure information
        /// </summary>
        public const string Invalid = "-";

        /// <summary>
        /// The four fields together form the key; a CRC of 0 marks the key as invalid whatever the
        /// other fields hold.
        /// </summary>
        public readonly DateTime StructureModified;
        public readonly DateTime OMSpTypeModified;
        public readonly uint CRC;
        public readonly int BlockNumber;

        public bool Valid { get { return CRC != 0; } }

        /// <summary>
        /// An invalid key is always stored as "-", never as the formatted fields.
        /// </summary>
        public string Keys { get { return Valid ? ToString() : Invalid; } }

        /// <summary>
        /// Creates a valid OMSp type tag with as much information as available.
        /// </summary>
        public OMSpTypeInfoDownloadKeys(ICoreObject block, List<byte[]> typeInfos)
        {
            CRC = CalculateCRC(typeInfos);
            BlockNumber = block.GetBlockNumber();
            var ts = block.GetAttributeSet<ITimestampData>();
            StructureModified = ts.StructureModified;
            OMSpTypeModified = ts.OMSpTypeModified;
        }

        /// <summary>
        /// Creates an invalid tag or parses its content from a string.
        /// </summary>
        /// <param name="keyString">Key string as created by ToString</param>
        public OMSpTypeInfoDownloadKeys(string keyString)
        {
            // Anything that does not split into exactly four parts, including "-", yields an
            // invalid key instead of throwing.
            var data = keyString.Split(':');
            if (data.Length != 4)
            {
                CRC = 0;
                BlockNumber = 0;
                StructureModified = DateTime.MinValue;
                OMSpTypeModified = DateTime.MinValue;
                return;
            }
            
            // The CRC is written as hex without a prefix by ToString, so it is parsed as hex; the
            // other parts are decimal.
            CRC = uint.Parse(data[0], NumberStyles.AllowHexSpecifier); //must match ToString
            BlockNumber = int.Parse(data[1]);
            StructureModified = ToDateTime(data[2]);
            OMSpTypeModified = ToDateTime(data[3]);
        }

        /// <summary>
        /// Loads the OMSp type CRC from the OM, but timestamps from the declaration.
        /// </summary>
        /// <remarks>This is only possible because modified only changes for editing, not when loading and declaration can be fetched when loading is done.</remarks>
        public OMSpTypeInfoDownloadKeys(ICoreObject block)
        {
            var typeInfos = GetTypeInfoFromBlock(block);
            // No type info gives CRC 0, and the key is then left invalid with no block number or
            // timestamps.
            CRC = CalculateCRC(typeInfos);

            if (CRC == 0)
            {
                BlockNumber = 0;
                StructureModified = DateTime.MinValue;
                OMSpTypeModified = DateTime.MinValue;
                return;
            }
            
            string defaultMapping;
            var support = block.GetCommonService<PLI.BlockInterface.IBlockInterfaceCompileSupport>();
            var existing = (TypeInfoContainer)support.GetTypeInfoContainer(out defaultMapping);
            // Only the first type info binary is loaded to read its timestamps.
            var t = new List<byte[]>() { typeInfos[0] };
            existing.LoadBinaries(t);
            var ti = existing.GetTypeInfoList()[0];

            // PLC time values are converted so they compare equal to the timestamps kept on the
            // block.
            StructureModified = ti.ModificationTime.ConvertPLCToESTime();
            OMSpTypeModified = ti.ReserveDataModified.ConvertPLCToESTime();
            BlockNumber = block.GetBlockNumber();
        }
        
        internal static List<byte[]> GetTypeInfoFromBlock(ICoreObject block)
        {
            // Yields null when the loadable binary is not of the expected kind, which CalculateCRC
            // treats as missing.
            return ((block.GetIECPLObject().LoadableBinary as IPlusLoadableBinary) as IPlusLoadableBinaryBase)?.GetOmspStructData();
        }

        private static DateTime ToDateTime(string ticks)
        {
            return new DateTime(long.Parse(ticks));
        }

        /// <summary>
        /// Calculates the checksum
        /// </summary>
        /// <returns>returns 0 if missing type infos</returns>
        private static uint CalculateCRC(IList<byte[]> typeInfos)
        {
            // Null or empty input returns 0 so that the key counts as invalid.
            if (typeInfos == null || typeInfos.Count == 0)
            {
                return 0;
            }
            Calculator c = new Calculator();

            // The CRC runs over all binaries in order, so reordering them changes the key.
            foreach (var ti in typeInfos)
            {
                for (int i = 0; i < ti.Length; i++)
                {
                    c.Compute(ti[i]);
                }
            }

            return c.CRC;
        }

        public override string ToString()
        {
            // Ticks keep the full DateTime precision, so parsing the string gives back equal
            // timestamps; the field order must match the parsing constructor.
            return $"{CRC:X}:{BlockNumber}:{StructureModified.Ticks}:{OMSpTypeModified.Ticks}";
        }

        /// <summary>
        /// Validates the OMSp Type tag against the PLC and sets new tag and timestamps if necessary
        /// </summary>
        /// <param name="decl">Source for timestamps and CRC</param>
        /// <param name="typeInfos">Data from UMAC to download again if necessary</param>
        public static string ValidateOMSpTypeInfo(IDeclaration decl, List<byte[]> typeInfos)
        {
            var block = decl.CoreObject;

            //From the compiled code (no decl update on target at this time)            
            var compiled = new OMSpTypeInfoDownloadKeys(block, typeInfos);

            //From the PLC
            var actual = block.GetIECPLExpandoData("OMSpTypeInfoDownloadKeys", null as string);

            // With no stored key or only the invalid marker, the compiled key is taken as is.
            if (actual == null || actual == OMSpTypeInfoDownloadKeys.Invalid)
            {
                return compiled.Keys; //We got the type info in LoadBinary already, so we know it matches compiled
            }
            else //We have a saved tag, so the block has been loaded. Can we use the compiled data or what?
            {
                var load = new OMSpTypeInfoDownloadKeys(actual);
                // Same block number and timestamps but a different CRC means the type info changed
                // without its timestamp moving, so a new timestamp is set and the type info
                // rebuilt.
                if (load.Valid && load.CRC != compiled.CRC
                    && load.BlockNumber == compiled.BlockNumber
                    && load.StructureModified == compiled.StructureModified
                    && load.OMSpTypeModified == compiled.OMSpTypeModified)
                {
                    var now = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow;
                    decl.BlockTimestamps.Set(Timestamps.OMSpTypeModified, now);
                    var root = decl.RootPart;

                    //we do the same check and set here as PartCompileFactory.FinishCompile
                    if (root.PartCoreObject.GetCoreAttributes().IsConstant)
                    {
                        // Constant root parts also keep the timestamp in their version data, so it
                        // has to be set there too.
                        root.VersionData.OMSpTypeModified = now;
                    }

                    var localtypeInfos = ConfiguredTypes.BuildTypeInfo(decl, out _);
                    // The caller's list is replaced in place, so the caller downloads the rebuilt
                    // type info.
                    typeInfos.Clear();
                    typeInfos.AddRange(localtypeInfos);
                    // The key is computed again so its CRC and timestamp match the rebuilt data.
                    compiled = new OMSpTypeInfoDownloadKeys(block, typeInfos);
                }
                return compiled.Keys;
            }
        }
    }
}
