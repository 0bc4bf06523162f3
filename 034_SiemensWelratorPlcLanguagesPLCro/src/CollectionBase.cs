/*
 * Base list behind the assignment grids: it exposes an ArrayList of row objects through both IList
 * and IDomainGridObjectCollection and holds what a grid needs, namely frame information, working
 * context, policy, target program context, filter and mnemonic. Most object-typed list members
 * forward to m_ObjectList, while the IDomainGridObject-typed overloads return fixed answers.
 * GetMnemonic reads the user's mnemonic from the address service of the working context.
 * SetWarningIcon loads a DPI-scaled warning image into WarningIcon once and attaches a tooltip to
 * it.
 */
using System;
using System.Collections;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.OnlineHelp;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal abstract class CollectionBase : IDomainGridObjectCollection, IList, IDisposable
    {
        #region Fields

        private ICoreObject[] m_Targets;
        internal ToolTipInfo m_ToolTipInfo;
        private GraphicsContainer m_WarningIcon;
        private IWorkingContext m_WorkingContext;
        private object m_ContextObject;
        /// <summary>
        /// Two fragments of a query text: the select head and the tail after the target part; the
        /// tail starts with "))", so the text placed between them must leave two parentheses open.
        /// </summary>
        internal const string s_PointerSelect = "SELECT pointer.OBJECTS ";
        internal const string s_PointerFromEnd = ")) ta, ta->SWObjectsBelongingToMe<CodeBlockData> block, block->RelatedIdents<ConstantData> pointer ";
        /// <summary>
        /// The grid's rows; every forwarding list member below reads or changes this one ArrayList.
        /// </summary>
        internal System.Collections.ArrayList m_ObjectList = new System.Collections.ArrayList();

        private const string s_ToolTipWarningIcon = "ToolTip.WarningIcon";

        private string m_Policy;
        internal ICoreObject[] m_ControllerTarget;

        private object m_Filter;
        private ViewFilterOptions m_ViewFilterOptions;
        internal Mnemonic m_Mnemonic;
        internal int m_ConditionedListIdx;
        private FrameInformation m_FrameInformation;

        #endregion

        #region Constructors

        #region protected
        /// <summary>
        /// With a null fi nothing is set, and WorkingContext, Policy, Context and FrameInformation
        /// stay null; GetMnemonic and SetWarningIcon use these members, so such a collection must
        /// not call them.
        /// </summary>
        protected CollectionBase(string policy, FrameInformation fi)
        {
            if (fi != null)
            {
                FrameInformation = fi;
                WorkingContext = FrameInformation.WorkingContext;
                Policy = policy;
                Context = FrameInformation.TargetProgram;
            }
        }

        #endregion

        #endregion

        #region Internal Properties

        internal ICoreObject[] Targets
        {
            get
            {
                // Built on first read and then cached: a later change of Context does not reach
                // Targets, and if Context is not an ICoreObject the single entry is null.
                if (m_Targets == null)
                {
                    m_Targets = new ICoreObject[1];
                    m_Targets[0] = Context as ICoreObject;
                }
                return m_Targets;
            }
        }

        internal FrameInformation FrameInformation
        {
            get { return m_FrameInformation; }
            set { m_FrameInformation = value; }
        }

        internal GraphicsContainer WarningIcon
        {
            get { return m_WarningIcon; }
            set { m_WarningIcon = value; }
        }

        internal string Policy
        {
            get { return m_Policy; }
            set { m_Policy = value; }
        }

        internal ViewFilterOptions ViewFilterOptions
        {
            get { return m_ViewFilterOptions; }
            set { m_ViewFilterOptions = value; }
        }

        #endregion

        #region IDomainGridObjectCollection Members

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
            set { m_WorkingContext = value; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void RemoveAt(int index)
        {
            m_ObjectList.RemoveAt(index);
        }

        public void Insert(int index, object value)
        {
            m_ObjectList.Insert(index, value);
        }

        /// <summary>
        /// Goes straight to the ArrayList, so an index outside the list throws
        /// ArgumentOutOfRangeException, unlike the typed indexer below, which returns null.
        /// </summary>
        object IList.this[int index]
        {
            get { return m_ObjectList[index]; }
            set { m_ObjectList[index] = value; }
        }
        
        public void Remove(object value)
        {
            m_ObjectList.Remove(value);
        }

        public bool Contains(object value)
        {
            return m_ObjectList.Contains(value);
        }

        public void Clear()
        {
            m_ObjectList.Clear();
        }

        public int IndexOf(object value)
        {
            return m_ObjectList.IndexOf(value);
        }

        public int Add(object value)
        {
            return m_ObjectList.Add(value);
        }

        public bool IsFixedSize
        {
            get { return true; }
        }

        public bool IsSynchronized
        {
            get { return m_ObjectList.IsSynchronized; }
        }

        public int Count
        {
            get { return m_ObjectList.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            // Copying through the Array overload throws NotSupportedException; the
            // IDomainGridObject[] overload does nothing and leaves the array unchanged.
            throw new NotSupportedException();
        }

        public object SyncRoot
        {
            get { return m_ObjectList.SyncRoot; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_ObjectList.GetEnumerator();
        }

        

        public object Context
        {
            get { return m_ContextObject; }
            set { m_ContextObject = value; }
        }

        public object SortCondition
        {
            get
            {
                return null;
            }
            set
            { }
        }

        public object Filter
        {
            get { return m_Filter; }
            set { m_Filter = value; }
        }

        public IDomainGridObject this[int index]
        {
            get
            {
                // A negative index, an empty list or an index at or past Count yields null; an
                // element that is not an IDomainGridObject makes the cast throw
                // InvalidCastException.
                if (m_ObjectList != null && m_ObjectList.Count > 0 && index >= 0)
                {
                    m_ObjectList[0].GetType();
                    if (m_ObjectList.Count > index)
                    {
                        return (IDomainGridObject)m_ObjectList[index];
                    }
                }
                return null;
            }
        }

        public virtual int FindDeep(object value)
        {
            return -1;
        }

        public virtual void ExecuteQuery()
        { }

        public void CopyTo(IDomainGridObject[] array, int index)
        { }

        /// <summary>
        /// The overload is chosen by the argument's static type: an IDomainGridObject argument
        /// reaches these fixed answers (true, no-op, 0), while an object argument reaches the
        /// members above that search m_ObjectList.
        /// </summary>
        public bool Contains(IDomainGridObject value)
        {
            return true;
        }

        public void Remove(IDomainGridObject value)
        { }

        public int IndexOf(IDomainGridObject value)
        {
            return 0;
        }

        public virtual IDomainGridObject Lookup(object id)
        {
            // Treats the id as the row itself; an id that is not an IDomainGridObject gives null.
            return id as IDomainGridObject;
        }

        /// <param name="index">Position of a new item.</param>
        public IDomainGridObject CreateNewItem(int index, string attributeId, object value)
        {
            return null;
        }

        /// <param name="index">Position of the new item.</param>
        public IDomainGridObject CreateNewItem(int index)
        {
            // Returns the row already at index instead of creating one; the as cast gives null for
            // an element that is not a grid object, and an index outside the list throws from
            // ArrayList.
            return (m_ObjectList[index] as IDomainGridObject);
        }

        public bool IsAttributeSupported4NewItem(int index, string attributeId)
        {
            return false;
        }

        public bool IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            return false;
        }

        public Type GetAttributeType4NewItem(int index, string attributeId)
        {
            return null;
        }

        public IList GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            return null;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the mnemonic (symbolic or absolute) from the user options
        /// </summary>
        internal void GetMnemonic()
        {
            // The service is loaded by its name string; if the load yields anything other than an
            // IAddressService, m_Mnemonic keeps its previous value.
            IAddressService addressService = WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.AddressService") as IAddressService;
            if (addressService != null)
            {
                m_Mnemonic = addressService.CurrentMnemonic;
            }
        }

        internal void SetWarningIcon()
        {
            if ((WarningIcon != null))
            {
                // The image is created only while NormalImage is null, so repeated calls reuse the
                // first bitmap; the 16 x 16 logical size is converted to device pixels before
                // scaling.
                if (WarningIcon.NormalImage == null)
                {
                    Icon icon = FrameInformation.IconManager.AssignmentResourceManager.GetObject("ICO_PE_InfoWarning") as Icon;
                    if (icon != null)
                    {
                        Icon scaled = new Icon(icon, DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                        Bitmap iconBmp = scaled.ToBitmap();
                        // ToBitmap returns a separate Bitmap, so the scaled Icon can be disposed
                        // at once while the bitmap stays with WarningIcon.
                        scaled.Dispose();
                        WarningIcon.NormalImage = iconBmp;
                    }
                }

                // The tooltip is rebuilt and registered with a new TipInfoProvider on every call,
                // even when the image already existed.
                MultiLanguageString toolTipString = (MultiLanguageString)FrameInformation.IconManager.AssignmentResourceManager.GetString(s_ToolTipWarningIcon);
                m_ToolTipInfo = new ToolTipInfo(toolTipString, null, 150);
                m_ToolTipInfo.ToolTipDrawPosition = ToolTipCursorRelativePosition.Right;
                TipInfoProvider tipInfoProvider = new TipInfoProvider();
                tipInfoProvider.Register(m_ToolTipInfo);
                m_ToolTipInfo.SetToolTip(WarningIcon);
                WarningIcon.Show();
            }
        }

        #endregion
    }
}
