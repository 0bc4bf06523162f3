/*
 * Implements a drag-and-drop merger plugin that turns Simotion symbol references, carried in a
 * data object, into HMI tags or symbols. EnsureTagHandlesCreated reads space-separated names from
 * the data object's stream, classifies each through a namespace handler, and stores one
 * MyRootObjectInfo per name in two tables: one keyed by a Tag handle and one by a Symbol alternate
 * handle. GetRootObjects and GetRootObjectInfos expose those entries, and SetParent records the
 * paste target. PasteObjects maps each chosen handle back to its name and builds the object
 * through CreateElements and CreateSymbolTree. Connect registers the plugin with the formatter
 * service and reads the data format name; Disconnect unregisters it and clears all shared state.
 */
using System;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using MELBOURNE_Lib;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Serves two roles: a merger plugin the formatter service calls during drag and drop, and an
	/// OEM connection that registers and unregisters that plugin.
	/// </summary>
	public class DDSupport : IMergerPlugin, IOEMConnection
	{
		/// <summary>
		/// Folder names inserted into a tag name after its first path segment, depending on the
		/// Simotion flag returned for the variable; SEPARATOR is the single backslash used to join
		/// path segments.
		/// </summary>
		public const string IO = "IO";
		public const string GLOBAL = "GLOBAL";
        public const string SEPARATOR = "\\";

		#region IMerger Members

        /// <summary>
        /// Accepts a drop only when no target string is given and the data object offers the
        /// Simotion symbol format whose name was read in Connect.
        /// </summary>
        bool IMergerPlugin.CanHandle(IDataObject dataObject, IContext context, string target)
        {
            if (target != null)
                return false;
            if (dataObject == null)
                return false;
            string[] formats = dataObject.GetFormats();
            foreach (string s in formats)
            {
                if (s == CF_UTAH_SIMOTION_SYMBOLS)
                    return true;
            }
            return false;
        }

        IList IMergerPlugin.GetRootObjects(IDataObject dataObject, IContext context, Type hmiType)
        {
            // Rebuilds both handle tables from the data object before reading them, so the list
            // reflects the current drop.
            EnsureTagHandlesCreated(dataObject);
            ArrayList handles = new ArrayList();
            // Only the primary Tag handles are returned; the Symbol alternates stay reachable
            // through ddSymbolHandles.
            foreach (DictionaryEntry de in ddTagHandles)
            {
                RootObjectInfo info = de.Value as RootObjectInfo;
                if (info != null)
                    handles.Add(info.Handle);
            }
            return handles;
        }

        bool IMergerPlugin.CanPaste(IDataObject dataObject, IContext targetContext, HmiObjectHandle targetHandle, string propertyName, string operationContext)
        {
            return true;
        }

        /// <summary>
        /// Root objects arrive either as MyRootObjectInfo entries or as bare handles, and both
        /// forms are accepted. Handles whose name cannot be found or whose creation returns Empty
        /// are left out of the result. An exception other than OutOfMemoryException ends the loop,
        /// and the handles created so far are still returned.
        /// </summary>
        IList IMergerPlugin.PasteObjects(IList rootObjects, IDataObject dataObject, IContext context)
        {
            ArrayList dstHandles = new ArrayList();
            HmiObjectHandle dstHandle = new HmiObjectHandle();

            // The wait cursor stays up while symbols are resolved, and the finally block restores
            // the previous cursor even when an exception is swallowed.
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();

            try
            {
                for (int i = 0; i < rootObjects.Count; i++)
                {
                    RootObjectInfo info = rootObjects[i] as RootObjectInfo;
                    if (info != null)
                    {
                        dstHandle = info.Handle;
                    }
                    else
                    {
                        dstHandle = (HmiObjectHandle)rootObjects[i];
                    }
                    // The table is chosen by handle type. Tag handles are keys of ddTagHandles,
                    // and any other handle is looked up in ddSymbolHandles, whose keys are the
                    // Alternates[0] Symbol handles. Both tables point to the same
                    // MyRootObjectInfo, so either handle yields the same name.
                    MyRootObjectInfo mrobjinfo = ((HmiObjectHandle)dstHandle).HmiType == TypeResolver.Tag ? ddTagHandles[dstHandle] as MyRootObjectInfo : ddSymbolHandles[dstHandle] as MyRootObjectInfo;
                    string name = mrobjinfo != null ? mrobjinfo.Name : null;
                    if (name != null)
                    {
                        Type dstHmiType = ((HmiObjectHandle)dstHandle).HmiType;
                        dstHandle = CreateElements(name, dstHmiType, context);
                        if (dstHandle != HmiObjectHandle.Empty)
                        {
                            dstHandles.Add(dstHandle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException) throw;
            }
            finally
            {
                Cursor.Current = oldCursor;
            }

            return dstHandles;
        }

        /// <summary>
        /// Expects a name of at least seven '.'-separated parts: a backslash path, then hexadecimal
        /// id fields. For example, "\Dev\var.1A.2.3.4.0.5" gives ObjType 0x1A = 26, ObjID 2,
        /// UnitType 3, UnitID 4 and EnvID 5. A shorter name, an empty path, or a field that is not
        /// valid hex returns Empty, the last one through the swallowed parse exception.
        /// </summary>
        private HmiObjectHandle CreateElements(string name, Type hmiType, IContext context)
        {
            IS7Symbol symbol = null;
            HmiObjectHandle reVal = HmiObjectHandle.Empty;
            try
            {
                int limit = 7;
                //
                // Evaluate the delimiter to '.'
                //
                char[] delimiterChars = { '.' };

                S7Id s7oda = new S7Id();
                string[] nameParts = new String[limit];
                // The limit of 7 keeps any further dots inside the seventh part, so the path and
                // the id fields never shift position.
                nameParts = name.Split(delimiterChars, limit);
                if (nameParts.Length < limit || nameParts[0] == "")
                    return reVal;
                //
                // Set the ObjType and the ObjID
                //
                s7oda.ObjType = int.Parse(nameParts[1], System.Globalization.NumberStyles.HexNumber);
                s7oda.ObjID = int.Parse(nameParts[2], System.Globalization.NumberStyles.HexNumber);
                s7oda.UnitType = int.Parse(nameParts[3], System.Globalization.NumberStyles.HexNumber);
                s7oda.UnitID = int.Parse(nameParts[4], System.Globalization.NumberStyles.HexNumber);
                s7oda.EnvID = int.Parse(nameParts[6], System.Globalization.NumberStyles.HexNumber);
                // The parent comes from the handle stored by SetParent, so SetParent must run
                // before PasteObjects for the new object to be placed under the intended target.
                IHmiObject parentObject = parentHandle.GetHmiObject(context);

                symbol = CreateSymbolTree(FitArray(nameParts[0]), context, s7oda);
                if (symbol == null)
                {
                    return HmiObjectHandle.Empty;
                }
                else
                {
                    // Converts the symbol to the same HMI type the dragged handle had, Tag or
                    // Symbol, and only when the symbol reports that conversion as possible;
                    // otherwise Empty is returned.
                    if (hmiType == TypeResolver.Tag)
                    {
                        IList chck = new ArrayList();
                        chck.Add(TypeResolver.Tag);
                        UITypeAdapter t = new UITypeAdapter(null, context, parentObject, "");
                        if (symbol.CanConvertTo(t, chck))
                        {
                            reVal = symbol.ConvertTo(t, TypeResolver.Tag, true);
                        }
                    }
                    else
                    {
                        IList chck = new ArrayList();
                        chck.Add(TypeResolver.Symbol);
                        UITypeAdapter t = new UITypeAdapter(null, context, parentObject, "");
                        if (symbol.CanConvertTo(t, chck))
                        {
                            reVal = symbol.ConvertTo(t, TypeResolver.Symbol, true);
                        }
                    }
                    return reVal;
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException) throw;
            }
            return HmiObjectHandle.Empty;
        }

        /// <summary>
        /// Looks up the global S7 HMI proxy whose OD matches the id's string form and is not
        /// deleted, and requires exactly one match. A null list, no match or several matches all
        /// return null. A single match is combined with the namespace client's root symbol to
        /// create the symbol for fullName.
        /// </summary>
        private IS7Symbol CreateSymbolTree(string fullName, IContext context, S7Id s7od)
        {
            IS7Symbol returnSym = null;
            S7Symbol mySymbol = null;

            S7Id nsuOd = new S7Id();
            nsuOd.ObjType = s7od.ObjType;
            nsuOd.ObjID = s7od.ObjID;
            nsuOd.UnitType = s7od.UnitType;
            nsuOd.UnitID = s7od.UnitID;
            nsuOd.ProjID = s7od.ProjID;
            nsuOd.EnvID = s7od.EnvID;
            // The namespace client is fetched for the id passed by reference, so the call can see
            // the caller's S7Id.
            INsClient nsClient = NsClient.GetNsClient(ref s7od, true);
            //
            // Creates the Global Hmi Proxy and the Local Hmi Proxy
            //
            IManagerHost managerHost = (IManagerHost)context.GetService(typeof(IManagerHost));
            IHmiObjectManagerDataAccess s7gloHmiProxyDataAccess = managerHost[TypeResolver.S7HmiProxy] as IHmiObjectManagerDataAccess;
            string query = "OD='" + s7od.ToString() + "' AND Deleted=0";
            MemberSelector mbs = Selector.Create(query, null);
            IList s7GlobalProxyList = DAHelper.LoadObjects(s7gloHmiProxyDataAccess, mbs);
            if (s7GlobalProxyList != null)
            {
                int count = s7GlobalProxyList.Count;
                if (count > 1 || count == 0)
                {
                    return null;
                }
                IS7HmiProxy globalS7HmiProxy = s7GlobalProxyList[0] as IS7HmiProxy;
                mySymbol = new S7Symbol(context, nsClient, true, nsClient.RootSym, globalS7HmiProxy);
            }
            else
            {
                return null;
            }
            returnSym = mySymbol.CreateSymbol(fullName);
            return returnSym;
        }

        /// <summary>
        /// Normalises a backslash path for the namespace lookup. The text before the first
        /// backslash is dropped and every remaining segment is re-joined with a leading backslash.
        /// A segment holding '[' is expanded into its array prefixes. For example, "\Dev\a[1][2]"
        /// becomes "\Dev\a\a[1]\a[1][2]". An empty name returns "".
        /// </summary>
        private string FitArray(string Name)
        {
            int j = 0;
            int z = 0;
            char[] delimiterChars ={ '\\' };
            string[] nameParts = Name.Split(delimiterChars);

            Name = "";

            // Starting at 1 skips element 0, which is empty for names that begin with a backslash.
            j = 1;
            while (j < nameParts.Length)
            {
                z = IsArray(nameParts[j]);
                if (z >= 0)
                {
                    long tmp = 0;
                    //
                    // Reset and evaluate the delimiter to '['
                    //
                    delimiterChars[0] = '[';
                    string[] partParts = nameParts[j].Split(delimiterChars);

                    tmp = partParts.Length - 1;
                    nameParts[j] = "";
                    string tmpString = "";
                    // tmpString grows by one "[index]" per pass, and each cumulative prefix is
                    // appended with a backslash between prefixes. For "a[1]" the passes give "a",
                    // then "a[1]", so the result is "a\a[1]".
                    for (int i = 0; i <= tmp; i++)
                    {
                        if (i == 0)
                            tmpString = tmpString + partParts[i];
                        else
                            tmpString = tmpString + "[" + partParts[i];
                        nameParts[j] = nameParts[j] + tmpString;
                        if (i != tmp)
                            nameParts[j] = nameParts[j] + "\\";
                    }
                }
                Name = Name + "\\" + nameParts[j];
                j++;
            }
            return Name;
        }

        /// <summary>
        /// Returns the position of the first '[' in the segment, or -1 when there is none; FitArray
        /// treats any value of 0 or more as an array segment.
        /// </summary>
        private int IsArray(string part)
        {
            int IsArray = part.IndexOf('[');
            return IsArray;
        }

        private int GetDim(string part)
        {
            int pos = 0;
            int count = -1;
            do
            {
                pos = part.IndexOf('[', pos + 1);
                count++;
            } while (pos >= 0);
            return count;
        }

        bool IMergerPlugin.SetParent(IList rootObjects, HmiObjectHandle targetParentHandle, IContext context)
        {
            // Only records the target. The handle is read later by CreateElements when objects are
            // pasted.
            this.parentHandle = targetParentHandle;
            return true;
        }

        IList IMergerPlugin.GetRootObjectInfos(IDataObject dataObject, IContext context, Type hmiType)
        {
            EnsureTagHandlesCreated(dataObject);
            // Returns the MyRootObjectInfo entries themselves rather than their handles, in
            // hashtable order.
            return new ArrayList(ddTagHandles.Values);
        }

        #endregion

        /// <summary>
        /// Parses the dragged stream into the two handle tables. Characters are gathered until a
        /// space, or the last stream position, ends a name. Each name's path is described through a
        /// namespace handler that is created here and always destroyed again. The new tables
        /// replace the fields only after the whole stream has been read, so an exception leaves the
        /// previous tables in place.
        /// </summary>
        private void EnsureTagHandlesCreated(IDataObject dataObject)
        {
            HmiTagCopyPasteData newCopyPasteData = null;
            char c;
            string Name1 = "";
            string Name2 = "";
            object dataObj = null;
            BinaryReader br = null;
            MemoryStream ms = null;
            long streamStartPos = 0;
            int limit = 0;
            char[] delimiterChars = {};
            INSInfo2 nsInfo = null;
            Hashtable tHandles, sHandles;
            object objVarInfoData = null, attrInfoData = null;
            long lLoop = 0;

            try
            {
                Name1 = "";
                Name2 = "";

                string[] formats = dataObject.GetFormats();
                foreach (string s in formats)
                {
                    if (s == CF_UTAH_SIMOTION_SYMBOLS)
                    {
                        dataObj = dataObject.GetData(CF_UTAH_SIMOTION_SYMBOLS);
                        ms = dataObj as MemoryStream;
                        // The start position is kept so the stream can be rewound after reading,
                        // which leaves it readable again for later calls on the same data object.
                        streamStartPos = ms.Position;
                        br = new BinaryReader(ms);

                        if (br != null)
                        {
                            limit = 7;
                            //
                            // Evaluate the delimiter to '.'
                            //
                            delimiterChars = new char[] { '.' };

                            nsInfo = ((IOEMSymbolHandler)symbolHandler).CreateHandler();

                            tHandles = new Hashtable();
                            sHandles = new Hashtable();


                            for (lLoop = 0; lLoop < ms.Length; lLoop++)
                            {
                                c = br.ReadChar();
                                if (c == ' ' || lLoop == (ms.Length - 1))
                                {
                                    Name2 = Name1;

                                    string[] nameParts = new String[limit];
                                    nameParts = Name1.Split(delimiterChars, limit);
                                    //
                                    // Get further information about the reference to the tag
                                    //
                                    NS2_AttribId[] attributes = new NS2_AttribId[3];

                                    attributes[0] = NS2_AttribId.NS2_ATTRIBID_VARINFO;
                                    attributes[1] = NS2_AttribId.NS2_ATTRIBID_RESERVED1;
                                    attributes[2] = NS2_AttribId.NS2_ATTRIBID_ATTRIBUTES;

                                    if (nameParts[0] != "")
                                    {
                                        newCopyPasteData = new HmiTagCopyPasteData();

                                        nsInfo.GetDescription(FitArray(nameParts[0]), null, 1, attributes, ref objVarInfoData, ref attrInfoData);

                                        object[] varInfoData = objVarInfoData as object[];

                                        // A null first entry is treated as an unknown variable,
                                        // and clearing Name2 keeps it out of the tables.
                                        if (varInfoData[0] != null)
                                        {
                                            // A positive count marks the variable as a structure
                                            // when its type text contains "any" or "struct", and
                                            // as an array otherwise. A count of zero or less marks
                                            // it as scalar.
                                            if ((int)varInfoData[0] > 0)
                                            {
                                                string varInfoString = ((string)varInfoData[1]).ToLower();
                                                int anyFound = varInfoString.IndexOf("any");
                                                int structFound = varInfoString.IndexOf("struct");
                                                if (anyFound >= 0 || structFound >= 0)
                                                    newCopyPasteData.IsStructure = true;
                                                else
                                                    newCopyPasteData.IsArray = true;
                                            }
                                            else
                                            {
                                                newCopyPasteData.IsScalar = true;
                                            }
                                            // The flag adds a folder after the first path segment.
                                            // For example, "\Dev\var..." has its second backslash
                                            // at index 4, so inserting at 5 gives
                                            // "\Dev\IO\var...". If there is no second backslash,
                                            // idx is -1 and the folder is inserted at the start.
                                            if ((NS2_SIMOTION_FLAGS)varInfoData[2] == NS2_SIMOTION_FLAGS.NS2_SIMOTION_FLAG_SGLOBAL)
                                            {
                                                int idx = Name2.IndexOf(DDSupport.SEPARATOR, 1);
                                                Name2 = Name2.Insert(idx + 1, DDSupport.IO + DDSupport.SEPARATOR);
                                            }
                                            if ((NS2_SIMOTION_FLAGS)varInfoData[2] == NS2_SIMOTION_FLAGS.NS2_SIMOTION_FLAG_GLOBALREF)
                                            {
                                                int idx = Name2.IndexOf(DDSupport.SEPARATOR, 1);
                                                Name2 = Name2.Insert(idx + 1, DDSupport.GLOBAL + DDSupport.SEPARATOR);
                                            }
                                        }
                                        else
                                        {
                                            Name2 = "";
                                        }
                                    }
                                    Name1 = "";
                                }
                                else
                                {
                                    Name1 = Name1 + c;
                                    continue;
                                }
                                // Names of length 0 or 1 are skipped, and that includes names
                                // cleared above.
                                if (Name2.Length > 1)
                                {
                                    MyRootObjectInfo mrobjinfo = null;
                                    //
                                    // First check, if the tag is already in a list
                                    //
                                    foreach (DictionaryEntry de in ddTagHandles)
                                    {
                                        MyRootObjectInfo info = de.Value as MyRootObjectInfo;
                                        if (info != null && info.Name == Name2)
                                        {
                                            mrobjinfo = info;
                                        }
                                    }
                                    MyRootObjectInfo myRootObjectInfo = new MyRootObjectInfo(Name2, newCopyPasteData);
                                    if (mrobjinfo != null)
                                    {
                                        // Indexer assignment is used for reused entries because a
                                        // duplicate name in the same stream would make Add throw
                                        // on the existing key. New entries use Add with fresh Guid
                                        // handles.
                                        tHandles[mrobjinfo.Handle] = mrobjinfo;
                                        sHandles[(HmiObjectHandle)mrobjinfo.Alternates[0]] = mrobjinfo;
                                    }
                                    else
                                    {
                                        tHandles.Add(myRootObjectInfo.Handle, myRootObjectInfo);
                                        sHandles.Add((HmiObjectHandle)myRootObjectInfo.Alternates[0], myRootObjectInfo);
                                    }
                                }
                            }
                            // Replaces both tables together, keeping tag and symbol keys
                            // consistent with each other.
                            ddTagHandles = tHandles;
                            ddSymbolHandles = sHandles;
                            ms.Seek(streamStartPos, SeekOrigin.Begin);
                            ((IOEMSymbolHandler)symbolHandler).DestroyHandler(nsInfo);
                            nsInfo = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException) throw;
            }
            finally
            {
                // Runs only when the handler was not destroyed on the normal path, for example
                // after an exception in the middle of the stream.
                if (nsInfo != null)
                    ((IOEMSymbolHandler)symbolHandler).DestroyHandler(nsInfo);
            }
        }

        /// <summary>
        /// Returns if the dataObject is originating from a different target project or not
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        bool IMergerPlugin.IsDifferentTargetProject(IDataObject dataObject)
        {
            return true;
        }

        void IMergerPlugin.Reset()
        {
        }

        void IMergerPlugin.AddPluginData(IUtahFormatter formatter)
        {
        }

        #region IOEMConnection Members

        /// <summary>
        /// Unregisters from the formatter service and resets every piece of per-connection state.
        /// symbolHandler is nulled here and restored from initialSymbolHandler on the next Connect.
        /// </summary>
        private void Disconnect()
        {
            formatterService.UnregisterMergerPlugin(this);
            connected = false;

            formatterService = null;
            symbolHandler = null;

            ddTagHandles = new Hashtable();
            ddSymbolHandles = new Hashtable();

            parentHandle = HmiObjectHandle.Empty;
        }

        void IOEMConnection.Connect(IOEMSimotion oemsimotion)
        {
            // Restores the handler given to the constructor if an earlier Disconnect cleared it.
            if (symbolHandler == null)
                symbolHandler = initialSymbolHandler;
            try
            {
                IUtahInterfaces iInterfaces = oemsimotion as IUtahInterfaces;
                // The formatter service is resolved only once and kept across calls to Connect.
                if (formatterService == null)
                    formatterService = iInterfaces.ApplicationContext.GetService(typeof(IFormatterService)) as IFormatterService;
                formatterService.RegisterMergerPlugin(this);
                // Stores the clipboard format name that CanHandle and EnsureTagHandlesCreated
                // compare against.
                CF_UTAH_SIMOTION_SYMBOLS = (oemsimotion as IOEMSimotionIntegration).GetConstant(6);
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException) throw;
            }
            // Set after the try block, so the plugin reports connected whether or not the calls
            // above succeeded.
            connected = true;
        }

        void IOEMConnection.Disconnect()
        {
            Disconnect();
        }

        bool IOEMConnection.IsConnected
        {
            get
            {
                return connected;
            }
        }

        #endregion

        /// <summary>
        /// Creates a HMI Tag from the specified parameters. Used by DD Link for STRUCTURED Tags
        /// </summary>
        /// <param name="tagFolder"></param>
        /// <param name="fullName"></param>
        /// <param name="s7od"></param>
        /// <param name="oemsimotion"></param>
        /// <returns></returns>
        public HmiObjectHandle CreateTag(IHmiFolder tagFolder, string fullName, S7Id s7od, IOEMSimotion oemsimotion)
        {
            IS7Symbol returnSym = null;
            UITypeAdapter t = null;
            try
            {
                IContext context = (oemsimotion as IOEMSimotionIntegration).IntegratedUtahProjects.ActiveHmiProject.ProjectContext;
                t = new UITypeAdapter(null, context, tagFolder, "");

                returnSym = CreateSymbolTree(fullName, context, s7od);
                if (returnSym != null)
                {
                    return returnSym.ConvertTo(t, TypeResolver.Tag, true);
                }
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException) throw;
            }
            return HmiObjectHandle.Empty;
        }

        /// <summary>
        /// Tag table keyed by each entry's primary Tag handle; ddSymbolHandles holds the same
        /// entries keyed by their Alternates[0] Symbol handle.
        /// </summary>
        private Hashtable ddTagHandles = new Hashtable();
        private Hashtable ddSymbolHandles = new Hashtable();
        private bool connected;
        private HmiObjectHandle parentHandle = HmiObjectHandle.Empty;
        private IFormatterService formatterService;
        private SymbolHandler symbolHandler;
        /// <summary>
        /// Keeps the constructor's handler so Connect can restore symbolHandler after Disconnect
        /// has nulled it.
        /// </summary>
        private readonly SymbolHandler initialSymbolHandler;
        /// <summary>
        /// Holds the data format name, which stays null until Connect reads it.
        /// </summary>
        private string CF_UTAH_SIMOTION_SYMBOLS;

        public DDSupport(SymbolHandler symbolHandler)
        {
            this.symbolHandler = symbolHandler;
            this.initialSymbolHandler = symbolHandler;
        }
    }

    /// <summary>
    /// Pairs a dragged name with two fresh handles. The primary handle is of Tag type, and a single
    /// Symbol handle is added as Alternates[0], which DDSupport uses as the symbol table key.
    /// </summary>
    internal class MyRootObjectInfo : RootObjectInfo
    {
        private string name;

        internal MyRootObjectInfo(string name, object tagOp)
            : this(name, tagOp, new HmiObjectHandle(TypeResolver.Tag, Guid.NewGuid()))
        {
        }

        /// <summary>
        /// This constructor lets the caller supply the primary handle, while the Symbol alternate
        /// always gets a new Guid.
        /// </summary>
        internal MyRootObjectInfo(string name, object tagOp, HmiObjectHandle handle)
            : base(handle, tagOp, new ArrayList())
        {
            this.name = name;
            Alternates.Add(new HmiObjectHandle(TypeResolver.Symbol, Guid.NewGuid()));
        }

        internal string Name
        {
            get { return name; }
        }
    }
}
