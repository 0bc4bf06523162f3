/*
 * Keeps a two-way mapping between integer Simotion IDs and string Utah IDs. The mapping lives in a
 * Hashtable keyed by Simotion ID, with a side table from Simotion name texts to static IDs.
 * CommandMap fills both tables from a persisted stream when connected. When no stream can be
 * opened, it fills them from an XML resource embedded in the assembly instead, and it writes them
 * back on Disconnect when Dirty is set. New IDs are handed out in sequence from a fixed range, and
 * loading moves the next free ID past every ID it reads. CommandMapNotPersistent is an in-memory
 * variant with its own ID range and no storage.
 */
using System;
using System.Resources;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using Siemens.Welrator.Hmi.Utah.Common.Base;

using MCOEMWorkbenchLib;
using System.Xml;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    /// <summary>
    /// Structure of command-mapping-xml-file infos about one command 
    /// </summary>
    internal class CommandXMLInfos
    {
        /// <summary>
        /// Raw inner text of the matching child elements, empty when a child is missing; an empty
        /// simotionID makes Init's Int32.Parse throw, so Init returns false.
        /// </summary>
        public string simotionName;
        public string simotionID;
        public string utahID;

        internal CommandXMLInfos()
        {
            this.simotionName = string.Empty;
            this.simotionID = string.Empty;
            this.utahID = string.Empty;
        }

        internal CommandXMLInfos(string simotionName, string simotionID, string utahID)
        {
            this.simotionName = simotionName;
            this.simotionID = simotionID;
            this.utahID = utahID;
        }
    }

    /// <summary>
    /// Summary description for CommandMap.
    /// </summary>
    public class CommandMap: Hashtable, ICommandMap, IOEMConnection, ISimotionPersistence
	{
		/// <summary>
		/// Inclusive range for IDs from CreateSimotionID: 50000 is the first one handed out, and
		/// 55000 can still be assigned because the limit is checked before the increment.
		/// </summary>
		private const int	startUtahRange = 50000;
        private const int   endUtahRange = 55000;

		/// <summary>
		/// Format and width must agree: "d8" zero-pads the total length to exactly the eight
		/// characters that Load reads back before parsing.
		/// </summary>
		private const string HEADERFORMAT = "d8";
		private const int	 HEADERLENGTH = 8;
		/// <summary>
		/// Each persisted record is ID, separator, text, separator, then commandSeperator, such as
		/// "50000;res1;\r\n"; simotionIdTextsSeperator appears once, between the name-text section
		/// and the Utah-ID section.
		/// </summary>
		private const string attributeSeperator = ";";
		private const string commandSeperator = "\r\n";
		private	const string simotionIdTextsSeperator = "\r\r";

		private IOEMSimotion		simotion;
		private int					nextFreeSimotionID;
		private bool				dirty;
		/// <summary>
		/// Cached resource bytes, filled lazily by the CommandMapXml property.
		/// </summary>
		private byte[]				commandMapXml = null;
		/// <summary>
		/// Maps name text to static Simotion ID; Add rejects duplicate keys, which Init treats as
		/// failure and Load ignores.
		/// </summary>
		private Hashtable			simotionIdTexts;
		private	bool				connected = false;

		private string				streamName = "UTAHINTEGRATION_COMMANDMAP";

		public CommandMap()
		{
			nextFreeSimotionID = startUtahRange;
			dirty = false;
			simotionIdTexts	= new Hashtable(10);	
		}

        /// <summary>
        /// reads commands (simotionname, simotion-ID and utahID) from command-mapping-xml-file 
        /// </summary>
        /// <returns>commandario contains information of all commands</returns>
        private CommandXMLInfos[] ReadCommandsFromResx()
        {
            ArrayList commands = new ArrayList(30);
            byte[] commandMapXml = this.CommandMapXml;
            // A missing resource, an empty decoding and a missing node list all return null, so
            // Init sees the same failure in each case.
            if (commandMapXml == null)
            {
                return null;
            }

            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            string xmlString = asciiEncoding.GetString(commandMapXml);
            if (xmlString == string.Empty)
            {
                return null;
            }            
            XmlDataSupplier xmlDataSupplier = new XmlDataSupplier();            
            XmlNodeList commandNodes = ((IXmlDataSupplier)xmlDataSupplier).GetNodesWithTagNameFromString(xmlString, "Command");

            if (commandNodes == null)
            {
                return null;
            }

            //Parse commands from XML
            foreach (XmlNode commandNode in commandNodes)
            {
                string simotionName = GetChildEntry(commandNode, "SimotionName");
                string simotionID = GetChildEntry(commandNode, "SimotionID");
                string utahID = GetChildEntry(commandNode, "UtahID");                
                CommandXMLInfos commandInfos = new CommandXMLInfos(simotionName, simotionID, utahID);        
                commands.Add(commandInfos);                        
            }
            return (CommandXMLInfos[])commands.ToArray(typeof(CommandXMLInfos));            
        }


        private string GetChildEntry(XmlNode node, string childTag)
        {
            XmlNode child = GetChildNode(node, childTag);
            if (child != null)
                return child.InnerText;
            else return string.Empty;
        }
        private XmlNode GetChildNode(XmlNode node, string childTag)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Tag names are compared case-insensitively, and the first matching child wins.
                if (childNode.Name.ToLower() == childTag.ToLower())
                    return childNode;
            }
            return null;
        }
		
		#region Implementation of ICommandMap
		bool ICommandMap.Init()
		{
			// Init rebuilds from scratch: both tables are emptied and ID allocation restarts at
			// startUtahRange before the resource is read.
			this.Clear();
			simotionIdTexts.Clear();
			nextFreeSimotionID = startUtahRange;
            CommandXMLInfos[] commandsInfos = this.ReadCommandsFromResx();
            if (commandsInfos == null || commandsInfos.GetLength(0) == 0)
            { 
                return false;
            }
            try
            {
                for (int i = 0; i < commandsInfos.GetLength(0); i++)
                {
                    string simotionID = commandsInfos[i].simotionID;
                    string utahID = commandsInfos[i].utahID;
                    string simotionName = commandsInfos[i].simotionName;
                    // A non-numeric or empty SimotionID throws here and ends in the catch that
                    // returns false.
                    int simotionIDToInteger = Int32.Parse(simotionID);
                    // A repeat of either the Utah ID or the Simotion ID throws, so Init returns
                    // false; a repeated SimotionName throws from the second Add and ends the same
                    // way.
                    if (((ICommandMap)this).GetSimotionID(utahID) != 0 || ((ICommandMap)this).GetUtahID(simotionIDToInteger) != "")
                    {
                        Exception ex = new Exception("Commands mulitple defined!!");
                        throw ex;
                    }
                    this.Add(simotionIDToInteger, utahID);
                    simotionIdTexts.Add(simotionName, simotionIDToInteger);
                }

                ((ICommandMap)this).Dirty = true;
                return true;
            }
            catch (Exception)
            {
                ((ICommandMap)this).Dirty = false;
                return false; 
            }		
		}

		int ICommandMap.StartUtahRange
		{
			get {return startUtahRange;}
		}

		int ICommandMap.EndUtahRange
		{
			get {return endUtahRange;}
		}

		int ICommandMap.CreateSimotionID(string utahID)
		{
			// A Utah ID that is already mapped keeps its ID, and the map is not marked dirty.
			int val = ((ICommandMap)this).GetSimotionID(utahID);
			if (val != 0)
				return val;	// there is already an ID reserved for this object.

			if (nextFreeSimotionID > endUtahRange)
				throw new OverflowException("There are no more Simotion IDs reserved for Utah resources!");
			
			// Hashtable.Add throws ArgumentException if this ID is already a key.
			this.Add(nextFreeSimotionID, utahID);
			dirty = true;

			nextFreeSimotionID++;
			// Returns the ID just assigned: on a fresh map the first call returns 50000 and leaves
			// nextFreeSimotionID at 50001.
			return nextFreeSimotionID-1;
		}

		string ICommandMap.GetUtahID(int simotionID)
		{
			// A missing ID yields an empty string rather than null, which Init compares against.
			if (!this.ContainsKey(simotionID))
				return "";

			return (string)this[simotionID];
		}

		int ICommandMap.GetSimotionID(string utahID)
		{
			// Linear scan over all entries, returning the first match in Hashtable order; 0 is the
			// not-found result that CreateSimotionID, Init and the shared menu checks test for.
			foreach(int id in this.Keys)
			{
				string resID = (string)this[id];
				if ( resID == utahID )
					return id;
			}
			return 0;
		}

		int ICommandMap.GetStaticSimotionId(string simotionIdText)
		{
			int id = -1;
			// Surrounding whitespace is ignored, and blank or unknown texts both give -1.
			simotionIdText = simotionIdText.Trim();
			if(simotionIdText == "")
				return -1;

			if(simotionIdTexts.ContainsKey(simotionIdText))
				id = (int)simotionIdTexts[simotionIdText];
			return id;
		}

		bool ICommandMap.Dirty
		{
			get {return dirty;}
			set {dirty = value;}
		}

		/// <summary>
		/// returns if this resource name would appear inside the SHARED SIMOTION MENU
		/// in this case it's simotionID would be in the range of 41000 - 41040
		/// </summary>
		bool ICommandMap.SharedSimotionMenu(string utahID)
		{
			try
			{
				// The ID is found through the Utah ID, so an unmapped resource gives 0 and is not
				// in the menu; the catch turns any lookup failure into false.
				int simotionID = ((ICommandMap)this).GetSimotionID(utahID);
				if(simotionID == 0)
						return false;
				if((simotionID < 41000) || (simotionID > 41040))
					return false;
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// returns if this resource name would appear inside the SHARED SIMOTION TOOLBAR
		/// in this case it's simotionID would be 41004 or 41005 or 41006.
		/// </summary>
		bool ICommandMap.SharedSimotionToolbar(string utahID)
		{
			try
			{
				int simotionID = ((ICommandMap)this).GetSimotionID(utahID);
				// Only the three listed IDs break out of the switch to reach return true; every
				// other value, including the not-found 0, returns false.
				switch(simotionID)
				{
					case 0:
						return false;
					case 41004:
						break;
					case 41005:
						break;
					case 41006:
						break;
					default:
						return false;
				}
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Implementation of ISimotionPersistence

		/// <summary>
		/// Version 1 is passed both when opening the stream for reading and when opening it for
		/// writing.
		/// </summary>
		int ISimotionPersistence.Version
		{
			get
			{
				return 1;
			}
		}

		string ISimotionPersistence.StreamName
		{
			get{return streamName;}
		}

		void ISimotionPersistence.Load()
		{
			// Connect must come first, since the stream is reached through simotion.
			if(!((IOEMConnection)this).IsConnected)
				return;
			MCOEMWorkbenchLib.IStream iStream = null;
			// A COMException on opening falls back to Init from the embedded resource; a
			// NullReferenceException leaves the map as it is.
			try
			{
                // The as-cast yields null when the host lacks IMCOEM_WBServer, and the call on it
                // then lands in the NullReferenceException catch.
                MCOEMWorkbenchLib.IMCOEM_WBServer mcoemServer = simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;

				//open stream for reading
				mcoemServer.OpenReadIStreamEx(((ISimotionPersistence)this).StreamName, ref iStream, ((ISimotionPersistence)this).Version, 0);
		
			} 
			catch (System.Runtime.InteropServices.COMException)
			{// we can't open Stream for Reading because there is no stream existing for reading.    
				((ICommandMap)this).Init();
				return;
			} 
			catch (NullReferenceException)
			{// we can't open Stream for Reading because there is no stream existing for reading.    
				return;
			}
			uint read = 0;
			uint numData = 0;

			try
			{
				//read HeaderInformation
				byte[] data = new byte[HEADERLENGTH];
                // Reads the fixed eight-byte header; a non-numeric header throws FormatException
                // out of Load after the finally commits and releases the stream.
                iStream.RemoteRead(ref data[0], 8, ref numData);

				ASCIIEncoding asciiEncoding        = new ASCIIEncoding();
				string        HeaderInformationString = asciiEncoding.GetString(data);
				int           HeaderInformation    = Int32.Parse(HeaderInformationString);
				
				// The header counts itself, so the body length is the total minus eight; a header
				// of "00000008" means an empty body, and Load returns while still committing and
				// releasing the stream.
				int length = HeaderInformation - HEADERLENGTH;
				if (length == 0)
					return;
				
				// Stream can not be read directly because it's UNMANAGED.
				data = new byte[length];
                // The unmanaged stream is copied into a managed array first and then decoded as
                // ASCII.
                iStream.RemoteRead(ref data[0], (uint)length, ref read);
				string mapString = asciiEncoding.GetString(data);


				int pos = 0;
				// The name-text section ends at the first "\r\r"; when that section is empty the
				// body starts with the separator, endCommandPos is 0 and the first loop is
				// skipped.
				int endCommandPos = mapString.IndexOf(simotionIdTextsSeperator);
				int simotionID = 0;
				string nameText = "";
				while(pos < endCommandPos)
				{
					// Each call consumes one "id;text;\r\n" record and moves pos past it.
					ReadNextCommand(ref mapString, ref pos, ref simotionID, ref nameText);
					// Identifier Texts could be defined twice maybe by using different
					// simotionIds for the same resource. This could be poisonous!
					// When we rely on UTAH naming, and not on static naming this should cause no problem.
					try{simotionIdTexts.Add(nameText, simotionID);}
					catch (ArgumentException){}
				}
				// Skips the two-character section separator so that pos points at the first
				// Utah-ID record.
				pos +=simotionIdTextsSeperator.Length;

				// The remaining records rebuild the ID-to-Utah-ID table; each one also raises
				// nextFreeSimotionID through ReadNextCommand.
				while(pos < length)
				{
					ReadNextCommand(ref mapString, ref pos, ref simotionID, ref nameText);
					this.Add(simotionID, nameText);
				}
			}
			catch (NullReferenceException)
				{}
			finally
			{
				// Every path past a successful open commits and releases the COM stream, including
				// the early return on an empty body.
				if(iStream != null)
				{
					iStream.Commit(0);
					Marshal.ReleaseComObject(iStream);
				}
			}
		}

		void ISimotionPersistence.Save()
		{
            if (!((IOEMConnection)this).IsConnected)
                return;

            MCOEMWorkbenchLib.IStream iStream = null;
            try
            {
                // As in Load, a failed cast leads to the NullReferenceException catch, and Save
                // returns without writing.
                MCOEMWorkbenchLib.IMCOEM_WBServer mcoemServer = simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;

                //open stream for writing
                mcoemServer.OpenWriteIStreamEx(((ISimotionPersistence)this).StreamName, ref iStream, ((ISimotionPersistence)this).Version, 0);
            }
            catch (NullReferenceException)
            {// we can't open Stream for Writing because there is no stream existing.    
                    return;
            }
            try
            {
                string mapString = "";
                // The name-text section is written first, then the separator, then the Utah-ID
                // section, in the same order Load reads them.
                foreach (string nameText in simotionIdTexts.Keys)
                {
                    int simotionID = (int)simotionIdTexts[nameText];
                    mapString += simotionID.ToString();	//there are no more than 6 chars
                    mapString += attributeSeperator;
                    mapString += nameText;
                    mapString += attributeSeperator;
                    mapString += commandSeperator;
                }
                mapString += simotionIdTextsSeperator;
                foreach (int simotionID in this.Keys)
                {
                    string utahID = (string)this[simotionID];

                    mapString += simotionID.ToString();	//there are no more than 6 chars
                    mapString += attributeSeperator;
                    mapString += utahID.ToString();
                    mapString += attributeSeperator;
                    mapString += commandSeperator;
                }

                // The header value includes its own eight characters: a 112-character body gives
                // fullLength 120, written as "00000120".
                int fullLength = mapString.Length + HEADERLENGTH;
                
                string HeaderInformationString = fullLength.ToString(HEADERFORMAT);
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                byte[] data = asciiEncoding.GetBytes(HeaderInformationString);
				uint written = 0;
				
                iStream.RemoteWrite(ref data[0], 8, ref written);

                data = asciiEncoding.GetBytes(mapString);
                
                // The body is written only when it is non-empty, since data[0] must exist to pass
                // its reference; the string length equals the byte count because ASCII uses one
                // byte per character.
                if (data.Length > 0)
                    iStream.RemoteWrite(ref data[0], (uint)mapString.Length, ref written);
            }
            catch (NullReferenceException)
            {// we can't write to Stream - so what?  
            }
            finally
            {
                if (iStream != null)
                {
                    iStream.Commit(0);
                    Marshal.ReleaseComObject(iStream);
                }
            }
        }
		#endregion Implementation of ISimotionPersistence

		#region private variables and properties
		private byte[] CommandMapXml
		{
			get
			{
				// The resource is looked up under the class's full type name and read once; if it
				// is absent, the field stays null and the lookup is repeated on the next access.
				if(commandMapXml == null)
				{
					ResourceManager rm = new ResourceManager(this.GetType().FullName, 
						this.GetType().Assembly);
					if (rm != null)
					{
						try
						{
							commandMapXml = rm.GetObject("CommandMap.xml") as byte[];
						}
						catch (MissingManifestResourceException)
						{}
					}
				}
				return commandMapXml;
			}
		}

		#endregion
		#region Implementation of IOEMConnection
		void IOEMConnection.Connect(IOEMSimotion simotion)
		{
			// connected is set before Load because Load returns at once when not connected.
			this.simotion = simotion;
			connected = true;
			((ISimotionPersistence)this).Load();
		}

		void IOEMConnection.Disconnect()
		{
			// Save runs before simotion is cleared, since it opens the stream through simotion.
			if(((ICommandMap)this).Dirty)
				((ISimotionPersistence)this).Save();
			simotion = null;
			connected = false;
		}

		bool IOEMConnection.IsConnected
		{
			get {return connected;}
		}
		#endregion


		#region private variables and properties
		/// <summary>
		/// Parses one record starting at start. The text up to the next ';' becomes the ID, and the
		/// text up to the following ';' is returned in utahID. start is then moved past both
		/// separators and the two-character commandSeperator. Loading ID 50007 raises
		/// nextFreeSimotionID to 50008, so CreateSimotionID will not hand that ID out again. A
		/// record without two ';' makes Substring throw.
		/// </summary>
		private void ReadNextCommand(ref string mapString, ref int start, ref int SimotionIDint, ref string utahID)
		{
			int nextPos = mapString.IndexOf(attributeSeperator, start);
			string SimotionID = mapString.Substring(start, nextPos - start);
			start = nextPos + attributeSeperator.Length;
			nextPos = mapString.IndexOf(attributeSeperator, start);
			utahID = mapString.Substring(start, nextPos - start);
			start = nextPos + attributeSeperator.Length;
			SimotionIDint = Int32.Parse(SimotionID);
			if(SimotionIDint >= nextFreeSimotionID)
				nextFreeSimotionID = SimotionIDint + 1;
			start += commandSeperator.Length;
		}

		#endregion
	}

	/// <summary>
	/// Summary description for CommandMapNotPersistent.
	/// </summary>
	public class CommandMapNotPersistent : Hashtable, ICommandMap, ICommandMapVolatile
	{
	    /// <summary>
	    /// This range sits above CommandMap's 50000–55000, so the IDs of the two maps do not
	    /// overlap.
	    /// </summary>
	    private const int	startUtahRange = 56000;
		private const int   endUtahRange   = 57000;

		private int nextFreeSimotionID;

		#region constructor
		public CommandMapNotPersistent()
		{
			nextFreeSimotionID = startUtahRange;
		}
		#endregion

		#region Implementation of ICommandMap
		bool	ICommandMap.Init()
		{
			throw new NotImplementedException( "Method ICommandMap.Init() not implemented");
		}

		int ICommandMap.StartUtahRange
		{
			get {return startUtahRange;}
		}

		int ICommandMap.EndUtahRange
		{
			get {return endUtahRange;}
		}

		/// <summary>
		/// Same allocation as CommandMap.CreateSimotionID, without a Dirty flag to set.
		/// </summary>
		int ICommandMap.CreateSimotionID(string utahID)
		{
			int val = ((ICommandMap)this).GetSimotionID(utahID);
			if (val != 0)
				return val;	// there is already an ID reserved for this object.

			if (nextFreeSimotionID > endUtahRange)
				throw new OverflowException("There are no more Simotion IDs reserved for Utah resources!");
			
			this.Add(nextFreeSimotionID, utahID);

			nextFreeSimotionID++;
			return nextFreeSimotionID-1;
		}

		string ICommandMap.GetUtahID(int simotionID)
		{
			if (!this.ContainsKey(simotionID))
				return "";

			return (string)this[simotionID];
		}

		int ICommandMap.GetSimotionID(string utahID)
		{
			foreach(int id in this.Keys)
			{
				string resID = (string)this[id];
				if ( resID == utahID )
					return id;
			}
			return 0;
		}

		int ICommandMap.GetStaticSimotionId(string simotionIdText)
		{
			throw new NotImplementedException( "Method ICommandMap.GetStaticSimotionId() not implemented");
		}

		/// <summary>
		/// Always false, and assignments are ignored, as nothing is persisted.
		/// </summary>
		bool ICommandMap.Dirty
		{
			get {return false;}
			set {}
		}

		/// <summary>
		/// returns if this resource name would appear inside the SHARED SIMOTION MENU
		/// in this case it's simotionID would be in the range of 41000 - 41040
		/// </summary>
		bool ICommandMap.SharedSimotionMenu(string utahID)
		{
			try
			{
				int simotionID = ((ICommandMap)this).GetSimotionID(utahID);
				if(simotionID == 0)
						return false;
				if((simotionID < 41000) || (simotionID > 41040))
					return false;
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// returns if this resource name would appear inside the SHARED SIMOTION TOOLBAR
		/// in this case it's simotionID would be 41004 or 41005 or 41006.
		/// </summary>
		bool ICommandMap.SharedSimotionToolbar(string utahID)
		{
			try
			{
				int simotionID = ((ICommandMap)this).GetSimotionID(utahID);
				switch(simotionID)
				{
					case 0:
						return false;
					case 41004:
						break;
					case 41005:
						break;
					case 41006:
						break;
					default:
						return false;
				}
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Appends 1, 2, … to text until the result is not an existing Utah ID; with "Btn" and
		/// "Btn1" taken it returns "Btn2", and an unused text comes back unchanged.
		/// </summary>
		public string GenerateNextInternalNameFromText(string text)
		{
			string s = text;
			int i = 1;
			while(this.ContainsValue(s))
			{
				s = text + i.ToString();
				++i;
			}
			return s;
		}

	}
}
