using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
    //I18N: MS READY
    /// <summary>
    /// AccessibleObject for the Info-, Comment- and Debug-Details-Area within the TextEditor
    /// </summary>
    public class IECPLTextEditorInfoDetailsAreaAccObj : AccessibleObject
    {

        #region Members

        /// <summary>
        /// the Accessibleobject, which 'owned' this Accessibleobject
        /// </summary>
        //I18N: MS READY
        private readonly AccessibleObject m_Owner;

        /// <summary>
        /// Textview containing the Overlay
        /// </summary>
        //I18N: YES
        private readonly IECPLTextEditor m_TextViewCtrl;

        /// <summary>
        /// Identifier of the Overlay-Type
        /// </summary>
        private readonly string m_AreaTypeName;

        /// <summary>
        /// id of this accessible object (index within the parent-objects children list)
        /// </summary>
        private readonly int m_ID;

        #endregion

        #region Properties

        /// <summary>
        /// Identifier of the Overlay-Type
        /// </summary>
        public string AreaTypeName
        {
            get { return m_AreaTypeName; }
        }

        #endregion

        /// <summary>
        /// Constructor of the TextViewCtrlOverlayAccObj
        /// </summary>
        /// <param name="owner">owning AccessibleObject</param>
        /// <param name="textViewCtrl">containing TextViewCtrl</param>
        /// <param name="areaTypeName">Identifier of the Overlay-Type</param>
        /// <param name="id">index within the parent-objects children list</param>
        public IECPLTextEditorInfoDetailsAreaAccObj(AccessibleObject owner, IECPLTextEditor textViewCtrl,
            string areaTypeName, int id)
        {
            m_Owner = owner;
            m_TextViewCtrl = textViewCtrl;
            m_AreaTypeName = areaTypeName;
            m_ID = id;
        }

        /// <summary>
        /// Return the Bounds of the Overlay
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // The overlay manager reports the rectangle relative to the parent, so the
                // parent's screen origin is added to give the screen bounds accessibility clients
                // expect.
                Rectangle rect = m_TextViewCtrl.OverlayManager.GetOverlayRectByName(m_AreaTypeName);
                Rectangle parentRect = Parent.Bounds;
                rect.X += parentRect.X;
                rect.Y += parentRect.Y;
                return rect;

            }
        }

        /// <summary>
        /// The accessible descripotion of the Overlay of this AccObj
        /// </summary>
        public override string Description
        {
            get
            {
                StringBuilder descBldr = new StringBuilder();
                // Unknown area type names fall through every case and yield an empty description,
                // not null.
                switch (AreaTypeName)
                {
                    case "AbsolutInfoDetailsOverlay":
                        descBldr.Append("#AD.IEC:IECPLTextEditorAbsoluteInfoDetailsArea");
                        break;
                    case "DebugDetailsOverlay":
                        descBldr.Append("#AD.IEC:IECPLTextEditorDebugInfoDetailsArea");
                        break;
                    case "CommentDetailsOverlay":
                        descBldr.Append("#AD.IEC:IECPLTextEditorCommentInfoDetailsArea");
                        break;
                }
                return descBldr.ToString();
            }
        }

        /// <summary>
        /// Return the child AccessibleObject for a certain index
        /// </summary>
        /// <param name="index">index of child</param>
        /// <returns>the child AccessibleObject or NULL</returns>
        public override AccessibleObject GetChild(int index)
        {
            // The child list is rebuilt on every call, so each lookup reflects the current caret
            // line but returns new objects each time.
            ArrayList childList = GetChildList();

            if ((index >= 0) && (index < childList.Count))
            {
                return childList[index] as AccessibleObject;
            }
            return null;
        }

        /// <summary>
        /// Return the number of child AccessibleObjects
        /// </summary>
        /// <returns>the number of child AccessibleObjects</returns>
        public override int GetChildCount()
        {
            return GetChildList().Count;
        }

        /// <summary>
        /// Return the focused child AccessibleObject
        /// </summary>
        /// <returns>the focused child AccessibleObject or NULL</returns>
        public override AccessibleObject GetFocused()
        {
            // All children are detail lines of the caret's line, so the first of them is the
            // focused one; with no children this gives null.
            AccessibleObject focusedChild = GetChild(0);
            return focusedChild;
        }

        /// <summary>
        /// The friendly name of the Overlay of this AccObj
        /// </summary>
        public override string Name
        {
            get
            {
                StringBuilder nameBldr = new StringBuilder();
                // Unknown area type names yield an empty name, not null.
                switch (AreaTypeName)
                {
                    case "AbsolutInfoDetailsOverlay":
                        nameBldr.Append("AbsoluteInfoDetailsArea");
                        break;
                    case "DebugDetailsOverlay":
                        nameBldr.Append("DebugInfoDetailsArea");
                        break;
                    case "CommentDetailsOverlay":
                        nameBldr.Append("CommentInfoDetailsArea");
                        break;
                }
                return nameBldr.ToString();
            }
        }

        /// <summary>
        /// Navigate to a related AccessibleObject
        /// </summary>
        /// <param name="navdir">direction to navigate to</param>
        /// <returns>the related (parent, child, sibling) AccessibleObject or NULL</returns>
        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            AccessibleObject objToNavigateTo = null;
            switch (navdir)
            {
                case AccessibleNavigation.FirstChild:
                    objToNavigateTo = GetChild(0);
                    break;
                case AccessibleNavigation.LastChild:
                    // With no children this asks for index -1, which GetChild turns into null.
                    objToNavigateTo = GetChild(GetChildList().Count - 1);
                    break;
                case AccessibleNavigation.Next:
                    // Sibling navigation relies on m_ID being this object's index in the parent's
                    // child list; at either end the parent's GetChild is expected to return null.
                    objToNavigateTo = Parent.GetChild(m_ID + 1);
                    break;
                case AccessibleNavigation.Previous:
                    objToNavigateTo = Parent.GetChild(m_ID - 1);
                    break;
            }
            return objToNavigateTo;
        }

        /// <summary>
        /// The Accessibleobject, which 'owned' this Accessibleobject
        /// </summary>
        public override AccessibleObject Parent
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// The role of this Accessibleobject
        /// </summary>
        public override AccessibleRole Role
        {
            get { return AccessibleRole.Client; }
        }

        /// <summary>
        /// Selects the Accessibleobject and changes the selection of the other Accessibleobjects
        /// Won't be implemented
        /// </summary>
        /// <param name="flags">depends on the selection behaviour</param>
        public override void Select(AccessibleSelection flags)
        {
            // Every selection flag is accepted and ignored, so clients can call this without error
            // but nothing changes.
            switch (flags)
            {
                //handled AccessibleSelection values
                case AccessibleSelection.AddSelection:
                    break;

                //not handled AccessibleSelection values
                case AccessibleSelection.None:
                case AccessibleSelection.TakeFocus:
                case AccessibleSelection.TakeSelection:
                case AccessibleSelection.RemoveSelection:
                case AccessibleSelection.ExtendSelection:
                default:
                    break;
            }
        }

        /// <summary>
        /// state of the Accessibleobject
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                AccessibleStates state = AccessibleStates.None;
                // The editor is cast to UIElement for the offscreen check; if the cast fails, null
                // is passed on.
                state |= AbstractEditorAccObj.GetOffscreenState(m_TextViewCtrl as UIElement, this);
                return state;
            }
        }

        #region Template Methods

        /// <summary>
        /// Create necessary AccObjects and add them to the Accessible children list
        /// </summary>
        /// <remarks>Template method of pattern GetChildList, can be overwritten in subclass</remarks>
        /// <param name="childList"></param>
        /// <param name="owner"></param>
        /// <param name="textViewCtrl"></param>
        protected virtual void CreateInfoDetailsAreaLineObjects(ArrayList childList, AccessibleObject owner,
            IECPLTextEditor textViewCtrl)
        {
            // Children depend only on the caret line, so the panel exposes the details of one line
            // at a time.
            int visibleLineNumber = textViewCtrl.CaretHandler.CaretPositionRC.Y;
            int logicalLineNumber = textViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(visibleLineNumber);
            // A result of -1 means the visible line has no logical line, and the panel then has no
            // children.
            if (logicalLineNumber > -1)
            {
                switch (AreaTypeName)
                {
                    case "AbsolutInfoDetailsOverlay":
                        //determine number of absolut info details
                        List<ITEAbsolutInfoNode> nodes = textViewCtrl.GetSymAbsDetailNodes(visibleLineNumber);
                        // A single detail node gives no children; at least two are needed before
                        // one line object is created per node.
                        if (nodes.Count > 1)
                        {
                            for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
                            {
                                // Each child gets its position in childList as its id, which the
                                // line object later uses to index the node list and compute its
                                // row.
                                childList.Add(new IECPLTextEditorInfoDetailsAreaLineAccObj(this,
                                    textViewCtrl, visibleLineNumber, childList.Count));
                            }
                        }
                        break;
                    case "DebugDetailsOverlay":
                        //determine number of debug info details
                        //continue only if one visible line had been selected (logicalLineNumber > -1)
                        var debugNodes = textViewCtrl.DebugManager.GetDebugDetailNodes(visibleLineNumber);
                        if (debugNodes.Count > 1)
                        {
                            for (int nodeIndex = 0; nodeIndex < debugNodes.Count; nodeIndex++)
                            {
                                childList.Add(new IECPLTextEditorInfoDetailsAreaLineAccObj(this,
                                    textViewCtrl, visibleLineNumber, childList.Count));
                            }
                        }
                        break;
                    case "CommentDetailsOverlay":
                        // Comment details reuse the absolute info node type, so the comment lines
                        // read them the same way.
                        List<ITEAbsolutInfoNode> commentNodes = textViewCtrl.GetCommentDetailNodes(visibleLineNumber);
                        if (commentNodes.Count > 1)
                        {
                            for (int nodeIndex = 0; nodeIndex < commentNodes.Count; nodeIndex++)
                            {
                                childList.Add(new IECPLTextEditorInfoDetailsAreaLineAccObj(this,
                                    textViewCtrl, visibleLineNumber, childList.Count));
                            }
                        }
                        break;
                }
            }
        }

        #endregion Template Methods

        #region Private Methods

        /// <summary>
        /// Return all child AccessibleObjects as ArrayList
        /// </summary>
        /// <returns>the child AccessibleObjects as ArrayList</returns>
        private ArrayList GetChildList()
        {
            // A fresh list each time, so subclasses overriding CreateInfoDetailsAreaLineObjects
            // need not clear state.
            ArrayList childList = new ArrayList();
            CreateInfoDetailsAreaLineObjects(childList, this, m_TextViewCtrl);
            return childList;
        }

        #endregion Private Methods

    }
}
