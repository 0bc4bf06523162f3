/*
 * Maps Guids to HMI type strings in a Hashtable and stores the map in a stream of the host's
 * IMCOEM_WBServer. CreateSimotionTypeGuid returns the Guid already mapped to a type string, or
 * else creates and stores a new one and marks the map dirty; GetUtahHmiType and
 * GetSimotionTypeGuid look entries up in either direction. Connect stores the IOEMSimotion and
 * loads the stream, and Disconnect saves only when Dirty is set and then drops the connection. The
 * stream is an eight-digit ASCII total length followed by "{guid};type;\r\n" records; Save writes
 * it in one block and Load parses it through ReadNextType.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	public class TypeMap : Hashtable,
		ITypeMap, IOEMConnection, ISimotionPersistence
	{
		private const string STREAMIDENTIFIER = "UTAHINTEGRATION_TYPEMAP";

		private const string HEADERFORMAT = "d8";
		private const int HEADERLENGTH = 8;
		private const string attributeSeperator = ";";
		private const string typeSeperator = "\r\n";

		private bool dirty = false;

		private bool connected = false;
		private IOEMSimotion simotion;

		#region construction

		/// <summary>
		/// Starts the map empty and not dirty through ITypeMap.Clear.
		/// </summary>
		public TypeMap()
		{
			((ITypeMap)this).Clear();
		}

		#endregion

		#region mapping


		/// <summary>
		/// Throws ArgumentException unless the value is exactly a System.String and the key exactly
		/// a System.Guid; Hashtable.Add also throws ArgumentException for a key already present.
		/// Add does not set dirty; only CreateSimotionTypeGuid does.
		/// </summary>
		public override void Add(object key, object value)
		{
			if ((value == null) || (value.GetType().ToString() != "System.String"))
			{
				throw new ArgumentException("Add method of TypeMap failed: value was incorrect");
			}
			if ((key == null) || (key.GetType().ToString() != "System.Guid"))
			{
				throw new ArgumentException("Add method of TypeMap failed: key was incorrect");
			}
			base.Add(key, value);
		}

		/// <summary>
		/// Resetting dirty here means a map that was just cleared is not saved on Disconnect.
		/// </summary>
		void ITypeMap.Clear()
		{
			base.Clear();
			this.dirty = false;
		}

		/// <summary>
		/// Example: the first call with "A.B" stores a new random Guid and sets dirty; later calls
		/// with "A.B" return that same Guid.
		/// </summary>
		Guid ITypeMap.CreateSimotionTypeGuid(string utahHmiType)
		{
			Guid check = ((ITypeMap)this).GetSimotionTypeGuid(utahHmiType);
			if (check != Guid.Empty)
			{
				return check;
			}

			check = Guid.NewGuid();
			this.Add(check, utahHmiType);
			this.dirty = true;

			return check;
		}

		/// <summary>
		/// An unknown Guid gives "" rather than null.
		/// </summary>
		string ITypeMap.GetUtahHmiType(Guid simotionTypeGuid)
		{
			if (!this.ContainsKey(simotionTypeGuid))
			{
				return "";
			}
			return (string)this[simotionTypeGuid];
		}

		/// <summary>
		/// Two linear scans, first ContainsValue and then the keys. If several Guids hold the same
		/// string, whichever one the Hashtable enumerates first is returned, and that order is not
		/// defined.
		/// </summary>
		Guid ITypeMap.GetSimotionTypeGuid(string utahHmiType)
		{
			if (!this.ContainsValue(utahHmiType))
			{
				return Guid.Empty;
			}

			System.Collections.IEnumerator e = this.Keys.GetEnumerator();
			while (e.MoveNext())
			{
				Guid key = (Guid)e.Current;
				string val = (string)this[key];
				if (val == utahHmiType)
				{
					return key;
				}
			}
			return Guid.Empty;
		}

		bool ITypeMap.Dirty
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
		#endregion // ITypeMap implementation

		#region IOEMConnection implementation

		/// <summary>
		/// connected is set before Load, because Load returns at once when IsConnected is false.
		/// dirty is not changed here, and entries loaded through Add do not set it.
		/// </summary>
		void IOEMConnection.Connect(IOEMSimotion simotion)
		{
			this.simotion = simotion;
			connected = true;
			((ISimotionPersistence)this).Load();
		}

		void IOEMConnection.Disconnect()
		{
			if (((ITypeMap)this).Dirty == true)
			{
				((ISimotionPersistence)this).Save();
			}
			simotion = null;
			connected = false;
		}

		bool IOEMConnection.IsConnected
		{
			get
			{
				return this.connected;
			}
		}
		#endregion // IOEMConnection implementation

		#region ISimotionPersistence implementation

		int ISimotionPersistence.Version
		{
			get
			{
				return 1;
			}
		}

		string ISimotionPersistence.StreamName
		{
			get
			{
				return STREAMIDENTIFIER;
			}
		}

		/// <summary>
		/// A host that is not an IMCOEM_WBServer makes the as cast null, so opening the stream
		/// throws a NullReferenceException, which is caught, and the map is left unchanged.
		/// </summary>
		void ISimotionPersistence.Load()
		{
			if (!((IOEMConnection)this).IsConnected)
			{
				return;
			}

			MCOEMWorkbenchLib.IStream stream = null;
			MCOEMWorkbenchLib.IMCOEM_WBServer i;
			try
			{
				i = simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;
				i.OpenReadIStreamEx(((ISimotionPersistence)this).StreamName, ref stream, ((ISimotionPersistence)this).Version, 0);
			}
				catch (System.Runtime.InteropServices.COMException)
			{
				return;
			}
			catch (NullReferenceException)
			{
				return;
			}
			uint dummy = 0;
			byte[] headerBytes;
			System.Text.ASCIIEncoding ascii;
			string headerString;
			int mapLength;
			int dataLength;
			uint dummy2 = 0;
			try
			{
				headerBytes = new byte[TypeMap.HEADERLENGTH];
				stream.RemoteRead(ref headerBytes[0], TypeMap.HEADERLENGTH, ref dummy);
				ascii = new System.Text.ASCIIEncoding();
				headerString = ascii.GetString(headerBytes);
				// The header gives the total length including itself, e.g. "00000100" leaves 92
				// bytes of records.
				mapLength = int.Parse(headerString);

				dataLength = mapLength - TypeMap.HEADERLENGTH;
				// A stream with only the header ("00000008") holds no records.
				if (dataLength == 0)
				{
					return;
				}

				headerBytes = new byte[dataLength];
				stream.RemoteRead(ref headerBytes[0], (uint)dataLength, ref dummy2);

				string mapString = ascii.GetString(headerBytes);
				int start = 0;
				while (start < dataLength)
				{
					this.ReadNextType(ref mapString, ref start);
				}
			}
			catch (NullReferenceException) // danger!!
			{
			}
			finally
			{
				// Once the stream is open, it is committed and its COM object released on every
				// path, including the early return above.
				if (stream != null)
				{
					stream.Commit(0);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(stream);
				}
			}
		}

		void ISimotionPersistence.Save()
		{
			if (!((IOEMConnection)this).IsConnected)
			{
				return;
			}

			// Write HEADER INFORMATION
			MCOEMWorkbenchLib.IStream stream = null;
			MCOEMWorkbenchLib.IMCOEM_WBServer i;
			try
			{
				i = simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;
				i.OpenWriteIStreamEx(((ISimotionPersistence)this).StreamName, ref stream, ((ISimotionPersistence)this).Version, 0);
			}
			catch (NullReferenceException)
			{
				return;
			}

			string contentString = "";
			try
			{
				System.Collections.IEnumerator e = this.Keys.GetEnumerator();
				while (e.MoveNext())
				{
					Guid key = (Guid)e.Current;
					string val = (string)this[key];

					// Guid.ToString() gives the form without braces, so the braces are added here;
					// new Guid(string) in ReadNextType accepts the braced form.
					contentString += "{";
					contentString += key.ToString();
					contentString += "}";
					contentString += TypeMap.attributeSeperator;

					contentString += val.ToString();
					contentString += TypeMap.attributeSeperator;
					contentString += TypeMap.typeSeperator;
				}

				// Length of the Stream and Heder information
				int streamLength = contentString.Length + HEADERLENGTH;
				string headeroutput = streamLength.ToString(HEADERFORMAT);

				// The header is put at the front of the same string, so a single RemoteWrite sends
				// the header and the records together.
				contentString = contentString.Insert(0, headeroutput);

				System.Text.ASCIIEncoding ascii;
				Byte[] byteString;
				uint i1 = 0;
				ascii = new System.Text.ASCIIEncoding();
				byteString = ascii.GetBytes(contentString);
				byteString = ascii.GetBytes(contentString);

				if (byteString.Length > 0)
				{
					stream.RemoteWrite(ref byteString[0], (uint)contentString.Length, ref i1);
				}
			}
			catch (NullReferenceException)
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
		#endregion

		#region helper methods

		/// <summary>
		/// Reads a key field and a value field, each ending with ';', then moves start past "\r\n"
		/// by its length without checking those characters. An entry that Add rejects with
		/// ArgumentException, such as a duplicate Guid, is skipped and parsing continues with the
		/// next record.
		/// </summary>
		private void ReadNextType(ref string mapString, ref int start)
		{
			int attributeEnd;
			string keyString;
			string valueString;

			attributeEnd = mapString.IndexOf(TypeMap.attributeSeperator, start);
			keyString = mapString.Substring(start, attributeEnd - start);
			start = attributeEnd + TypeMap.attributeSeperator.Length;

			attributeEnd = mapString.IndexOf(TypeMap.attributeSeperator, start);
			valueString = mapString.Substring(start, attributeEnd - start);
			start = attributeEnd + TypeMap.attributeSeperator.Length;

			try
			{
				this.Add(new Guid(keyString), valueString);
			}
			catch (ArgumentException)
			{
			}
			start += TypeMap.typeSeperator.Length;
		}
		#endregion // helper methods
	}
}
