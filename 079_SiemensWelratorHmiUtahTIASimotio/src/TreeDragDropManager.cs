/*
 * Moves HMI objects between the Simotion project tree and the HMI editors by way of the clipboard.
 * It decodes the host's binary clipboard format into UmcDataObjects and uses the result to pick
 * the drag-drop effect and to decide whether a paste can be handled. Registered with the formatter
 * service as a merger plugin, it turns the listed object IDs into root objects that the project
 * merger pastes. In the other direction it adds a CCF_UMC_OBJECTS block built from the root
 * objects the HMI side puts on the clipboard. Connect must run first, since it supplies the host
 * interfaces and the clipboard format name that all these paths use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MCOEMWorkbenchLib;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.DataTypes;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using System.Diagnostics.Eventing.Reader;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    public class TreeDragDropManager : ITreeDragDropManager, IMergerPlugin , IOEMConnection
    {

        /// <summary>
        /// Name of the host's clipboard format, fetched in Connect; until then it is null and no
        /// data object matches it.
        /// </summary>
        private string CF_UTAH_SIMOTION;
        private IOEMSimotionIntegration simotionIntegration;
        private IOEMSimotion simotion;
        private IUtahInterfaces utahInterfaces;
        private bool connected = false;

        /// <summary>
        /// Target parent for the next paste: stored by SetParent, cleared by Connect, Disconnect,
        /// GetRootObjectInfos and GetRootObjects, and applied by PasteObjects only when not empty,
        /// so SetParent has to be called after the root objects are gathered.
        /// </summary>
        HmiObjectHandle parentHandle = HmiObjectHandle.Empty;

        private IFormatterService formatterService = null;

        public TreeDragDropManager()
        {
        }

        #region Internal_Methods

        /// <summary>
        /// Checks, wether utah_library_data is available on 
        /// clipboard(requires precaching of context).
        /// </summary>
        /// <param name="dataObject">from IDataObject retrieved on drop</param>
        /// <returns>true, if format 'utah_library_data' is available on clipboard
        ///			 otherwise false</returns>
        internal static bool CheckUtahLibraryFormatAvailable(IDataObject dataObject)
        {
            // The comparison is exact and case-sensitive; a null or empty format list counts as no
            // match.
            string[] formats = dataObject.GetFormats();

            if ((null == formats) || (0 == formats.Length))
            {
                return false;
            }

            foreach (string format in formats)
            {
                if (format == "utah_library_data")
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Private_Methods

        private bool IsUmcProgram(Guid item)
        {
            bool bResult = false;
            // The host is asked for its instance list on every call and the item is searched
            // linearly; an empty list gives false.
            Guid[] registeredPrgGuidList = simotion.GetBasisESInstances(5u);
            for (int i = 0; i < registeredPrgGuidList.GetLength(0); i++)
            {
                if (item == registeredPrgGuidList[i])
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        private bool IsUmcTObject(Guid item)
        {
            bool bResult = false;
            // Same scan as IsUmcProgram, against the instance list the host returns for a
            // different selector.
            Guid[] registeredTGuidList = simotion.GetBasisESInstances(2u);
            for (int i = 0; i < registeredTGuidList.GetLength(0); i++)
            {
                if (item == registeredTGuidList[i])
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Change clipboard data  from current environment e.g. to WELRATOR(SCOUT) format
        /// CF_UTAH_SIMOTION is from utah_general.h
        /// </summary>
        /// <param name=dataObject>current data object obatained from Clipboard</param>
        /// <returns>retunrs List of GUID object copied to clipboard</returns>
        private ArrayList ChangeFormat(IDataObject dataObject)
        {
            // Returns null, not an empty list, when no connected tree handler exists;
            // GetRootObjectInfos relies on that difference.
            if ((simotionIntegration == null) ||
                (simotionIntegration.TreeHandler == null) ||
                (((simotionIntegration.TreeHandler as IOEMConnection).IsConnected) == false))
            {
                return null;
            }

            ArrayList listObjectInfo = null;

            UmcDataObjects dataClipBoard = null;
            Guid objectID;
            IHmiObject hmiObjectSource = null;

            try
            {
                listObjectInfo = new ArrayList();
                listObjectInfo.Clear();

                dataClipBoard = ((ITreeDragDropManager)this).GetUmcDataObjects(dataObject);

                // Starting at -1 makes the loop below run zero times when the clipboard holds no
                // decodable data.
                int count = -1;

                if (dataClipBoard != null)
                    count = dataClipBoard.dwCount;

                for (int i = 0; i < count; i++)
                {
                    objectID = dataClipBoard.objIDs[i];

                    // IDs that the tree handler does not know are skipped, so the list can be
                    // shorter than dwCount.
                    hmiObjectSource = simotionIntegration.TreeHandler.GetHmiObject(objectID);

                    if (hmiObjectSource != null)
                    {
                        // Each entry pairs the object's handle with the copy data of its base
                        // object; a base object without IHmiObjectCopySupport throws here and ends
                        // the loop.
                        listObjectInfo.Add(new RootObjectInfo(
                                              hmiObjectSource.Handle,
                                              (hmiObjectSource.BaseHmiObject as IHmiObjectCopySupport).GetData(),
                                              null
                                              ));
                    }
                }
            }
            catch (Exception)
            {
            }

            // After an exception the entries collected so far are still returned.
            return listObjectInfo;
        }

        /// <summary>
        /// Checks, if the data object has the format of the Simotion Utah communication
        /// </summary>
        /// <param name="dataObject">the clipboard data</param>
        /// <returns>true, if the clipboard format data is supported for paste</returns>
        private bool IsSimotionFormat(IDataObject dataObject)
        {
            // A null data object or a format name not yet fetched yields false.
            bool Result = false;
            string[] Formats = null;

            if (dataObject != null)
            {
                Formats = dataObject.GetFormats();
            }

            for (int i = 0; ((Formats != null) && (Result == false) && (i < Formats.GetLength(0))); i++)
            {
                if (CF_UTAH_SIMOTION == Formats[i])
                {
                    Result = true;
                    break;
                }
            }

            return Result;
        }

        private IFormatterService FormatterService
        {
            get
            {
                // Resolved once through utahInterfaces and cached; Disconnect reads it before
                // clearing utahInterfaces, so there the cached instance is used.
                if (formatterService == null)
                    formatterService = utahInterfaces.ApplicationContext.GetService(typeof(IFormatterService)) as IFormatterService;

                return formatterService;
            }
        }

        #endregion




        #region ITreeDragDropManager Members

        DragDropEffects ITreeDragDropManager.GetDragDropEffect()
        {
            DragDropEffects DragDropEffectsResult = DragDropEffects.None;
            bool PasteIsValid = false;
            UmcDataObjects dataObjects = null;

            try
            {
                IDataObject dataObject = UtahClipboard.GetDataObject();

                // Check if we have some text on the clipboard
                if ((dataObject != null) && dataObject.GetDataPresent(DataFormats.Text))
                {
                    string text = dataObject.GetData(DataFormats.Text).ToString();
                }

                if (dataObject != null)
                {
                    // Only the host's own clipboard format can yield an effect; any other
                    // clipboard content leaves None.
                    PasteIsValid = IsSimotionFormat(dataObject);
                }

                if (PasteIsValid == true)
                {
                    dataObjects = ((ITreeDragDropManager)this).GetUmcDataObjects(dataObject);
                    // bMove 0 means copy and 1 means move; any other value, or data that fails to
                    // decode, leaves None.
                    if ((dataObjects != null) && (dataObjects.bMove == 0))
                    {
                        DragDropEffectsResult = DragDropEffects.Copy;

                    }
                    else if ((dataObjects != null) && (dataObjects.bMove == 1))
                    {
                        DragDropEffectsResult = DragDropEffects.Move;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and reported as no effect instead of reaching the caller.
                ErrorService.AddMessageToLogFile(this, e);
            }

            return DragDropEffectsResult;
        }

        /// <summary>
        /// Decodes the host's clipboard block: an Int32 move flag, an Int32 count, 1600 bytes of
        /// object GUIDs and 1600 bytes of type GUIDs (100 slots of 16 bytes each), then one Int32
        /// state flag per object; with three objects the reader consumes 8 + 3200 + 12 = 3220
        /// bytes. Returns null when the format is absent or anything fails while reading.
        /// </summary>
        UmcDataObjects ITreeDragDropManager.GetUmcDataObjects(IDataObject dataObj)
        {
            BinaryReader br = null;
            UmcDataObjects _dataObjects = null;

            try
            {
                object data = dataObj != null ? dataObj.GetData(CF_UTAH_SIMOTION) : null;

                if (data != null)
                {
                    byte[] bytes = null;
                    MemoryStream mstream = data as MemoryStream;
                    if (mstream != null)
                    {
                        // A stream is copied into a byte array that is written back into the data
                        // object, so later reads of the same object take the byte[] branch.
                        bytes = new byte[mstream.Length];
                        // Rewinding first makes the copy start at the beginning whatever the
                        // stream's current position.
                        mstream.Seek(0, SeekOrigin.Begin);
                        mstream.Read(bytes, 0, bytes.Length);
                        dataObj.SetData(CF_UTAH_SIMOTION, bytes);//make same type as Simotion work

                    }
                    else if (data is byte[])
                    {
                        bytes = (byte[])data;
                    }

                    // Data of any other type leaves bytes null, so the MemoryStream constructor
                    // throws and the catch below turns that into a null result.
                    mstream = new MemoryStream(bytes);

                    br = new BinaryReader(mstream);
                    br.BaseStream.Position = 0;


                    int bMove = br.ReadInt32();
                    int dwCount = br.ReadInt32();

                    byte[] bufGuids = new byte[1600];
                    // ReadBytes returns fewer bytes without throwing when the block is short,
                    // whereas ReadInt32 throws at the end of the stream and leads to a null
                    // result.
                    bufGuids = br.ReadBytes(bufGuids.Length);

                    Guid[] objIDs = IntegrationHelper.ConvertToGuids(dwCount, bufGuids);


                    byte[] bufTGuids = new byte[1600];
                    bufTGuids = br.ReadBytes(bufTGuids.Length);

                    Guid[] typeIDs = IntegrationHelper.ConvertToGuids(dwCount, bufTGuids);

                    // A negative count makes this allocation throw, which also ends in a null
                    // result.
                    int[] stateFlags = new int[dwCount];

                    for (int i = 0; i < dwCount; i++)
                    {
                        stateFlags[i] = br.ReadInt32();
                    }

                    _dataObjects = new UmcDataObjects();
                    _dataObjects.bMove = bMove;
                    _dataObjects.dwCount = dwCount;
                    _dataObjects.objIDs = objIDs;
                    _dataObjects.typeIDs = typeIDs;
                    _dataObjects.stateFlags = stateFlags;
                }
            }
            catch (Exception)
            {

            }
            finally

            {
                // Closing the reader also closes the memory stream beneath it.
                if (br != null)
                {
                    br.Close();
                }
            }

            return _dataObjects;
        }
        #endregion

        #region IMergerPlugin Members

        /// <summary>
        /// Claims the paste only when the tree handler is connected, the host format is present and
        /// at least one object is listed. Only the first object ID is examined: it is accepted if
        /// the tree handler knows it as an HMI instance or folder, or if it appears in either host
        /// instance list.
        /// </summary>
        bool IMergerPlugin.CanHandle(IDataObject dataObject, IContext context, string target)
        {
            if ((simotionIntegration == null) ||
                (simotionIntegration.TreeHandler == null) ||
                (((simotionIntegration.TreeHandler as IOEMConnection).IsConnected) == false))
            {
                return false;
            }

            bool bResult = false;
            UmcDataObjects dataObjects = null;

            if (dataObject != null)
            {
                bResult = IsSimotionFormat(dataObject);
            }

            if (bResult == true)
            {

                bResult = false;

                dataObjects = ((ITreeDragDropManager)this).GetUmcDataObjects(dataObject);

                if ((dataObjects != null) && (dataObjects.dwCount > 0))
                {

                    Guid oGuid = dataObjects.objIDs[0];

                    if (simotionIntegration.TreeHandler.IsUtahInstance(oGuid) ||
                       simotionIntegration.TreeHandler.IsUtahFolder(oGuid))
                        bResult = true;
                    else if (IsUmcTObject(oGuid) ||
                                IsUmcProgram(oGuid))
                        bResult = true;
                }

            }

            return bResult;
        }

        /// <summary>
        /// Accepts every target; none of the arguments is examined.
        /// </summary>
        bool IMergerPlugin.CanPaste(IDataObject dataObject, IContext targetContext, HmiObjectHandle targetHandle, string propertyName, string operationContext)
        {
            return true;
        }

        /// <summary>
        /// Returns null when ChangeFormat cannot run. When it ran but converted nothing, one
        /// placeholder with an empty handle and no data is returned instead, and PasteObjects later
        /// skips it because its handle is empty.
        /// </summary>
        IList IMergerPlugin.GetRootObjectInfos(IDataObject dataObject, IContext context, Type hmiType)
        {
            parentHandle = HmiObjectHandle.Empty;

            ArrayList rootObjectList = ChangeFormat(dataObject);

            if (rootObjectList != null && rootObjectList.Count == 0)
            {
                // add a dummy as we could not even convert anything
                rootObjectList = new ArrayList(1);
                rootObjectList.Add(new RootObjectInfo(HmiObjectHandle.Empty, null, null));
            }

            return rootObjectList;
        }

        /// <summary>
        /// Unlike GetRootObjectInfos this never returns null: an unavailable tree handler gives an
        /// empty list, and only the handles of the converted objects are kept.
        /// </summary>
        IList IMergerPlugin.GetRootObjects(IDataObject dataObject, IContext context, Type hmiType)
        {
            parentHandle = HmiObjectHandle.Empty;

            IList rootObjectHandleList = new ArrayList();

            ArrayList rootObjectList = ChangeFormat(dataObject);

            if (rootObjectList != null)
            {
                for (int i = 0; i < rootObjectList.Count; i++)
                {
                    RootObjectInfo rootObjectInfo = rootObjectList[i] as RootObjectInfo;
                    rootObjectHandleList.Add(rootObjectInfo.Handle);
                }
            }

            return rootObjectHandleList;
        }

        IList IMergerPlugin.PasteObjects(IList rootObjects, IDataObject dataObject, IContext context)
        {
            IList resultList = null;

            try
            {
                // The formatter service of the main project context is used here, not the one
                // cached through utahInterfaces.
                IContext activeProjectContext = UtahApplication.MainProjectContext;
                IFormatterService formatterService = activeProjectContext.GetService(typeof(IFormatterService)) as IFormatterService;

                if (formatterService == null)
                {
                    // This early return gives null without logging anything.
                    return null;
                }

                IUtahFormatter formatter = formatterService.GetFormatter(activeProjectContext);

                // Entries may be RootObjectInfo or bare HmiObjectHandle values, matching what
                // GetRootObjectInfos and GetRootObjects return; any other entry, and any empty
                // handle, is not added to the formatter.
                for (int i = 0; i < rootObjects.Count; i++)
                {
                    HmiObjectHandle handle = HmiObjectHandle.Empty;

                    RootObjectInfo rootObjectInfo = rootObjects[i] as RootObjectInfo;
                    if (rootObjectInfo != null)
                    {
                        handle = rootObjectInfo.Handle;
                    }
                    else if (rootObjects[i] is HmiObjectHandle)
                    {
                        handle = (HmiObjectHandle)rootObjects[i];
                    }

                    if (!handle.IsEmpty)
                    {
                        formatter.AddRootObject(handle);
                    }
                }

                IDataObject newDataObject = formatter.DataObject;

                // The merger is built from the formatter's newly filled data object, not from the
                // incoming clipboard data.
                IProjectMerger projectMerger = formatterService.GetProjectMerger(context, newDataObject);

                if (HmiObjectHandle.Empty != parentHandle)
                {
                    projectMerger.SetParent(rootObjects, parentHandle);
                }

                // The full rootObjects list, including entries skipped above, is passed to the
                // merger.
                resultList = projectMerger.PasteObjects(rootObjects);
            }
            catch (Exception e)
            {
                // Out-of-memory is rethrown; every other failure is logged and returns null.
                if (e is OutOfMemoryException)
                {
                    throw;
                }
                ErrorService.AddMessageToLogFile(this, e);
            }

            return resultList;
        }

        #region Unimplemented Members

        /// <summary>
        /// Only remembers the handle for the next PasteObjects; the root objects and the context
        /// are ignored.
        /// </summary>
        bool IMergerPlugin.SetParent(IList rootObjects, HmiObjectHandle targetParentHandle, IContext context)
        {
            parentHandle = targetParentHandle;
            return true;
        }

        bool IMergerPlugin.IsDifferentTargetProject(IDataObject dataObject)
        {
            return false;
        }

        void IMergerPlugin.Reset()
        {
        }

        #endregion

        #region new IMergerPlugin method AddPluginData, used to insert data with other data format in the dataObject
        /// <summary>
        /// Acts only when the formatter's data object carries utah_library_data; it then adds the
        /// CCF_UMC_OBJECTS block for the host and puts the data object on the clipboard again,
        /// logging any failure instead of throwing.
        /// </summary>
        void IMergerPlugin.AddPluginData(IUtahFormatter formatter)
        {
            try
            {
                if ((formatter == null) || (formatter.DataObject == null))
                {
                    return;
                }

                if (!CheckUtahLibraryFormatAvailable(formatter.DataObject))
                {
                    return;
                }

                //creates MemoryStream of UmcDataObjects2 struct

                object data = Create_CCF_UMC_OBJECTS_Format(formatter.DataObject);

                if (data != null)
                {
                    formatter.DataObject.SetData("CCF_UMC_OBJECTS", data);
                    formatter.CopyToClipboard();
                }
            }
            catch (Exception e)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
            }
        }

        /// <summary>
        /// Change clipboard data  to another format,
        /// CF_UMC_OBJECTS 
        /// </summary>
        /// <param name=dataObject>current data object obatained from Clipboard</param>
        /// <returns>retunrs MemoryStream of UmcDataObjects2 struct of the root objects that will be added to clipboard</returns>
        private object Create_CCF_UMC_OBJECTS_Format(IDataObject dataObject)
        {
            // Only the root objects stored under utah_root_objectinfos are encoded. Null is
            // returned when the data object or a connected tree handler is missing, or when that
            // list is missing, empty or longer than 100, which is the slot count of every fixed
            // array below.
            if (dataObject == null)
            {
                return null;
            }

            if ((simotionIntegration == null) ||
                (simotionIntegration.TreeHandler == null) ||
                (((simotionIntegration.TreeHandler as IOEMConnection).IsConnected) == false))
            {
                return null;
            }

            ArrayList rootObjectList = dataObject.GetData("utah_root_objectinfos") as ArrayList;

            if ((rootObjectList == null) || (0 == rootObjectList.Count) || (100 < rootObjectList.Count))
            {
                return null;
            }

            UmcDataObjects2 _dataObjects = new UmcDataObjects2();

            _dataObjects.bMove = 0; //0 is copy , 1 is move

            // The count matches the number of ids written below.
            _dataObjects.dwCount = rootObjectList.Count;

            //max 100 Objects
            _dataObjects.objIDs = new byte[100 * 16];

            //max 100 Objects
            _dataObjects.typeIDs = new byte[100 * 16];

            //max 100 Objects
            _dataObjects.stateFlags = new int[100];
            _dataObjects.stateFlags[0] = 8; //__UMC_SELECTED

            //max 100 Objects
            _dataObjects.bObjectIsSrc = new int[100];

            //max 100 Objects
            _dataObjects.linkID = new int[100];

            //max 100 Objects
            _dataObjects.linkData = new byte[56 * 100];
            _dataObjects.lDataBufLen = 0;

            //max 100 Objects
            _dataObjects.linkDataStart = new UInt64[100];

            //max 100 Objects
            _dataObjects.linkDataLen = new UInt64[100];


            for (int i = 0; i < rootObjectList.Count; i++)
            {
                RootObjectInfo rootObjectInfo = rootObjectList[i] as RootObjectInfo;
                // Every entry is treated as a RootObjectInfo, and the object ID comes from its
                // handle.
                HmiObjectHandle handle = rootObjectInfo.Handle;

                Guid objectID = handle.Id;
                Guid objectType = Guid.Empty;

                // Folder entries carry CopyPasteFolderInfo, and their type is looked up from the
                // source type name plus a folder suffix:
                // Siemens.Welrator.Hmi.Utah.Device.HmiDevice gets .Folder.InstanceSystem(0)
                // appended, any other source type gets .Folder.Structural.
                CopyPasteFolderInfo copyPasteFolderInfo = (rootObjectInfo.Data as CopyPasteFolderInfo);
                if (copyPasteFolderInfo != null)
                {
                    string strHmiTypeInfo = copyPasteFolderInfo.SourceHmiTypeFullName;

                    if (copyPasteFolderInfo.SourceHmiTypeFullName == "Siemens.Welrator.Hmi.Utah.Device.HmiDevice")
                    {
                        strHmiTypeInfo += ".Folder.InstanceSystem(0)";
                    }
                    else
                    {
                        strHmiTypeInfo += ".Folder.Structural";
                    }

                    objectType = (simotionIntegration.TreeHandler as Siemens.Welrator.Hmi.Utah.TIA.Simotion.TreeHandler).ItemTypes.GetSimotionTypeGuid(strHmiTypeInfo);
                }
                else
                {
                    // Other objects are looked up by the full name of their HMI type.
                    objectType = (simotionIntegration.TreeHandler as Siemens.Welrator.Hmi.Utah.TIA.Simotion.TreeHandler).ItemTypes.GetSimotionTypeGuid((handle.HmiType).ToString());
                }

                byte[] byteOfObjectGuid = objectID.ToByteArray();
                byte[] byteOfObjectTypeGuid = objectType.ToByteArray();

                for (int j = 0; j < byteOfObjectGuid.Length; j++)
                {
                    // Object i occupies bytes i*16 to i*16+15, so the third object (i = 2) fills
                    // bytes 32 to 47 of each array.
                    _dataObjects.objIDs[(i * 16) + j] = byteOfObjectGuid[j];
                }

                for (int j = 0; j < byteOfObjectGuid.Length; j++)
                {
                    _dataObjects.typeIDs[(i * 16) + j] = byteOfObjectTypeGuid[j];
                }
            }

            // The struct's marshaled size sets the buffer; the struct is copied into unmanaged
            // memory and back into a byte array to obtain its native layout, and false is passed
            // because the fresh allocation holds no earlier structure to free.
            int size = Marshal.SizeOf(_dataObjects);

            IntPtr ptr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(_dataObjects, ptr, false);

            byte[] bytes = new byte[size];

            Marshal.Copy(ptr, bytes, 0, size);

            Marshal.FreeHGlobal(ptr);

            MemoryStream stream = new MemoryStream(bytes);

            return stream;
        }

        #endregion
        #endregion

        #region IOEMConnection Members

        // called to connect the snapin to the simotion instance
        void IOEMConnection.Connect(IOEMSimotion simotion)
        {
            this.simotion = simotion;
            simotionIntegration = simotion as IOEMSimotionIntegration;
            utahInterfaces = simotion as IUtahInterfaces;

            // utahInterfaces has to be assigned before this line, because the FormatterService
            // getter resolves the service through it.
            FormatterService.RegisterMergerPlugin(this);

            connected = true;

            parentHandle = HmiObjectHandle.Empty;

            // Until this runs, no clipboard data matches the host format.
            CF_UTAH_SIMOTION = simotionIntegration.GetConstant(5u);
        }

        // called to disconnect the snapin from the simotion instance
        void IOEMConnection.Disconnect()
        {
            // Unregistration goes through the cached formatter service before the host references
            // are dropped.
            FormatterService.UnregisterMergerPlugin(this);

            simotion = null;
            simotionIntegration = null;
            utahInterfaces = null;
            connected = false;

            parentHandle = HmiObjectHandle.Empty;
        }

        // reports to the simotion the connection state of the snapin
        bool IOEMConnection.IsConnected { get { return connected; } }

        #endregion
    }



    internal struct ConfigData
    {
        internal string symbol;
        internal string operatorName;
        internal string symbolValue;

        internal ConfigData(string symbol, string operatorName, string symbolValue)
        {
            this.symbol = symbol;
            this.operatorName = operatorName;
            this.symbolValue = symbolValue;
        }

        /// <summary>
        /// True when any field equals string.Empty; null fields do not count, so ("a", null, "b")
        /// is not empty.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                return this.symbol == string.Empty
                    || this.operatorName == string.Empty
                    || this.symbolValue == string.Empty;
            }
        }
    }
}
