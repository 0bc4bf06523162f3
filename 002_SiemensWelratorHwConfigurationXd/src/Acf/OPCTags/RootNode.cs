using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Connections.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    internal class RootNode
    {
        private IList<ICoreObject> m_ListOfTags = null;
        private Dictionary<ICoreObject, List<NewOpcTagSettings>> m_TagSettingsDictionary = null;

        #region Constructor

         internal RootNode(IConfigBase opcServer)
        {
             StationList1 = new Dictionary<IConfigBase, StationNode>();
             AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
             // Defaults to false when the server object lacks the attribute.
             IsEuLoHiSupported = opcServer.AttributeAccess.GetAnyAttribute<bool>("PcOpcEuLoHiSupported",attributeAccessCode,false);
        }
        #endregion

        #region StationList1        
        /// <summary>
        /// station which contains all cpus
        /// </summary>
        internal Dictionary<IConfigBase, StationNode>  StationList1 
        { 
            get; 
            set;
        }

        #endregion

        #region IsEuLoHiSupported
        internal bool IsEuLoHiSupported
        { 
            get; 
            set;
        }
        #endregion

        /// <summary>
        /// Add station
        /// </summary>
        internal StationNode GetOrAddStation(IConfigBase device)
        {    
            StationNode theStation;
            if(!StationList1.TryGetValue(device, out theStation))
            {
                // Stations are top-level nodes, so they have no parent. The device name becomes
                // the station prefix that gets serialized.
                theStation = new StationNode(null);
                theStation.TreeStr = AttributeUtilities.GetName((IConfigObject)device);
                StationList1[device] = theStation;
            }

            return theStation;
        }

        internal IList<string> GetFirstCpuConns()
        {
            StationNode station = null;
            // Takes the first station in dictionary enumeration order and assumes its first child
            // is a CpuNode. A station with no CPUs yields null.
            foreach( StationNode n in StationList1.Values )
            {
                station = n;
                break;
            }
            
            if (station!=null && station.ListChild.Count > 0)
            {   
                return (( CpuNode ) station.ListChild[0]).ConNames;
            }
            return null;
        }

        internal void AddCpu( IConfigBase cpu, IConfigObject opcServer )
        {
            if ( cpu == null )
            {
                throw new ArgumentNullException( "cpu" );
            }
            if ( opcServer == null )
            {
                throw new ArgumentNullException( "opcServer" );
            }
            // Add new station node if it does not exist yet.
            StationNode theStation = GetOrAddStation( NavigationUtilities.GetDevice( cpu ) );

            // Create CPU-Node and add to tree
            CpuNode theCpu = new CpuNode( cpu.ConfigObject, opcServer, null );
            // ignore cpu without any connection(NEW_REQ_DCP)
            if( theCpu.ConNames.Count > 0 )
            {
                theStation.ListChild.Add( theCpu );
                theCpu.CollectRootTags();
                // Add DB symbols from DB info to station.
                MapDBSymbolsToStation( theCpu );
            }
        }

        internal void AddConfiguredCpu( IConfigBase cpu, IConfigObject opcServer,IList<ICoreObject> listOfTags, CoreBlob blob )
        {
            if (cpu == null)
                throw new ArgumentNullException("cpu");

            if (opcServer == null)
                throw new ArgumentNullException("opcServer");

            if (listOfTags == null)
                throw new ArgumentNullException("listOfTags");

            if (blob == null)
                throw new ArgumentNullException("blob");

            m_ListOfTags = listOfTags;

            // Add new station node if it does not exist yet.
            StationNode theStation = GetOrAddStation(NavigationUtilities.GetDevice(cpu));

            // Create CPU-Node and add to tree
            CpuNode theCpu = new CpuNode(cpu.ConfigObject, opcServer, null);

            // Moved DeSerialization here to make live easier for child nodes
            theStation.ListChild.Add(theCpu);
            // Deserialization must run before the configured tags are collected, because the
            // collection step reads m_TagSettingsDictionary. It also replaces the settings of any
            // earlier CPU.
            DeSerializeTagSettings(blob);
            theCpu.CollectConfiguredRootTags(m_ListOfTags,m_TagSettingsDictionary);
            
            // Add DB symbols from DB info to station.
            MapConfiguredSymbolsToStation( theCpu );
        }

        // Add Symbols of DB to Station.
        internal void MapDBSymbolsToStation( TreeNode cpuNode )
        {
            if (cpuNode == null)
                throw new ArgumentNullException("cpuNode");

            foreach( SymNode theRootNode in cpuNode.ListChild )
            {
                if( theRootNode.DBMemberCollection != null )
                {
                    theRootNode.FetchDBMemberTag( true );
                }
            }
        }

        // Add Symbols of DB to Station.
        internal void MapConfiguredSymbolsToStation(TreeNode cpuNode)
        {
            if (cpuNode == null)
                throw new ArgumentNullException("cpuNode");

            foreach (SymNode theRootNode in cpuNode.ListChild)
            {
                if (theRootNode.DBMemberCollection != null)
                {
                    theRootNode.FetchConfiguredMemberTag(m_ListOfTags, m_TagSettingsDictionary, true);
                }
            }
        }

        // Serialize the symbols of all stations into blob for OPC Export.
        internal void SerializeSymbolInfoTree( Stream stream, uint version )
        {
            BinaryWriter bw = new BinaryWriter( stream );
            // Version 0 writes no header. Any higher version writes the CObject tag -1 followed by
            // the version and a zero byte, so the version must fit in one byte. For example, 256
            // would be written as 0.
            if ( version > 0 )
            {
                UtilityClass.SerializeCArchiveInt32( bw, -1 ); // CObject tag sint32 -1
                UtilityClass.SerializeCArchiveByte( bw, (byte)version );
                UtilityClass.SerializeCArchiveByte(bw, (byte)0);
            }
            // Only stations whose every CPU has content are written, and the count written first
            // must equal the number of station records that follow, so the count is taken from
            // this filtered list.
            List<StationNode> nonEmptyStationNodes = this.GetNonEmptyStationNodes( StationList1 );

            UtilityClass.SerializeCArchiveInt32( bw, nonEmptyStationNodes.Count );
            foreach ( StationNode curStation in nonEmptyStationNodes )
            {
                // Always true for stations from GetNonEmptyStationNodes, so it never drops a
                // station after the count has been written.
                if ( curStation.HasContent )
                {
                    curStation.SerializeSymbolInfo( bw, version );
                }
            }
            // Count of 0 - Attributes not used yet
            UtilityClass.SerializeCArchiveCount( bw, 0 );
        }

        internal void SerializeTypeInfoTree( Stream stream, ushort version )
        {
            BlobCreator creator;
            creator = new BlobCreator( 1000 );

            // the version number
            creator.SerializeUShort( version );
            // saved length of content after length field
            creator.SerializeUShort( 0 );
            // number of stations with content
            List<StationNode> stations = GetStationsWithTypeinfo( StationList1 );
            // The station count is cast to ushort, so more than 65535 stations would wrap.
            creator.SerializeUShort( (ushort)stations.Count );

            // for each station...
            foreach ( StationNode station in stations )
            {
                station.SerializeTypeInfo( creator, version );
            }

            // put blob as stream to output stream
            BinaryWriter binaryWriter = new BinaryWriter( stream );
            // The whole blob is written at once after all stations are serialized. The
            // BinaryWriter is neither flushed nor disposed, so the caller keeps ownership of the
            // stream.
            binaryWriter.Write( creator.ToByteArray() );
        }

        private List<StationNode> GetNonEmptyStationNodes( Dictionary<IConfigBase, StationNode> stationList1 )
        {
            List<StationNode> ret = new List<StationNode>();
            // Reads the StationList1 property, not the parameter, so the argument passed in has no
            // effect.
            foreach( StationNode node in StationList1.Values )
            {
                if ( node.HasContent )
                {
                    ret.Add( node );
                }
            }
            return ret;
        }

        private List<StationNode> GetStationsWithTypeinfo( Dictionary<IConfigBase, StationNode> stationList1 )
        {
            List<StationNode> ret = new List<StationNode>();
            // Like GetNonEmptyStationNodes, this reads the property, not the parameter. A station
            // counts if at least one of its CPUs has type info.
            foreach( StationNode node in StationList1.Values )
            {
                if ( node.HasTypeinfo )
                {
                    ret.Add( node );
                }
            }
            return ret;
        }

        // deserialize the TagTable with the Folders and save paths in folderlist
        private void DeSerializeTagSettings( CoreBlob settingsBlob )
        {
            // The dictionary is reused across CPUs and cleared each time, so it holds only the
            // settings of the blob being read now.
            if ( m_TagSettingsDictionary == null )
            {
                m_TagSettingsDictionary = new Dictionary<ICoreObject, List<NewOpcTagSettings>>();
            }
            m_TagSettingsDictionary.Clear();

            DeSerializeTagSettingsInternal(settingsBlob, ref m_TagSettingsDictionary, ref m_ListOfTags);
        }

        internal static void DeSerializeTagSettingsInternal(CoreBlob settingsBlob, ref Dictionary<ICoreObject, List<NewOpcTagSettings>> tagSettingsDictionary, ref IList<ICoreObject> listOfTags)
        {
            BlobCreator creator = new BlobCreator(settingsBlob);

            // variables needed for serialization
            DlcVersion dlcVersion;
            String versionString = creator.DeSerializeString();
            GeneralUtilities.ParseDlcVersion(out dlcVersion, versionString, null);

            // number of tag rows for the entire selection table
            int numberOfRows = creator.DeSerializeInt();

            for (int indexTag = 0; indexTag < numberOfRows; indexTag++)
            {
                // 1. step: determine for each OpcTagSettings object ...
                NewOpcTagSettings opcTagSettings = new NewOpcTagSettings();
                opcTagSettings.Visible = creator.DeSerializeBool();

                // TagAccessRights have to be saved as int in DLC because boolean leads to wrong value in deserialization
                opcTagSettings.TagAccessRights = (AccessRights)creator.DeSerializeInt();
                opcTagSettings.IndexOfConnection = creator.DeSerializeInt();
                opcTagSettings.EuLo = creator.DeSerializeDouble();
                opcTagSettings.EuHi = creator.DeSerializeDouble();

                // .. the index corresponding to the fixed list (before PLUS-CAM-main related execution).
                int index = creator.DeSerializeInt();
                opcTagSettings.IndexIntoFixedIndexCollection = index;
                // An index outside the tag list gives no object. The row is still read in full so
                // the stream stays aligned, but it is not stored.
                ICoreObject foundObject = (index >= 0 && index < listOfTags.Count) ? listOfTags[index] : null;

                // .. the corresponding common object identifier.
                int len = creator.DeSerializeInt();
		        byte[] identifier = creator.DeSerializeByteArrayOfKnownSize( len );
                opcTagSettings.CommonObjectIdentifier = identifier;

                // HDA settings
                if ( dlcVersion != null && dlcVersion.Major > 2 )
                {
                    opcTagSettings.HdaActivated = creator.DeSerializeBool();
                    // Deadband and sampling rate are present only when HDA is activated, so this
                    // read order must match the writer exactly.
                    if ( opcTagSettings.HdaActivated )
                    {
                        opcTagSettings.HdaDeadband = creator.DeSerializeDouble();
                        opcTagSettings.HdaSamplingRate = creator.DeSerializeDouble();
                    }
                }

                // 2. insert into dictionary.
                if ( foundObject != null && tagSettingsDictionary != null )
                {
                    // Insert this tag settings object into a dictionary where the key is the tag/instance name and the value a list of OpcTagSettings.
                    // The list contains tag settings objects for each connection, if the connection is active for this variable.
                    List<NewOpcTagSettings> settingsList;
                    // One tag may have several rows, one per active connection, so settings are
                    // collected in a list per tag object in blob order.
                    bool isFound = tagSettingsDictionary.TryGetValue(foundObject, out settingsList);
                    if (isFound)
                    {
                        settingsList.Add(opcTagSettings);
                    }
                    else
                    {
                        List<NewOpcTagSettings> settingsList2 = new List<NewOpcTagSettings> { opcTagSettings };
                        tagSettingsDictionary.Add(foundObject, settingsList2);
                    }
                }
            }
        }

        internal void AddTagSettings(ICoreObject key, NewOpcTagSettings settings)
        {
            // Insert this tag settings object into a dictionary where the key is the tag/instance name and the value a list of OpcTagSettings. 
            // The list contains tag settings objects for each connection, if the connection is active for this variable.
            if (m_TagSettingsDictionary != null)
            {
                List<NewOpcTagSettings> settingsList;
                bool isFound = m_TagSettingsDictionary.TryGetValue(key, out settingsList);
                if (isFound)
                {
                    settingsList.Add(settings);
                }
                else
                {
                    List<NewOpcTagSettings> settingsList2 = new List<NewOpcTagSettings> { settings };
                    m_TagSettingsDictionary.Add(key, settingsList2);
                }
            }
        }

        internal void GetHAActivatedCount(out int haActivatedCountS7, out int haActivatedCountS7Opt)
        {
            haActivatedCountS7 = 0;
            haActivatedCountS7Opt = 0;
            // Sums the per-station counts, which are split into optimized and non-optimized S7
            // CPUs.
            foreach (var pair in StationList1)
            {
                int tmpHaActivatedCountS7 = 0;
                int tmpHaActivatedCountS7Opt = 0;

                pair.Value.GetHAActivatedCount(out tmpHaActivatedCountS7, out tmpHaActivatedCountS7Opt);
                haActivatedCountS7 += tmpHaActivatedCountS7;
                haActivatedCountS7Opt += tmpHaActivatedCountS7Opt;
            }
        }

        internal void DumpDetails( string loggingRoot )
        {
            foreach( StationNode station in StationList1.Values )
            {
                if( station.HasContent )
                {
                    station.DumpDetails( loggingRoot );
                }
            }
        }
    }
}
