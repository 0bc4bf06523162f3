/*
 * Reads the dynamic certificate folder list from an online client session. GetAddonContainer
 * explores a fixed object to get the container, GetChildObjects lists its children, and each
 * child's folder ID, GUID bytes and UTF-8 name are read into a DynCertOnlineFolder. The list is
 * rebuilt on every read of OnlineFolderData, so each access explores the session again.
 * DynCertOnlineFolder is a plain holder for those three values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.OMSPlus.Managed;

using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download
{
	/// <summary>
	/// This class is responsible for getting the online data from OMS which
	/// contains the information about Dynamic certificate folders in OMS
	/// </summary>
	internal class DynCertOnlineData : IDynCertOnlineData
	{
		private readonly ClientSession m_ClientSession;

		IEnumerable<DynCertOnlineFolder> IDynCertOnlineData.OnlineFolderData
		{
			get
			{
				// Nothing is cached, so callers that enumerate this twice trigger two full
				// explorations and two fresh lists.
				return this.GetOnlineFolderData();
			}
		}

		internal DynCertOnlineData(ClientSession clientSession)
		{
			this.m_ClientSession = clientSession;
		}

		private List<DynCertOnlineFolder> GetOnlineFolderData()
		{

			List<DynCertOnlineFolder> onlineFolderData = new List<DynCertOnlineFolder>();
			
			var memberObjects = this.GetChildObjects(this.GetAddonContainer());
			foreach (var onlineAddon in memberObjects)
			{
				DynCertOnlineFolder folderData = new DynCertOnlineFolder();
				folderData.OnlineFolderId = this.GetFolderID(onlineAddon);
				// new Guid(byte[]) needs exactly 16 bytes, so a null array from a failed read, or
				// an array of another length, throws here and leaves the getter with an exception.
				folderData.OnlineGuid = new Guid(this.GetOnlineFolderGuid(onlineAddon));
				folderData.OnlineFolderName = this.GetFolderName(onlineAddon);
				onlineFolderData.Add(folderData);
			}

			return onlineFolderData;

		}

		private uint GetFolderID(Object onlineAddon)
		{
			Value folderId = new Value();
			onlineAddon.GetVariable(new Aid(8619u), folderId);
			// Starts at 0, so 0 is returned whenever GetValue does not write a value.
			uint folderIdValue = 0;
			folderId.GetValue(ref folderIdValue);
			return folderIdValue;
		}

		private byte[] GetOnlineFolderGuid(Object onlineAddon)
		{
			Value guidValue = new Value();
			Error error = onlineAddon.GetVariable(new Aid(8624u), guidValue);
			if (error.Failed)
				return null;

			// The GUID is stored as an array value: the byte array is sized from its element count
			// and each element is read as its own Value.
			uint guidElementCount = guidValue.ElementCount;

			byte[] guidValueBytes = new byte[guidElementCount];
			
			for (int i = 0; i < guidElementCount; i++)
			{
				Value byteValue = new Value();
				error = guidValue.GetValue((uint)i, ref byteValue);
				if (error.Failed)
				{
					// Stopping early still returns the full-length array, with the unread bytes
					// left at 0.
					break;
				}
				error = byteValue.GetValue(ref guidValueBytes[i]);
				if (error.Failed)
				{
					break;
				}
			}

			return guidValueBytes;
		}

		private string GetFolderName(Object onlineAddon)
		{
			Value folderName = new Value();
			onlineAddon.GetVariable(new Aid(8625u), folderName);
			byte[] certFolderName = null;
			// The name is held as raw bytes and decoded as UTF-8; a failed read gives an empty
			// name, not null.
			if (!folderName.GetValue(ref certFolderName).Succeeded)
			{
				return string.Empty;
			}
			
			return System.Text.Encoding.UTF8.GetString(certFolderName);
		}
		private List<Object> GetChildObjects(Object parent)
		{
			List<Object> objects = new List<Object>();
			// A null parent means Explore failed, and the empty list makes OnlineFolderData yield
			// no folders.
			if(parent == null)
				return objects;

			Iterator childIterator = new Iterator();
			Error error = childIterator.InitForEachChildIterator(parent);
			if (error.Failed)
				return objects;

			// The iterator ends when CurrentObject turns null; every child is taken, with no name
			// filter.
			while (childIterator.CurrentObject != null)
			{
				objects.Add(childIterator.CurrentObject);
				childIterator.Next();
			}
			childIterator.Dispose();

			return objects;

		}

		private Object GetAddonContainer()
		{
			Object addonContainer = new Object();
			var dynCertificateRid = new Rid(44u);
			int typeIdFilter = -1;
			Error error = this.m_ClientSession.Explore(dynCertificateRid, true, true, ref addonContainer, ref typeIdFilter);
			// The explored object is returned only on success; null makes GetChildObjects return
			// an empty list.
			if (error.Succeeded)
				return addonContainer;

			return null;
		}
	}
	internal class DynCertOnlineFolder
	{
		internal Guid OnlineGuid {get; set; }

		internal string OnlineFolderName { get; set; }

		internal uint OnlineFolderId { get; set; }

	}
}
