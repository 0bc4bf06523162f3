/*
 * Keeps an ArrayList of RegisteredType child/parent Guid pairs and stores it in a named stream of
 * the host's IMCOEM_WBServer. Add accepts only RegisteredType objects that have two non-empty
 * Guids and are not already listed, and it marks the list dirty. Connect stores the IOEMSimotion,
 * loads the stream and then clears the dirty flag, so pairs read back do not count as changes.
 * Disconnect saves only when the list is dirty and then drops the connection. The stream holds an
 * eight-digit ASCII total length followed by "child;parent;" pairs; Save writes it and Load parses
 * it through ReadNextRegisteredType.
 */
using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.TIA.Telnerex;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Get a list of registered children and parent type pair.
	/// </summary>
	public class RegisteredTypes :
		ArrayList, IOEMConnection, ISimotionPersistence
	{
		/// <summary>
		/// With "d8" the total stream length is padded with leading zeros to exactly HEADERLENGTH
		/// characters, e.g. 52 becomes "00000052", so Load can always read a fixed eight-byte
		/// header.
		/// </summary>
		private const string HEADERFORMAT = "d8";
		private const int HEADERLENGTH = 8;
		private const string attributeSeparator = ";";

		/// <summary>
		/// Load and Save read these through the ISimotionPersistence Version and StreamName
		/// properties and pass them to OpenReadIStreamEx and OpenWriteIStreamEx.
		/// </summary>
		private const int registeredTypesStreamVersion = 1;
		private const string registeredTypesStreamName = "UTAHINTEGRATED_REGISTEREDTYPES";


		#region interface implementation
		/// <summary>
		/// Add sets this flag, Connect clears it after loading, and Disconnect checks it to decide
		/// whether to call Save.
		/// </summary>
		private bool dirty = false;
		public bool Dirty
		{
			set
			{
				this.dirty = value;
			}
			get
			{
				return this.dirty;
			}
		}

		/// <summary>
		/// Rejected values return -1 and nothing is thrown: null, any object whose exact full type
		/// name is not RegisteredType (so a subclass is rejected as well), a pair with an empty
		/// childType or parentType, or a pair IsTypeRegistered already finds. On success it returns
		/// the index from ArrayList.Add.
		/// </summary>
		public override int Add(object value)
		{
			if (value == null)
			{
				return -1;
			}
			else if (value.GetType().FullName != "Siemens.Welrator.Hmi.Utah.TIA.Simotion.RegisteredType")
			{
				return -1;
			}

			// The exact type check above means the as cast cannot yield null here.
			RegisteredType newRegisteredType = value as RegisteredType;
			if (newRegisteredType.childType == Guid.Empty ||
				newRegisteredType.parentType == Guid.Empty)
			{
				return -1;
			}

			if (this.IsTypeRegistered(newRegisteredType))
			{
				return -1;
			}

			this.dirty = true;
			return base.Add(value);
		}
		#endregion


		/// <summary>
		/// Linear scan over all entries using the == operator of RegisteredType, so the result
		/// depends on how that type defines equality; without an operator overload it would compare
		/// references.
		/// </summary>
		public bool IsTypeRegistered(RegisteredType registeredType)
		{
			for (int i = 0; i < this.Count; i++)
			{
				RegisteredType rt = this[i] as RegisteredType;
				if (registeredType == rt)
				{ // relies on comparison of enhanced HmiType string
					return true;
				}
			}
			return false;
		}

		#region IOEMConnection implementation
		private bool connected = false;
		private IOEMSimotion simotion;

		/// <summary>
		/// simotion and connected must be set before Load, because Load returns at once when
		/// IsConnected is false.
		/// </summary>
		void IOEMConnection.Connect(IOEMSimotion simotion)
		{
			this.simotion = simotion;
			this.connected = true;
			((ISimotionPersistence)this).Load();
			// Clearing dirty after Load means a freshly loaded list is not written back on
			// Disconnect unless Add is called later.
			this.dirty = false;
		}

		/// <summary>
		/// Save runs before simotion is cleared, because Save needs the connection and the host.
		/// </summary>
		void IOEMConnection.Disconnect()
		{
			if (this.dirty)
			{
				((ISimotionPersistence)this).Save();
			}
			this.simotion = null;
			this.connected = false;
		}


		bool IOEMConnection.IsConnected
		{
			get
			{
				return this.connected;
			}
		}

		#endregion

		#region ISimotionPersistence implementation

		int ISimotionPersistence.Version
		{
			get
			{
				return registeredTypesStreamVersion;
			}
		}

		string ISimotionPersistence.StreamName
		{
			get
			{
				return registeredTypesStreamName;
			}
		}

		void ISimotionPersistence.Load()
		{
			// When there is no connection, no host, or the host is not an IMCOEM_WBServer, Load
			// returns and the list is left as it is. Entries read from the stream are appended to
			// the existing list, which is not cleared first.
			if (!((IOEMConnection)this).IsConnected ||
			   (this.simotion.OEMSnapInHost == null) ||
			   (!(this.simotion.OEMSnapInHost is MCOEMWorkbenchLib.IMCOEM_WBServer)))
			{
				return;
			}

			MCOEMWorkbenchLib.IStream stream = null;
			try
			{
				// If the stream cannot be opened, the COM or null-reference error is caught and
				// the list stays unchanged.
				System.Object i = this.simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;
				((MCOEMWorkbenchLib.IMCOEM_WBServer)i).OpenReadIStreamEx(
					((ISimotionPersistence)this).StreamName, ref stream,
					((ISimotionPersistence)this).Version, 0);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				return;
			}
			catch (System.NullReferenceException)
			{
				return;
			}
			try
			{
				// read persistant header length
				uint dummy = 0;
				byte[] headerBytes = new byte[HEADERLENGTH];
				// RemoteRead fills the buffer starting at headerBytes[0], which is passed by ref,
				// and reports the count it actually read in dummy; a short read ends Load.
				stream.RemoteRead(ref headerBytes[0], HEADERLENGTH, ref dummy);
				if (dummy != HEADERLENGTH)
				{
					return;
				}

				System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
				string headerString = ascii.GetString(headerBytes);
				// The eight ASCII digits give the total length including the header, e.g.
				// "00000052" yields 52 and leaves 44 bytes of pair data.
				int mapLength = int.Parse(headerString);

				int dataLengthToRead = mapLength - HEADERLENGTH;
				// A length of eight or less means the stream holds only the header, so there are
				// no pairs to read.
				if (dataLengthToRead <= 0)
				{
					return;
				}

				uint dummy2 = 0;
				headerBytes = new byte[dataLengthToRead];
				stream.RemoteRead(ref headerBytes[0], (uint)dataLengthToRead, ref dummy2);
				if (dummy2 != dataLengthToRead)
				{
					return;
				}
				string typesRegistered = ascii.GetString(headerBytes);

				int start = 0;
				// Each call consumes one child and one parent field and moves start past both
				// separators, so the loop ends once all data is used.
				while (start < dataLengthToRead)
				{
					this.ReadNextRegisteredType(ref typesRegistered, ref start);
				}
			}
			catch (System.NullReferenceException) // danger!!
			{
			}
			finally
			{
				// Once the stream is open, this runs on every path, including the early returns
				// above: the stream is committed and its COM object released.
				if (stream != null)
				{
					stream.Commit(0);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(stream);
				}
			}
		}

		void ISimotionPersistence.Save()
		{
			if (!((IOEMConnection)this).IsConnected ||
			   (this.simotion.OEMSnapInHost == null) ||
			   (!(this.simotion.OEMSnapInHost is MCOEMWorkbenchLib.IMCOEM_WBServer)))
			{
				return;
			}

			// Persist RegisteredTypes to StreamName
			// Calculate data length: typesRegistered				
			// Write HEADER INFORMATION
			MCOEMWorkbenchLib.IStream stream = null;
			MCOEMWorkbenchLib.IMCOEM_WBServer i;
			try
			{
				i = this.simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;
				i.OpenWriteIStreamEx(
					((ISimotionPersistence)this).StreamName, ref stream,
					((ISimotionPersistence)this).Version, 0);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				return;
			}
			catch (System.NullReferenceException)
			{
				return;
			}

			try
			{
				string typesRegistered = "";
				// Each pair is written as the child string, a separator, the parent string and a
				// separator, both strings made by IntegrationHelper.SimotionGuidString; this
				// matches what ReadNextRegisteredType parses.
				for (int j = 0; j < this.Count; j++)
				{
					RegisteredType rt = this[j] as RegisteredType;
					typesRegistered += IntegrationHelper.SimotionGuidString(rt.childType);
					typesRegistered += RegisteredTypes.attributeSeparator;
					typesRegistered += IntegrationHelper.SimotionGuidString(rt.parentType);
					typesRegistered += RegisteredTypes.attributeSeparator;
				}

				// Example: if the pair text is 80 characters long, streamLength is 88 and the
				// header is "00000088".
				int streamLength = typesRegistered.Length + RegisteredTypes.HEADERLENGTH;
				string headerInformation = streamLength.ToString(RegisteredTypes.HEADERFORMAT);

				System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
				Byte[] byteString = ascii.GetBytes(headerInformation);
				uint i1 = 0;

				// The header is written first as exactly eight bytes; a short write stops Save
				// before any pair data is written.
				stream.RemoteWrite(ref byteString[0], HEADERLENGTH, ref i1);
				if (i1 != HEADERLENGTH)
				{
					return;
				}

				byteString = ascii.GetBytes(typesRegistered);
				uint writeLen = 0;
				// An empty list writes only "00000008", which Load reads as zero bytes of data.
				if (byteString.Length > 0)
				{
					// ASCII gives one byte per character, so the string length passed here equals
					// byteString.Length.
					stream.RemoteWrite(ref byteString[0], (uint)typesRegistered.Length, ref writeLen);
					if (writeLen != typesRegistered.Length)
					{
						return;
					}
				}
			}
			catch (System.NullReferenceException)
			{
			}
			finally
			{
				if (stream != null)
				{
					stream.Commit(0);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(stream);
				}
			}
		}
		#endregion // ISimotionPersistence implementation


		#region helper methods

		/// <summary>
		/// Reads two fields from start, each of which must end with the separator, and turns them
		/// into Guids with new Guid(string). It appends the pair through base.Add, so Add's checks
		/// and its dirty flag are skipped while loading.
		/// </summary>
		private void ReadNextRegisteredType(ref string typesRegistered, ref int start)
		{
			int attributeEnd;
			string childKeyString;
			string parentKeyString;

			attributeEnd = typesRegistered.IndexOf(RegisteredTypes.attributeSeparator, start);
			childKeyString = typesRegistered.Substring(start, attributeEnd - start);
			start = attributeEnd + RegisteredTypes.attributeSeparator.Length;

			attributeEnd = typesRegistered.IndexOf(RegisteredTypes.attributeSeparator, start);
			parentKeyString = typesRegistered.Substring(start, attributeEnd - start);
			start = attributeEnd + RegisteredTypes.attributeSeparator.Length;

			RegisteredType rt = new RegisteredType(new Guid(childKeyString), new Guid(parentKeyString));
			base.Add(rt);
		}

		#endregion // helper methods

	}

}
