/*
 * Supplies symbol and integration COM objects for a connected Simotion instance, and creates HMI
 * tags and cross-references from project data. Connect stores the instance and its project
 * pointer, then connects a DDSupport helper. Each handler property or call builds a fresh
 * UTAHIntegClass bound to that project pointer through OEMGetHandler, and returns null when not
 * connected. CreateHmiReferences fills identTable with reference indexes mapped to tag GUIDs,
 * which GetTag later reads back. Disconnect closes the synchronizer service, disconnects DDSupport
 * and releases the project pointer.
 */
using System;

using Siemens.Automation.CommonUtilities.Utils;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.ISynchronizer;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Symbol;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image;

using System.Runtime.InteropServices;
using System.IO.Compression;
using System.Collections;

using MCOEMBasisESLib;
using MCOEMWorkbenchLib;
using MELBOURNE_Lib;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Summary description for SymbolHandler.
	/// </summary>
	public class SymbolHandler  : IOEMConnection, IOEMSymbolHandler
	{
		/// <summary>
		/// Native entry point whose COM arguments cross as IUnknown and whose result comes back
		/// through integ.
		/// </summary>
		[ DllImport("u7hsymax.dll", EntryPoint="CreateSymbolManager")]
		public static extern bool CreateSymbolManager([ MarshalAs(UnmanagedType.IUnknown) ]object pSI,
			[ MarshalAs(UnmanagedType.IUnknown) ]object pSIH,
			[ MarshalAs(UnmanagedType.IUnknown) ]out object integ    );

		private DDSupport ddHandler;
		private IOEMSimotion		oemsimotion = null;
		private bool				connected = false;
		/// <summary>
		/// Set while OEMGetHandler is building a handler; a nested call returns null instead of
		/// creating a second one, and Disconnect keeps ddHandler and identTable while it is set.
		/// </summary>
		private bool				symbHandlerSema = false;
		private object				projectPtr;

		/// <summary>
		/// Looks up the synchronizer service by its full interface name in the main project context
		/// and closes it; any failure during Close is swallowed.
		/// </summary>
		private void CloseSynchronizer()
		{

			if ( Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext != null )
			{
				object service = ((IUtahServiceContainer)UtahApplication.MainProjectContext).GetService("Siemens.Simatic.Hmi.Utah.TIA.Synchronizer.Service.ISynchronizeService");
				if ( service != null )
				{
					try
					{
						CloseSynchronizer2(service);
					}
					catch
					{
					}
				}
			}
		}

		private void CloseSynchronizer2(object service)
		{
			Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Service.ISynchronizeService isyncserv = null;

			if ( service != null )
			{
				isyncserv = service as Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Service.ISynchronizeService;
				if (isyncserv != null)
				{
					isyncserv.Close();
				}
			}
		}

        #region IOEMConnection Members

        void IOEMConnection.Connect(IOEMSimotion oemsimotion)
		{
			// Any failure while connecting DDSupport or creating the handler is swallowed, and
			// connected is still set to true, so later calls run with whatever state was stored
			// before the failure.
			try
			{
				this.oemsimotion = oemsimotion;
                projectPtr = this.oemsimotion.ProjectPtr;
				ddHandler = new DDSupport(this);
                ((Siemens.Welrator.Hmi.Utah.TIA.Simotion.IOEMConnection)ddHandler).Connect(oemsimotion);
				((IOEMSymbolHandler)this).CreateHandler();
			}
			catch (Exception)
			{
			}
			connected = true;
		}

		void IOEMConnection.Disconnect()
		{
			try
			{
				// A second Disconnect returns at once because connected is already false.
				if(!connected)
					return;
				connected = false;
				
				CloseSynchronizer();

				if (ddHandler != null)
				{
                    ((Siemens.Welrator.Hmi.Utah.TIA.Simotion.IOEMConnection)ddHandler).Disconnect();
				}

				// The project pointer is released once and then nulled, so a later Disconnect does
				// not release it again.
				if (projectPtr != null) 			
					Marshal.ReleaseComObject( projectPtr );
				
				projectPtr = null;
			}
			catch (Exception)
			{
			}
			if (!this.symbHandlerSema)
			{
				ddHandler = null;
				identTable = null;
			}
		}

		bool IOEMConnection.IsConnected
		{
			get {return connected;}
		}
		#endregion

		#region IOEMSymbolHandler Members

		private System.Collections.Hashtable identTable = new Hashtable();
		
		/// <summary>
		/// Builds a temporary UTAHIntegClass for the snap-in's project pointer, fetches the S7OD
		/// for objID and releases the temporary object in finally; a null project pointer or any
		/// exception yields a freshly constructed S7OD.
		/// </summary>
		public static MCOEMBasisESLib.S7OD GetS7OD(System.Guid objID, MCOEMWorkbenchLib.IMCOEM_SnapIn utahSnapIn)
		{
			MCOEMBasisESLib.S7OD s7OD = new MCOEMBasisESLib.S7OD();



			object o = (utahSnapIn as IOEMSimotion).ProjectPtr;

			if(o == null)
				return s7OD;
            
			object instance = null;
			
			try
			{
				if(o != null)
				{
					instance = new MCOEMBasisESLib.UTAHIntegClass();

					if(instance != null)
						((MCOEMBasisESLib.IInternalsUtah)instance).SetProjectPtr(utahSnapIn, o);
				
					s7OD = ((MCOEMBasisESLib.IInternalsUtah)instance).GetS7ODByID(objID, o);
				}
			}
			catch(Exception e)
			{
				e.ToString();
			}
			finally
			{
				if(instance != null)
					Marshal.ReleaseComObject(instance);
			}
			return s7OD;
		}

		/// <summary>
		/// Builds the path of all ancestor folders by recursing up Parent links until one has no
		/// parent; for a tag in F1 under the top folder F0 it returns "\F0\F1", without the passed
		/// object's own name.
		/// </summary>
		private string ParseFolder(IHmiObject folder, IManagerHost managerHost)
		{
			IHmiObject owningFolder = folder.Parent.GetHmiObject(managerHost);
			if (owningFolder == null)
				return "";
				folder = owningFolder.BaseHmiObject as IHmiFolder;
			IHmiObjectResources objectRes = folder as IHmiObjectResources;
			string parsedFolder = ParseFolder(folder,  managerHost);
			return parsedFolder + @"\" + objectRes.GetDisplayName();
		}


        private string GetCpuNameByFullName(string fullName)
        {
            if (fullName == null || fullName == "")
                return "";
            
            // For "\CPU1\DB1\x" the split starts with an empty element, so components[1], "CPU1",
            // is returned; "CPU1\x" gives components[0].
            string[] components = fullName.Split('\\');

            //cpu name is always in first or secound folder
            if (fullName[0] == '\\')
                return components[1];

            return components[0];
        }

		/// <summary>
		/// Returns a new handler cast to INSInfo2, or null when not connected or when creation
		/// fails.
		/// </summary>
		MELBOURNE_Lib.INSInfo2 IOEMSymbolHandler.CreateHandler()
		{
			MELBOURNE_Lib.INSInfo2 val = null;
			if(connected)
				val = OEMGetHandler() as MELBOURNE_Lib.INSInfo2;
			return val;
		}

		/// <summary>
		/// Releases an object obtained from OEMGetHandler or from one of the handler properties;
		/// release errors are ignored.
		/// </summary>
		void IOEMSymbolHandler.DestroyHandler(object SymbolHandler)
		{
			if(!connected)
				return;
			try
			{
				Marshal.ReleaseComObject(SymbolHandler);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Every access to this and the following properties creates a distinct COM object, which
		/// DestroyHandler can release.
		/// </summary>
		MELBOURNE_Lib.INSInfo2 IOEMSymbolHandler.NSInfo2
		{
			get
			{
				if(!connected)
					return null;
                return OEMGetHandler() as MELBOURNE_Lib.INSInfo2;
			}
		}

        MCOEMBasisESLib.IInternalsUtah IOEMSymbolHandler.InternalsUtah
		{
			get
			{
				if(!connected)
					return null;
                return OEMGetHandler() as MCOEMBasisESLib.IInternalsUtah;
			}
		}

        MCOEMBasisESLib.ISysMsgUtah IOEMSymbolHandler.SysMsgUtah
		{
			get
			{
				if(!connected)
					return null;
                return OEMGetHandler() as MCOEMBasisESLib.ISysMsgUtah;
			}
		}

        MCOEMBasisESLib.IAlarmMsgUtah IOEMSymbolHandler.AlarmMsgUtah
        {
            get
            {
                if (!connected)
                    return null;
                return OEMGetHandler() as MCOEMBasisESLib.IAlarmMsgUtah;
            }
        }

        MCOEMBasisESLib.IMessageUtah IOEMSymbolHandler.MessageUtah
        {
            get
            {
                if (!connected)
                    return null;
                return OEMGetHandler() as MCOEMBasisESLib.IMessageUtah;
            }
        }

		MELBOURNE_Lib.INSEntries2 IOEMSymbolHandler.NSEntries2
		{
			get
			{
				if(!connected)
					return null;
                return OEMGetHandler() as MELBOURNE_Lib.INSEntries2;
			}
		}
		
		MELBOURNE_Lib.IRegisterCallback2 IOEMSymbolHandler.RegisterCallback2
		{
			get
			{
				if(!connected)
					return null;
                return OEMGetHandler() as MELBOURNE_Lib.IRegisterCallback2;
			}
		}

		/// <summary>
		/// Creates a UTAHIntegClass and binds it to the snap-in and projectPtr. It returns null in
		/// five cases: a creation is already running, the handler is not connected, no instance is
		/// stored, projectPtr is null or an empty string, or binding throws. In the last case the
		/// half-built object is released.
		/// </summary>
		private object OEMGetHandler()
		{
			if(symbHandlerSema)
				return null;
			if(!connected)
				return null;
			if(oemsimotion == null)
				return null;
			 
			object pSyInfoHandler = null;

			symbHandlerSema = true;
			try
			{
				object snapInHost;
				string test = projectPtr as string;

				if(test != null && test == string.Empty)
					return null;
					
				snapInHost = oemsimotion as IMCOEM_SnapIn;
				
				if(this.projectPtr != null)
				{
					pSyInfoHandler = new MCOEMBasisESLib.UTAHIntegClass();
				
					if(pSyInfoHandler != null)
						((MCOEMBasisESLib.IInternalsUtah)pSyInfoHandler).SetProjectPtr(snapInHost, projectPtr);
				}
			}
			catch(Exception e)
			{
				e.ToString();
				if(pSyInfoHandler != null)
					Marshal.ReleaseComObject(pSyInfoHandler);
				pSyInfoHandler = null;
			}
			finally
			{
				// Cleared on every exit from the try, including the early return for an empty
				// project pointer.
				symbHandlerSema = false;
			}
			return pSyInfoHandler;
		}

		Guid IOEMSymbolHandler.GetTag(int Identifier)
		{
			if(!connected)
				return Guid.Empty;
			object entry = identTable[ Identifier ];
			// Unknown identifiers and non-Guid entries both map to Guid.Empty.
			Guid id = entry is Guid ? (Guid)entry : Guid.Empty;
			return id;
		}

		bool IOEMSymbolHandler.CreateHmiReferences(Guid Scope)
		{
      		if(!connected)
				return false;
			try
			{
                IContext projectContext = ((IOEMSimotionIntegration)this.oemsimotion).IntegratedUtahProjects.ActiveHmiProject.ProjectContext;
				IManagerHost managerHost = (Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost) projectContext.GetService(typeof(IManagerHost));
				IHmiObjectManagerDataAccess manager = (IHmiObjectManagerDataAccess)managerHost[TypeResolver.Tag];
				MemberSelector sel = new MemberSelector( new ExcludeFilter(true,false,true), new StringFilter( "Symbol.Id!='00000000-0000-0000-0000-000000000000'" ), null);
				System.Collections.IList tags = DAHelper.LoadObjects(manager, sel);
				// Sized for every loaded tag, though only the first refCount slots are filled; the
				// rest stay null when tags are skipped.
				object[] external = new object[ tags.Count ];
				// identTable is replaced on each call, so GetTag only answers for indexes from the
				// latest run.
				identTable = new Hashtable();
				int refCount = 0;
				for(int i = 0;i < tags.Count;++i)
				{
					string[] values = new String[8];
					IHmiObject itag = tags[i] as IHmiObject;
					IHmiTag tag = itag.BaseHmiObject as IHmiTag;
					string tagScoping = "";
					
					IS7HmiSymbol symb = null;
					
					IHmiObject iSymb = null;
					if (tag.Symbol != HmiObjectHandle.Empty)
					{
						iSymb = tag.Symbol.GetHmiObject(managerHost);
						if (iSymb != null)
							symb = iSymb.BaseHmiObject as IS7HmiSymbol;
					}

					// Only tags linked to a symbol with IsUmc set are exported; the others are
					// skipped without using up an index.
					if(symb != null && symb.IsUmc)
					{
						tagScoping = ParseFolder(tag, managerHost);
						string[] folders =  tagScoping.Split('\\');
						// The split of a path like "\F0\F1\F2" starts with an empty element, so
						// keeping folders from index 2 drops the first folder and gives "\F1\F2";
						// a single-folder path such as "\F0" is kept as is.
						if(folders.Length > 2)
						{
							tagScoping = "";
							for (int j = 2; j<folders.Length; ++j) tagScoping +="\\" + folders[j];
						}
						System.Guid guid = tag.Handle.Id;
						IHmiObjectResources objectRes = tag as IHmiObjectResources;
						// values[7] carries the same refCount as text, which is the key GetTag
						// looks up to return this tag's GUID.
						identTable.Add(refCount, guid);
						int len = symb.DataTypeName.Length;
						// Data type names are cut at the first '(', so "Type(4)" becomes "Type"; a
						// name without '(' is kept whole.
						int idx = symb.DataTypeName.IndexOf('(');
						if(idx < 0)
							idx = len;
						values[0] = objectRes.GetDisplayName();
						values[1] = symb.DataTypeName.Remove(idx, len-idx);
						values[2] = "";
						values[4] = "HMI-Tag";
						values[3] = "";
						values[5] = tagScoping;
                        values[6] = "HMI";
						values[7] = refCount.ToString();
						external[refCount] = values;
						++refCount;
					}
				}
				MCOEMWorkbenchLib.IMCOEM_SnapInHost oemHost = oemsimotion.OEMSnapInHost;
				if(oemHost == null)
					return false;
                string pszProjectPath = "";
                oemHost.GetProjectPath(ref pszProjectPath);
				// A fresh handler is created for this call and always destroyed in finally; if it
				// is null or lacks ICrossRefUtah, the call throws and the outer catch returns
				// false.
				object pSyInfoHandler = OEMGetHandler();
				try
				{
					MCOEMBasisESLib.ICrossRefUtah iCross = pSyInfoHandler as MCOEMBasisESLib.ICrossRefUtah;
					bool ok = iCross.CreateHmiReferences(external, pszProjectPath, Scope);
					return ok;
				}
				finally
				{
					((IOEMSymbolHandler)this).DestroyHandler(pSyInfoHandler);
				}
			}
			catch(Exception e)
			{
				e.ToString();
			}
			return false;
		}

		HmiObjectHandle IOEMSymbolHandler.CreateTag(IHmiFolder tagFolder, string fullName)
		{	
            // Without the DDSupport that Connect creates, no tag can be made.
            if (ddHandler == null)
                return HmiObjectHandle.Empty;

			HmiObjectHandle handle = HmiObjectHandle.Empty;
			try
			{                
                // The CPU name taken from the path selects the S7 object; if none matches, a
                // default S7Id is passed on.
                string cpuName      = GetCpuNameByFullName(fullName);
                S7Id   s7Od         = OEMGetS7OdByName(cpuName);                            
                
                handle = ddHandler.CreateTag(tagFolder, fullName, s7Od, oemsimotion);                           
			}
			catch(Exception err)
			{
                err.ToString();
			}
			return handle;
		}

        private S7Id OEMGetS7OdByName(string cpuName)
        {
            S7Id s7OD = new S7Id();
            System.Guid[] s7objs = oemsimotion.GetBasisESInstances(3); // 3 == S7OD

            // The first instance whose object name equals cpuName exactly is converted; with no
            // match the default S7Id is returned.
            for (int i=0;i<s7objs.Length;++i)
            {
                if (cpuName == oemsimotion.GetObjectName(s7objs[i]))
                {
                    s7OD = IntegrationHelper.OEMConvertBasisEsOdToSynchronizerOd(oemsimotion.GetS7OD(s7objs[i]));
                    break;
                }
            }
            return s7OD;
        }

    
		#endregion
	}
}
