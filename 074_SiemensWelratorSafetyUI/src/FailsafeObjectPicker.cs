using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CoreBrowserControl.Runtimeadapters.GenericBrowser.CoreDataAdapters;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.FHwcn;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.Helper;
using IBrowsableExtender = global::Siemens.Automation.CommonServices.GenericBrowser.Extensions.IBrowsableExtender;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Factory to created object picker node tree
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class FailsafeObjectPicker
    {
        /// <summary>
        /// Cached resource manager
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Culture used for resource lookups
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Factory to created object picker node tree
        /// </summary>
        /// <param name="wc">The working context</param>
        /// <param name="controller">The controller</param>
        /// <param name="objectFactory">The object factory</param>
        /// <param name="validObjects">The valid objects</param>
        /// <param name="showEmptyFolders">Shows empty folders</param>
        /// <returns>The root of the generated object picker node tree, or null</returns>
        public static IFailsafeObjectPickerNode Create(IWorkingContext wc, ICoreObject controller, IFailsafeObjectFactory objectFactory, IEnumerable<ICoreObject> validObjects, bool showEmptyFolders)
        {
            FailsafeObjectPickerNode root = null;
            if (wc != null)
            {
                if (!objectFactory.Create<IFCpu>(controller).CpuInformation.IsFailsafeInUnitsEnvironment)
                {
                    IFailsafeBlockManager failsafeBlockManager = wc.DlcManager.Load(Dlcs.FailsafeBlockManager) as IFailsafeBlockManager;
                    if (failsafeBlockManager != null)
                    {
                        ICoreObject programFolder = failsafeBlockManager.GetFolderForProgramBlocks(controller);
                        if (programFolder != null)
                        {
                            root = new FailsafeObjectPickerNode(objectFactory);
                            root.Init(wc, programFolder, validObjects, showEmptyFolders);
                        }
                    }
                }
                else
                {
                    var safetyHostSwUnit = objectFactory.Create<IFCpu>(controller).GetAllSoftwareUnits().Where(c => c.IsSafetyHost).FirstOrDefault();

                    ISwUnit swUnq = SwUnit.ServiceProvider.GetService<ISwUnit>(safetyHostSwUnit.ExtractEncapsulatedCoreObject());
                    IList<ICoreObject> availableSwUnits = new List<ICoreObject>();
                    IList<string> s = new List<string>();

                    s.Add(swUnq.Name);

                    foreach (var s1 in swUnq.ReferenceManager.ReferencedTargets)
                    {
                        s.Add(s1.Name);
                    }

                    //loop through all SW Units to filter the valid SW Units
                    foreach (var swUnit in objectFactory.Create<IFCpu>(controller).GetAllSoftwareUnits())
                    {
                        if (s.Contains(swUnit.Name))
                        {
                            var programFolder = swUnit.GetChildren<IFolder>().Single(f => f.IsOfType(FailsafeProgramFolderType.FailsafeFolder)).ExtractEncapsulatedCoreObject();
                            availableSwUnits.Add(programFolder);
                        }
                    }

                    root = new FailsafeObjectPickerNode(objectFactory);
                    root.Init(wc, availableSwUnits, validObjects, showEmptyFolders);
                }
            }
            return root;
        }

        /// <summary>
        /// Creates a special node for None
        /// </summary>
        /// <param name="represent">The represent object</param>
        /// <returns>The "None" node</returns>
        public static IFailsafeObjectPickerNode CreateNoneNode(Object represent)
        {
            return new FailsafeObjectPickerRepresent(represent);
        }

        /// <summary>
        /// Ctor
        /// </summary>
        internal FailsafeObjectPicker()
        {
        }

        /// <summary>
        /// Resource manager of the object picker strings
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Siemens.Welrator.Safety.UI._Common._ObjectPicker.FailsafeObjectPickerUtility", typeof(FailsafeObjectPicker).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Culture used for resource lookups
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Text shown for the "None" node
        /// </summary>
        internal static string MsgNoCommunicationDB
        {
            get { return ResourceManager.GetString("MsgNoCommunicationDB", resourceCulture); }
        }

        /// <summary>
        /// Special node for None represent
        /// </summary>
        private class FailsafeObjectPickerRepresent : IFailsafeObjectPickerNode
        {
            /// <summary>
            /// Represent object
            /// </summary>
            private readonly object m_Represent;
            /// <summary>
            /// Ctor
            /// </summary>
            /// <param name="represent">Represent object</param>
            public FailsafeObjectPickerRepresent(object represent)
            {
                this.m_Represent = represent;
            }
            /// <inheritdoc/>
            public bool IsFolder
            {
                get { return false; }
            }
            /// <inheritdoc/>
            public IEnumerable<IFailsafeObjectPickerNode> Children
            {
                get { return new List<IFailsafeObjectPickerNode>(); }
            }
            /// <inheritdoc/>
            public ICoreObject CoreObject
            {
                get
                {
                    return this.m_Represent as ICoreObject;
                }
            }
            /// <inheritdoc/>
            public string Name
            {
                get { return new MultiLanguageString(@"MsgNoCommunicationDB", typeof(FailsafeObjectPicker)).ToString(); }
            }
            /// <inheritdoc/>
            public BlockClass BlockType
            {
                get { return BlockClass.LogicalBlock; }
            }
            /// <inheritdoc/>
            public int BlockNumber
            {
                get { return -1; }
            }
            /// <inheritdoc/>
            public bool IsNoneRepresent
            {
                get { return true; }
            }

            /// <summary>
            /// There are no system folders in this case of failsafe object picker
            /// Getter for IsSystemFolder
            /// </summary>
            public bool IsSystemFolder
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Object picker node
        /// </summary>
        internal class FailsafeObjectPickerNode : IFailsafeObjectPickerNode
        {
            /// <summary>
            /// failsafe object
            /// </summary>
            private ICoreObject m_Core;
            /// <summary>
            /// working context
            /// </summary>
            private IWorkingContext m_WorkingContext;
            /// <summary>
            /// childs of the node
            /// </summary>
            private List<IFailsafeObjectPickerNode> m_Children;
            /// <summary>
            /// sorted
            /// </summary>
            private bool m_Sorted;

            /// <summary>
            /// generic browser for the object
            /// </summary>
            private IGenericBrowser m_GenericBrowser;

            /// <summary>
            /// The failsafe object factory
            /// </summary>
            private IFailsafeObjectFactory FailsafeObjectFactory { get; }

            /// <summary>
            /// Ctor
            /// </summary>
            /// <param name="failsafeObjectFactory">The failsafe object factory</param> 
            public FailsafeObjectPickerNode(IFailsafeObjectFactory failsafeObjectFactory)
            {
                if (failsafeObjectFactory == null)
                {
                    throw new ArgumentNullException("failsafeObjectFactory");
                }
                FailsafeObjectFactory = failsafeObjectFactory;
            }

            /// <inheritdoc/>
            public bool IsFolder
            {
                get
                {
                    if (this.m_Core != null)
                    {
                        IObjectTypeInfo info = this.m_Core.GetObjectType();
                        if (info != null && info.IsTypeOf(typeof(FolderData)))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            /// <inheritdoc/>
            public IEnumerable<IFailsafeObjectPickerNode> Children
            {
                get
                {
                    if (!this.m_Sorted)
                    {
                        this.m_Children.Sort(new FailsafeBlockComparer());
                        this.m_Sorted = true;
                    }
                    return this.m_Children;
                }
            }

            /// <inheritdoc/>
            public ICoreObject CoreObject
            {
                get
                {
                    return this.m_Core;
                }
            }

            /// <inheritdoc/>
            public string Name
            {
                get
                {
                    if (this.GenericBrowser != null)
                    {
                        return IBrowsableExtender.ExtendedNameAdapter((IBrowsable)this.m_Core, this.GenericBrowser).PropertyValue.ToString();
                    }
                    return string.Empty;
                }
            }

            /// <inheritdoc/>
            public BlockClass BlockType
            {
                get
                {
                    if (this.IsFolder)
                    {
                        return BlockClass.LogicalBlock;
                    }
                    IBlock failsafeBlock = BusinessLogicHelper.GetBlock(this.m_Core);
                    if (failsafeBlock != null)
                    {
                        return failsafeBlock.Blocktype;
                    }
                    return BlockClass.LogicalBlock;
                }
            }

            /// <inheritdoc/>
            public int BlockNumber
            {
                get
                {
                    if (FailsafeObjectFactory.TryCreate<ICommonBlockBase>(m_Core, out ICommonBlockBase block))
                    {
                        return block.BlockNumber;
                    }
                    return 0;
                }
            }

            /// <inheritdoc/>
            public bool IsNoneRepresent
            {
                get { return false; }
            }

            /// <summary>
            /// Getter for IsSystemFolder who will evaluate the related backtracking node
            /// </summary>
            public bool IsSystemFolder
            {
                get
                {
                    if (!FailsafeObjectFactory.TryCreate<IFolder>(m_Core, out IFolder folder))
                    {
                        return false;
                    }

                    return folder.IsOfType(FailsafeProgramFolderType.SafetyHostSwUnit);
                }
            }

            /// <summary>
            /// generic browser used for this object pick
            /// </summary>
            private IGenericBrowser GenericBrowser
            {
                get
                {
                    if (this.m_GenericBrowser == null)
                    {
                        this.m_GenericBrowser = Siemens.Welrator.Safety.Common.Helper.BusinessLogicHelper.GetGenericBrowser(this.m_WorkingContext);
                    }
                    return this.m_GenericBrowser;
                }
            }

            /// <summary>
            /// initializes the failsafe object picker
            /// </summary>
            /// <param name="workingContext">working context</param>
            /// <param name="nodeCore">failsafeobject node</param>
            /// <param name="validObjects">valid failsafe objects</param>
            /// <param name="showEmptyFolders">shows empty folders</param>
            /// <returns>described above</returns>
            internal bool Init(IWorkingContext workingContext, ICoreObject nodeCore, IEnumerable<ICoreObject> validObjects, bool showEmptyFolders)
            {
                bool result = false;
                this.m_Core = nodeCore;
                this.m_WorkingContext = workingContext;
                this.m_Children = new List<IFailsafeObjectPickerNode>();
                var filter = new SwUnitFilterAspects();
                if (this.IsFolder)
                {
                    if (showEmptyFolders)
                    {
                        result = true;
                    }
                    foreach (IFObject failsafeObject in FailsafeObjectFactory.Create<IFObject>(nodeCore).GetAggregatedElements<IFObject>(false))
                    {
                        FailsafeObjectPickerNode fob = new FailsafeObjectPickerNode(FailsafeObjectFactory);
                        ICoreObject childCoreObject = failsafeObject.ExtractEncapsulatedCoreObject();
                        if (fob.Init(workingContext, childCoreObject, validObjects, showEmptyFolders))
                        {
                            // Entries contained inside a failsafe folder cannot be accessed by the SafetyHost and must therefore not be shown in the object picker window.
                            if (childCoreObject.GetObjectType().IsTypeOf(typeof(FolderData)) || SwUnit.ServiceProvider.GetService<ISwUnitCodeElement>(childCoreObject) == null || filter.IsObjectAccessibleBySafetyHost(failsafeObject))
                            {
                                this.m_Children.Add(fob);
                                result = true;
                            }
                        }
                    }
                }
                else
                {
                    result = this.IsValidObject(validObjects);
                }
                return result;
            }

            /// <summary>
            /// initializes the failsafe object picker
            /// </summary>
            /// <param name="workingContext">working context</param>
            /// <param name="nodeCore">failsafeobject node</param>
            /// <param name="validObjects">valid failsafe objects</param>
            /// <param name="showEmptyFolders">shows empty folders</param>
            /// <returns>described above</returns>
            internal bool Init(IWorkingContext workingContext, IList<ICoreObject> nodeCore, IEnumerable<ICoreObject> validObjects, bool showEmptyFolders)
            {
                bool result = false;
                this.m_Children = new List<IFailsafeObjectPickerNode>();
                foreach (ICoreObject c in nodeCore)
                {
                    this.m_Core = c;
                    this.m_WorkingContext = workingContext;
                    if (this.IsFolder)
                    {
                        if (showEmptyFolders)
                        {
                            result = true;
                        }
                        
                        IFObject swUnitFObject = FailsafeObjectFactory.Create<IFObject>(c);
                        SwUnitFilterAspects safetyUnitFilter = new SwUnitFilterAspects();
                        foreach (IFObject failsafeObject in swUnitFObject.GetAggregatedElements<IFObject>(false))
                        {
                            FailsafeObjectPickerNode fob = new FailsafeObjectPickerNode(FailsafeObjectFactory);
                            ICoreObject childCoreObject = failsafeObject.ExtractEncapsulatedCoreObject();
                            if (fob.Init(workingContext, childCoreObject, validObjects, showEmptyFolders))
                            {
                                if (childCoreObject.GetObjectType().IsTypeOf(typeof(FolderData)) || safetyUnitFilter.IsObjectAccessibleBySafetyHost(failsafeObject))
                                {
                                    this.m_Children.Add(fob);
                                    result = true;
                                }
                            }
                        }
                        continue;
                    } 
                    else
                    {
                        result = this.IsValidObject(validObjects);
                    }
                }
                return result;
            }

            /// <summary>
            /// evaluates, if the failsafe block is a valid object
            /// </summary>
            /// <param name="validObjects">failsafe object</param>
            /// <returns>valid failsafe block</returns>
            private bool IsValidObject(IEnumerable<ICoreObject> validObjects)
            {
                foreach (ICoreObject c in validObjects)
                {
                    if (this.m_Core.Id == c.Id)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
