using System;
using System.Linq;
using System.Text;
using System.IO;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Connections.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    internal class StationNode : TreeNode
    {
        #region Serialization
        // Station Node Byte Layout
        // 00 Length        sint32      Length of all byte which follow after this length.
        // 04 OptDataRet    byte
        // 05 TreeStr       C-Arch. str Station Prefix: Content depends on station type
        //                              S7-300: Logical rack number
        //                              S7-400: Ethernet address or E:Slot,F:Slot,S:Subsystemtyp
        //                              Always contains Containing station
        //                    2 Bytes   Stringlength
        //                    n Bytes   String 
        //                    1 Byte    Unicode-String-Flag
        //                   (0..m Byte Unicode- String if Unicode-String-Flag != 0)
        // m+1 CpuCount      sint32      Number of CPUs
        // CurCpu            Cpu Node    See comment of cpu serialization
        // m+CpuCount        byte        Countcounter, unused so far

        // Child structure symlist identifier defined in class OpcTags.
        internal override void SerializeSymbolInfo( BinaryWriter binaryWriter, uint version )
        {
            if (binaryWriter == null)
                return;

            // Serialize Object Data Retrieval of station node only at version > 0.
            if ( version > 0 )
            {
                // Object data retrieval byte, always 0. It is written only for version > 0,
                // matching the root header.
                UtilityClass.SerializeCArchiveByte( binaryWriter, 0 );
            }
            // Name of Station.
            UtilityClass.SerializeCArchiveString( binaryWriter, TreeStr );
            // CPU's of station.
            int cpuCount = this.ListChild.Count;
            // The count includes every child. The root only calls this for stations whose CPUs all
            // have content, so no CPU is skipped.
            UtilityClass.SerializeCArchiveInt32( binaryWriter, cpuCount );
            foreach( CpuNode curCpu in this.ListChild )
            {
                curCpu.SerializeSymbolInfo( binaryWriter, version );
            }
            // Count of 0 - Attributes not used yet
            UtilityClass.SerializeCArchiveCount( binaryWriter, 0 );
        }

        internal void SerializeTypeInfo( BlobCreator creator, uint version )
        {
            creator.SerializeUShort( (ushort)version );
            // The name is written as UTF-8 bytes with a 2-byte length prefix, so names over 65535
            // bytes do not fit.
            creator.SerializeByteArrayExt( 2, UTF8Encoding.UTF8.GetBytes(this.TreeStr) );
            creator.SerializeUShort( 0 );

            // remember position to write the number of realy saved cpu types later
            int counterPosition = 0;
            int cpuTypeCount = 0;
            // Stores the position of this placeholder. CPUs without type info write nothing, so
            // the real count is only known after the loop.
            counterPosition = creator.Index;
            creator.SerializeUShort( (ushort)cpuTypeCount );

            // for each cpu...
            foreach (CpuNode cpu in this.ListChild.OfType<CpuNode>())
            {
                if ( cpu.SerializeTypeInfo( creator, version ) )
                {
                    cpuTypeCount++;
                }
            }

            // save the number of really saved cpu types at the position stored before. This is because empty type informations are not serialized.
            creator.SerializeUShort( (ushort)cpuTypeCount, counterPosition );
        }
        #endregion

        internal StationNode(TreeNode parent)
            : base(parent)
        {
        }

        internal override bool HasContent
        {
            get
            {
                bool allCpusHaveContent = true;
                // A station with no CPUs has no content, so it is left out of export and dumps.
                if( this.ListChild.Count > 0 )
                {
                    foreach( CpuNode cpu in this.ListChild )
                    {
                        // One CPU without content excludes the whole station from symbol export.
                        allCpusHaveContent &= cpu.HasContent;
                    }
                }
                else
                {
                    allCpusHaveContent = false;
                }
                return allCpusHaveContent;
            }
        }

        internal bool HasTypeinfo
        {
            get
            {
                // True as soon as any CPU has type info, which is looser than HasContent.
                if ( this.ListChild.Count > 0 )
                {
                    foreach ( CpuNode cpu in this.ListChild )
                    {
                        if ( cpu.HasTypeinfo )
                        {
                            return true;
                        }
                    }
                }

                return false;               
            }
        }

        internal void GetHAActivatedCount(out int haActivatedCountS7, out int haActivatedCountS7Opt)
        {
            int tmpHaActivatedCountS7 = 0;
            int tmpHaActivatedCountS7Opt = 0;

            // For each CPU in station
            foreach (var curCpu in this.ListChild.Cast<CpuNode>())
            {
                // Each CPU's HA count goes to exactly one of the two totals, depending on whether
                // the CPU is S7-optimized.
                if (curCpu.IsS7Optimized)
                {
                    tmpHaActivatedCountS7Opt += curCpu.GetHAActivatedCount();
                }
                else
                {
                    tmpHaActivatedCountS7 += curCpu.GetHAActivatedCount();
                }
            }
            haActivatedCountS7 = tmpHaActivatedCountS7;
            haActivatedCountS7Opt = tmpHaActivatedCountS7Opt;
        }

        internal void DumpDetails( string loggingRoot )
        {
            // For each CPU in station
            if( this.ListChild.Count > 0 )
            {
                foreach( CpuNode curCpu in this.ListChild.Cast<CpuNode>() )
                {
                    curCpu.DumpDetails( loggingRoot );
                }
            }
        }
    }
}
