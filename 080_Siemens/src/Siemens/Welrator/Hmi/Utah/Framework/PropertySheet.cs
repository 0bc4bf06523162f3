/*
 * Hosts at most one property page (a TemplateUIEditorHost) at a time and swaps it when a different
 * PropertyNodeInfo is selected. SelectSheetByNodeInfo builds Events and Animation pages from
 * propertyClass.DynamicClass for the node's DynamicObject. Other pages come from propertyClass by
 * the node's InternalName, or the current page is reused with a new selection. RemoveAllPages
 * detaches pages from Controls and clears their SelectedObject. Replaced pages go to
 * propertyClass.CheckAndDisposePage, while CultureChanged and Dispose dispose Events and Animation
 * pages directly. Services are resolved through propertyClass first, and ITransactionHost falls
 * back to the parent control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Diagnostics;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// Summary description for PropertySheet.
    /// </summary>
    public class PropertySheet : Common.UI.Controls.UserControl, IServiceProvider, IFrameManAttributes
    {
        /// <summary>
        /// Format string that RemoveAllPages logs at debug level when a page is left in Controls;
        /// the placeholders receive Visible, Enabled and the type name of the active control, or
        /// "null".
        /// </summary>
        private const string GetNextControlMessage = "Working around a bug in the .NET Framework V1.1 if removing the active control of an invisible control container! Visible: {0}, Enabled: {1}, ActiveControl: {2}";

        /// <summary>
        /// Starts at -1 and is copied into a page only when GetAnimationPageInstance creates it, so
        /// a later change reaches the screen only after the animation page is rebuilt.
        /// </summary>
        private int animationIndex = -1;
        public int AnimationIndex
        {
            get { return animationIndex; }
            set { animationIndex = value; }
        }

        /// <summary>
        /// Node currently shown. Its NodeType decides how the hosted page is released: Events and
        /// Animation pages are handed over or disposed here, other pages are only dropped.
        /// </summary>
        private PropertyNodeInfo selectedNodeInfo;

        /// <summary>
        /// Page currently hosted in Controls, or null when nothing is shown.
        /// </summary>
        private TemplateUIEditorHost propertyLayout;

        /// <summary>
        /// Supplies the selection, context, services and page instances. The default branch of
        /// SelectSheetByNodeInfo and all page factories dereference it unchecked, so it must be set
        /// before a node is selected.
        /// </summary>
        private PropertyClass propertyClass;
        public PropertyClass PropertyClass
        {
            get { return propertyClass; }
            set { propertyClass = value; }
        }

        public PropertySheet()
        {
            // Set before the designer code so that swapping pages is painted through the back
            // buffer.
            DoubleBuffered = true;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Must be called in case a culture change has been performed!
        /// This method forces the sheet to forget anything that has been stored to internal
        /// caches for e.g. speeding up the load of pages but which might confuse the display of
        /// the pages in the next moment.
        /// </summary>
        public void CultureChanged()
        {
            // Hide page, but do not unset 'SelectedObject' property because
            // we trust that we will continue to show the latest selection
            // after we made this call. (We had a memory leak caused by
            // the SelectedObject - property that we do not like to repeat.)
            RemoveAllPages(null, true);

            // Only Events and Animation pages are disposed here. For other node types the
            // reference is just dropped, so the next selection has to build or fetch a page anew.
            if (propertyLayout != null)
            {
                if (selectedNodeInfo != null)
                {
                    if (RootNodesEnum.Events == selectedNodeInfo.NodeType || RootNodesEnum.Animation == selectedNodeInfo.NodeType)
                    {
                        propertyLayout.Dispose();
                    }
                }

                propertyLayout = null;
            }
        }

        /// <summary>
        /// Called each time the editing language has been changed so that any localizable
        /// and visible UI elements are updated with regard to the new language.
        /// </summary>
        public void EditingLanguageChanged()
        {
            // If the form has been disposed, do NOT use it anymore!
            if (!IsDisposed)
            {
                if (propertyLayout != null)
                {
                    propertyLayout.EditingLanguageChanged();
                }
            }
        }

        /// <summary>
        /// Call this method to have the property sheet refresh the current page's content.
        /// </summary>
        public void SelectSheetByNodeInfo(PropertyNodeInfo newSelectedNodeInfo)
        {
            // notequal is true when exactly one of the two nodes is null, or when both are set but
            // are different instances. With both null nothing is rebuilt, and only the title step
            // at the end runs.
            bool notequal = false;
            PropertyNodeInfo oldSelectedNodeInfo = selectedNodeInfo;
            if (oldSelectedNodeInfo != null && newSelectedNodeInfo != null)
            {
                if (newSelectedNodeInfo != oldSelectedNodeInfo)
                {
                    notequal = true;
                }
            }
            else if (oldSelectedNodeInfo != null || newSelectedNodeInfo != null)
            {
                notequal = true;
            }

            if (notequal)
            {
                selectedNodeInfo = newSelectedNodeInfo;

                // Leaving an Events or Animation node: propertyLayout is cleared before the page
                // is removed. As a result, the reuse test in the default branch below fails and a
                // fresh page is built.
                if (oldSelectedNodeInfo != null)
                {
                    if (RootNodesEnum.Events == oldSelectedNodeInfo.NodeType || RootNodesEnum.Animation == oldSelectedNodeInfo.NodeType)
                    {
                        // You need to remember the TemplateUIEditorHost instance here
                        TemplateUIEditorHost tmpToDelete = propertyLayout;

                        // unassign the the page from the property sheet
                        propertyLayout = null;

                        // remove all pages from the control collection
                        RemoveAllPages(null, true);

                        // Check for property class because it is necessary for
                        // the dispose state machine! Hideouts don't work!
                        if (propertyClass != null)
                        {
                            propertyClass.CheckAndDisposePage(tmpToDelete);
                        }
                    }
                }

                // A null node clears the sheet; ShowUserControl(null) adds nothing and returns
                // false.
                if (selectedNodeInfo == null)
                {
                    RemoveAllPages(null, true);

                    propertyLayout = null;

                    ShowUserControl(propertyLayout);
                }
                else
                {
                    TemplateUIEditorHost updateLayout = null;

                    switch (selectedNodeInfo.NodeType)
                    {
                        case RootNodesEnum.Events:
                        {
                            updateLayout = GetEventsPageInstance(selectedNodeInfo);

                            break;
                        }
                        case RootNodesEnum.Animation:
                        {
                            updateLayout = GetAnimationPageInstance(selectedNodeInfo);

                            break;
                        }
                        default:
                        {
                            // Reuse needs a hosted page, non-null selected objects of the same
                            // runtime type on the page and in propertyClass, and a node comparable
                            // with the old one. Then only context, transaction host and selection
                            // are pushed into the page, and updateLayout stays null, so
                            // RefreshForm runs instead.
                            if (propertyLayout != null && propertyLayout.SelectedObject != null && propertyClass.SelectedObject != null && propertyLayout.SelectedObject.GetType() == propertyClass.SelectedObject.GetType()
                                && selectedNodeInfo.IsComparableWith(oldSelectedNodeInfo))
                            {
                                propertyLayout.SnapInContext = propertyClass.Context;
                                propertyLayout.TransactionHost = GetService(typeof(ITransactionHost)) as ITransactionHost;
                                propertyLayout.SetSelection(propertyClass.SelectedObject, propertyClass.SelectedObjects);
                            }
                            else
                            {
                                updateLayout = GetPageInstance(propertyClass.SelectedObject, propertyClass.SelectedObjects, selectedNodeInfo);
                            }

                            break;
                        }
                    }

                    // Reached only when a factory returned a page. If it returned the instance
                    // already hosted, tmpToDelete stays null and nothing is disposed.
                    if (updateLayout != null)
                    {
                        TemplateUIEditorHost tmpToDelete = null;
                        if (propertyLayout != updateLayout)
                        {
                            tmpToDelete = propertyLayout;
                        }

                        // Layout is suspended while pages are removed and the new one is added, so
                        // the sheet is laid out once with the final page.
                        this.SuspendLayout();

                        // The new page is passed as keepPage and the selection is not cleared, so
                        // a page already in Controls keeps its freshly set selection while every
                        // other page is detached.
                        RemoveAllPages(updateLayout, false);

                        propertyLayout = updateLayout;

                        // This has to be called after the layout is created because
                        // depending on the content of the designer the layout changes
                        // afterwards
                        ShowUserControl(propertyLayout);

                        this.ResumeLayout();

                        // Dispose old page
                        if (tmpToDelete != null && propertyClass != null)
                        {
                            // The old page is handed to propertyClass only after it has left
                            // Controls and layout has resumed.
                            propertyClass.CheckAndDisposePage(tmpToDelete);
                        }
                    }
                    else
                    {
                        // Runs on the reuse path, and also when a factory returned null; in that
                        // case, any page still in propertyLayout stays shown and is refreshed.
                        RefreshForm();
                    }

                    // Necessary to ensure full update of Alarms and Events
                    UIFreezeHandler.UpdateUI();
                }
            }

            // Runs even when the node did not change. An empty page Text is replaced by
            // "PropertySheet: " plus the page's type name.
            if (propertyLayout != null)
            {
                if (string.IsNullOrEmpty((propertyLayout).Text))
                {
                    (propertyLayout).Text = "PropertySheet: " + propertyLayout.GetType().ToString();
                }
            }
        }

        public bool RefreshForm()
        {
            // Returns true only if the page refresh completed. Exceptions go to
            // CheckRethrowGlobalExceptions, which rethrows OutOfMemoryException and
            // StackOverflowException and logs everything else.
            DockPadding.All = 1;

            bool success = false;
            if (propertyLayout != null && propertyClass != null && propertyClass.SelectedObject != null)
            {
                try
                {
                    propertyLayout.RefreshForm();
                    success = true;
                }
                catch (Exception ex)
                {
                    PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
                }
            }

            return success;
        }

        bool IFrameManAttributes.KeepVisible
        {
            get
            {
                // Mirrors the hosted page's KeepAlive and is false when no page is hosted.
                bool retVal = false;
                if (propertyLayout != null)
                {
                    retVal = propertyLayout.KeepAlive;
                }

                return retVal;
            }
        }

        #region Dispose mechanism

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Same release rule as CultureChanged: pages are detached, Events and Animation pages
            // are disposed, and other pages are only dereferenced.
            if (disposing)
            {
                // Hides page and delete references to the page if necessary.
                RemoveAllPages(null, true);

                if (propertyLayout != null)
                {
                    if (selectedNodeInfo != null)
                    {
                        if (RootNodesEnum.Events == selectedNodeInfo.NodeType || RootNodesEnum.Animation == selectedNodeInfo.NodeType)
                        {
                            propertyLayout.Dispose();
                        }
                    }

                    propertyLayout = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // propertyClass is asked first. Only for ITransactionHost does the lookup fall back to
            // the parent control when that parent is an IServiceProvider; any other missing
            // service yields null.
            object service = null;
            if (propertyClass != null)
            {
                service = propertyClass.GetService(serviceType);
            }

            if (service == null && serviceType == typeof(ITransactionHost))
            {
                if ((Parent as IServiceProvider) is IServiceProvider provider)
                {
                    service = provider.GetService(serviceType);
                }
            }

            return service;
        }

        #endregion

        internal bool RefreshDynamicControls()
        {
            // Returns the page's own result, or false when there is no page, no propertyClass, no
            // selected object, or the call threw.
            bool success = false;
            if (propertyLayout != null && propertyClass != null && propertyClass.SelectedObject != null)
            {
                try
                {
                    success = propertyLayout.RefreshDynamicControls();
                }
                catch (Exception ex)
                {
                    PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
                }
            }

            return success;
        }

        #region Layout specific code

        /// <summary>
        /// Designer defaults: 616 by 240 pixels with a 1-pixel dock padding.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "PropertySheet";
            DockPadding.All = 1;
            this.Size = new Size(616, 240);
        }

        private void RemoveAllPages(TemplateUIEditorHost keepPage, bool bSetNullSelection)
        {
            // Two passes. The first copies Controls into an array so that removals cannot shift
            // indices, and it nulls the keepPage entry. Controls that are not TemplateUIEditorHost
            // become null through the as-cast and are never touched. The second pass removes and
            // clears what is left.
            int Count = this.Controls.Count;
            if (0 < Count)
            {
                TemplateUIEditorHost[] Pages = new TemplateUIEditorHost[Count];
                for (int i = 0; i < Count; i++)
                {
                    Pages[i] = this.Controls[i] as TemplateUIEditorHost;

                    if (null != keepPage && null != Pages[i] && keepPage == Pages[i])
                    {
                        // The page should stay in the property sheet.
                        try
                        {
                            // The kept page's selection is cleared only when bSetNullSelection is
                            // true and the page is not disposed. The finally block nulls the entry
                            // even if clearing throws, so the second pass never removes it.
                            if (!Pages[i].IsDisposed & bSetNullSelection)
                            {
                                Pages[i].SelectedObject = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
                        }
                        finally
                        {
                            Pages[i] = null;
                        }
                        continue;
                    }
                }

                for (int i = 0; i < Pages.Length; ++i)
                {
                    if (Pages[i] != null)
                    {
                        // Do NOT remove a page from the control collection while being invisible!
                        // Otherwise there is a bug in the focus control mechanism of WinForms.
                        bool removed = false;

                        // Removal is skipped while the sheet is invisible, unless the grandparent
                        // is an IDockableFrame with AutoHide set. A visible, or auto-hidden, sheet
                        // removes the page only when Enabled. Example: invisible sheet in a docked
                        // frame without AutoHide leads to no removal and a debug log line.
                        if (!Visible && (!(this.Parent?.Parent is IDockableFrame) || !((IDockableFrame)this.Parent.Parent).AutoHide))
                        {
                            // Do nothing.
                        }
                        else if (Enabled)
                        {
                            // After the next call a different active control is displayed!
                            // I see now reason why this should happen but it does!
                            Controls.Remove(Pages[i]);
                            removed = true;
                        }

                        if (!removed)
                        {
                            PropertySnapIn.AddMessageToLogFile(this, MessageLevels.Debug, string.Format(GetNextControlMessage, Visible.ToString(), Enabled.ToString(), ((ActiveControl != null) ? ActiveControl.GetType().ToString() : "null")));
                        }

                        try
                        {
                            // In a worst case scenario we can be unlucky when the page is already disposed at this point
                            // therefore we have to check for IsDisposed flag.
                            if (!Pages[i].IsDisposed)
                            {
                                // The selection is cleared even when the page stayed in Controls,
                                // so no page keeps a reference to the old selection.
                                Pages[i].SelectedObject = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
                        }
                    }
                }
            }
        }
        #endregion

        #region Layout creation code

        private TemplateUIEditorHost GetPageInstance(object selectedObject, object[] selectedObjects, PropertyNodeInfo pageNodeInfo)
        {
            // The page is looked up by the node's InternalName. The context and transaction host
            // are assigned before SetSelection, so the page has them when it loads the selection.
            TemplateUIEditorHost pageInstance = propertyClass.GetPageInstance(pageNodeInfo.InternalName);

            if (pageInstance != null)
            {
                pageInstance.SnapInContext = propertyClass.Context;
                pageInstance.TransactionHost = GetService(typeof(ITransactionHost)) as ITransactionHost;
                pageInstance.SetSelection(selectedObject, selectedObjects);
            }

            return pageInstance;

        }

        private TemplateUIEditorHost GetAnimationPageInstance(PropertyNodeInfo pageNodeInfo)
        {
            TemplateUIEditorHost pageInstance = null;

            // Without a DynamicObject, null is returned and the caller keeps the current page. An
            // existing SnapInContext on the returned page is kept; only a null one is filled from
            // propertyClass.
            if (pageNodeInfo.DynamicObject != null)
            {
                pageInstance = propertyClass.DynamicClass.DynamicViewInstance(pageNodeInfo.DynamicObject);
                if (pageInstance != null)
                {
                    pageInstance.TransactionHost = GetService(typeof(ITransactionHost)) as ITransactionHost;
                    if (pageInstance.SnapInContext == null)
                    {
                        pageInstance.SnapInContext = propertyClass.Context;
                    }
                    // Element 0 is the node's own AnimationViewElement, followed by every entry of
                    // AllAnimationViewElements; with 2 entries the array has length 3. Each entry
                    // is cast, so a non-IAnimationView entry throws InvalidCastException.
                    Siemens.Welrator.Hmi.Utah.Dynamics.IAnimationView[] animationViewElements = new Siemens.Welrator.Hmi.Utah.Dynamics.IAnimationView[pageNodeInfo.DynamicObject.AllAnimationViewElements.Count + 1];
                    animationViewElements[0] = pageNodeInfo.DynamicObject.AnimationViewElement;
                    for (int i = 0; i < pageNodeInfo.DynamicObject.AllAnimationViewElements.Count; ++i)
                    {
                        animationViewElements[i + 1] =
                            (Siemens.Welrator.Hmi.Utah.Dynamics.IAnimationView)pageNodeInfo.DynamicObject.AllAnimationViewElements[i];
                    }

                    // AnimationIndex is assigned before SetSelection so the page can use it while
                    // loading the selection.
                    pageInstance.AnimationIndex = animationIndex;
                    pageInstance.SetSelection(pageNodeInfo.DynamicObject.AnimationViewElement, animationViewElements);
                }
            }

            return pageInstance;
        }

        /// <summary>
        /// Builds the page the same way as GetAnimationPageInstance, except that no AnimationIndex
        /// is passed to the page.
        /// </summary>
        private TemplateUIEditorHost GetEventsPageInstance(PropertyNodeInfo pageNodeInfo)
        {
            TemplateUIEditorHost pageInstance = null;

            if (pageNodeInfo.DynamicObject != null)
            {
                pageInstance = propertyClass.DynamicClass.DynamicViewInstance(pageNodeInfo.DynamicObject);
                if (pageInstance != null)
                {
                    pageInstance.TransactionHost = GetService(typeof(ITransactionHost)) as ITransactionHost;
                    if (pageInstance.SnapInContext == null)
                    {
                        pageInstance.SnapInContext = propertyClass.Context;
                    }
                    Siemens.Welrator.Hmi.Utah.Dynamics.IAnimationView[] animationViewElements = new Siemens.Welrator.Hmi.Utah.Dynamics.IAnimationView[pageNodeInfo.DynamicObject.AllAnimationViewElements.Count + 1];
                    animationViewElements[0] = pageNodeInfo.DynamicObject.AnimationViewElement;
                    for (int i = 0; i < pageNodeInfo.DynamicObject.AllAnimationViewElements.Count; ++i)
                    {
                        animationViewElements[i + 1] =
                            (Siemens.Welrator.Hmi.Utah.Dynamics.IAnimationView)pageNodeInfo.DynamicObject.AllAnimationViewElements[i];
                    }

                    pageInstance.SetSelection(pageNodeInfo.DynamicObject.AnimationViewElement, animationViewElements);
                }
            }

            return pageInstance;
        }

        /// <summary>
        /// Adds the page only if Controls does not already contain it, docked to fill and brought
        /// to the front. Returns true for any non-null page, including one that was already
        /// present.
        /// </summary>
        private bool ShowUserControl(TemplateUIEditorHost viewSheet)
        {
            if (viewSheet != null && !Controls.Contains(viewSheet))
            {
                DockPadding.All = 1;

                viewSheet.Dock = DockStyle.Fill;
                Controls.Add(viewSheet);
                viewSheet.Visible = true;
                viewSheet.BringToFront();
            }

            return viewSheet != null ? true : false;
        }
        #endregion
    }
}
