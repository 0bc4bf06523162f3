/*
 * Connects a property-view tree and sheet to the current selection and to the dynamics (animations
 * and event scripts) that belong to it. SetSelection is the main entry: it stores the selection,
 * works out an IContext for it, refreshes the sheet information and dynamics, and then rebuilds
 * the tree nodes. Setting the Context property swaps the subscription to that context's
 * IDynamicChangedService, whose events refresh the sheet or tree, switch the active category, or
 * rerun SetSelection. The tree and sheet get a back-reference to this object when assigned, and
 * Dispose clears those references only if they still point here.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Dynamics;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public class PropertyClass : IPropertyClass, IDisposable, IServiceProvider
    {
        /// <summary>
        /// Write-only through the PropertyTree setter; every use of it below checks it for null
        /// except DynamicEnableChanged_Handler.
        /// </summary>
        private PropertyTree       propertyTree;
        private PropertySheet      propertySheet;
        private SheetInfoHolder    sheetInfoHolder;
        private DynamicClass       dynamicClass;
        private System.ComponentModel.Design.ServiceContainer   serviceContainer = null;		//Contains the ISelectionService
        private object             selectedObject;
        private object[]           selectedObjects;
        private IContext           context;
        /// <summary>
        /// Fallback used whenever Context is set to null; it holds the first value ever assigned to
        /// Context.
        /// </summary>
        private IContext           defaultContext;
        /// <summary>
        /// Non-null only while its four events are subscribed; ConnectDynamicChangedEvent keeps the
        /// two in step.
        /// </summary>
        private IDynamicChangedService dynamicChangedService;

        private bool bIsDisposed = false;
        private PropertyView propertyView;

        //###########################################
        //  Constructor
        //###########################################
        public PropertyClass(PropertyView propertyView, IContext context)
        {
            // DynamicClass and SheetInfoHolder are created before Context is assigned, because
            // assigning Context subscribes handlers that use them.
            this.dynamicClass = new DynamicClass(this);
            this.sheetInfoHolder = new SheetInfoHolder(this);
            this.propertyView = propertyView;
            // The constructor's context becomes defaultContext unless it is null, in which case
            // the first non-null context assigned later takes that role.
            this.Context = context;

            this.serviceContainer = new System.ComponentModel.Design.ServiceContainer();
            if (this.serviceContainer != null)
            {
                // GetService answers only from this container, so ISelectionService is the only
                // service this object supplies to editors hosted on its pages.
                this.serviceContainer.AddService(typeof(ISelectionService), new LocalSelectionService());
            }
        }

        //****************************************************************
        //  Clean up any resources being used
        //****************************************************************
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize( this );
        }

        public bool IsDisposed {	  get { return bIsDisposed; } }

        //###########################################
        //  Properties
        //###########################################
        public DynamicClass DynamicClass
        {
            get
            {
                return this.dynamicClass;
            }
        }

        public PropertySheet PropertySheet
        {
            get
            {
                return this.propertySheet;
            }
            set
            {
                // The sheet is given a back-reference so it can reach selection, dynamics and
                // services; Dispose clears it only while it still points to this instance.
                this.propertySheet = value;
                if (this.propertySheet != null)
                {
                    this.propertySheet.PropertyClass = this;
                }
            }
        }

        public PropertyTree PropertyTree
        {
            set
            {
                this.propertyTree = value;
                if (this.propertyTree != null)
                {
                    this.propertyTree.PropertyClass = this;
                }
            }
        }

        /// <summary>
        /// Is necessary for check for null and to create a new animation if needed
        /// </summary>
        public PropertyNodeInfo SelectedPropertyPageNode
        {
            get
            {
                if (this.propertyTree != null)
                {
                    return this.propertyTree.SelectedPropertyPageNode;
                }
                return null;
            }
            set
            {
                // Selecting a node can create an animation or event script, so failures are passed
                // to PropertySnapIn.CheckRethrowGlobalExceptions rather than escaping the setter
                // directly.
                try
                {
                    this.OnSelectedNodeChanged(value);
                }
                catch (Exception e)
                {
                    PropertySnapIn.CheckRethrowGlobalExceptions(this, e);
                }
            }
        }

        public PropertyNodeInfo[] EventNodes
        {
            get
            {
                if (this.dynamicClass != null)
                {
                    // Event nodes depend on the current selection, so the stored single object and
                    // array are passed on each call.
                    return this.dynamicClass.GetEventNodes(this.selectedObject, this.selectedObjects);
                }
                return null;
            }
        }

        public PropertyNodeInfo[] AnimationNodes
        {
            get
            {
                if (this.dynamicClass != null)
                {
                    return this.dynamicClass.GetAnimationNodes();
                }
                return null;
            }
        }

        public void CheckAndDisposePage(TemplateUIEditorHost checkObj)
        {
            if (this.sheetInfoHolder != null)
            {
                this.sheetInfoHolder.CheckAndDisposePage(checkObj);
            }
        }

        public void CultureChanged()
        {
            // Both the cached sheet pages and the tree's node texts are told about the culture
            // change.
            if (this.sheetInfoHolder != null)
            {
                this.sheetInfoHolder.CultureChanged();
            }
            if (this.propertyTree != null)
            {
                this.propertyTree.CultureChanged();    
            }
        }

        public TemplateUIEditorHost GetPageInstance(string categoryName)
        {
            if (this.sheetInfoHolder != null)
            {
                return this.sheetInfoHolder.GetPageInstance(categoryName);
            }
            else
            {
                return null;
            }
        }

        public object SelectedObject     {   get { return this.selectedObject; } }

        public object[] SelectedObjects  { get { return this.selectedObjects; } }

        public IContext Context
        {
            get
            {
                return this.context;
            }
            set
            {
                // A null value falls back to defaultContext. For example, if A was assigned first
                // and B later, then assigning null restores A, not null.
                IContext theContext = value;
                if (theContext == null)
                {
                    theContext = this.defaultContext;
                }

                if (this.defaultContext == null)
                {
                    this.defaultContext = value;
                }

                // Resubscription happens only on a real change: disconnecting first clears
                // dynamicChangedService, so the connect call looks the service up again from the
                // new context instead of keeping the old one.
                if (this.context != theContext)
                {
                    this.ConnectDynamicChangedEvent(false);
                    this.context = theContext;
                    this.ConnectDynamicChangedEvent(true);
                }
            }
        }

        //###########################################
        //  Methods
        //###########################################
        public virtual object GetService(Type serviceType)
        {
            object service = null;
            if (this.serviceContainer != null)
            {
                service = this.serviceContainer.GetService(serviceType);
            }
            return service;
        }

        //****************************************************************
        //  Cleans up the resources being used
        //****************************************************************
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first, and the flag is set even when disposing
            // is false, although in that case nothing is released.
            if (!this.bIsDisposed)
            {
                if (disposing)
                {
                    // Unsubscribing first stops service events from reaching handlers while the
                    // fields they use are being cleared.
                    this.ConnectDynamicChangedEvent(false);
                    this.dynamicClass = null;
                    if (this.sheetInfoHolder != null)
                    {
                        this.sheetInfoHolder.Dispose();
                        this.sheetInfoHolder = null;
                    }
                    if (this.propertyTree != null)
                    {
                        // The back-reference is cleared only if it still points here, so a tree or
                        // sheet already handed to another PropertyClass keeps that link.
                        if (this == this.propertyTree.PropertyClass)
                        {
                            this.propertyTree.PropertyClass = null;
                        }
                        this.propertyTree = null;
                    }
                    if (this.propertySheet != null)
                    {
                        if (this == this.propertySheet.PropertyClass)
                        {
                            this.propertySheet.PropertyClass = null;
                        }
                        this.propertySheet = null;
                    }
                }
                this.bIsDisposed = true;
            }
        }

        /// <summary>
        /// The context is looked up in this order: the site of the first IComponent (selectedObject
        /// itself, or else the first IComponent in the array), then the project of selectedObject,
        /// then the project of the first IHmiObject in the array whose project is an IHmiProject.
        /// If none is found, the Context setter falls back to the default context.
        /// </summary>
        internal void SetSelection(object selectedObject, object[] selectedObjects)
        {
            this.selectedObject = selectedObject;
            this.selectedObjects = selectedObjects;

            IContext context = null;
            IComponent comp = selectedObject as IComponent;
            // The array is searched only when selectedObject is set but is not a component. For
            // example, with selectedObject = x and the array [x, c], the component c supplies the
            // site.
            if (comp == null && selectedObject != null && selectedObjects != null)
            {
                foreach (object obj in selectedObjects)
                {
                    if (obj is IComponent)
                    {
                        comp = obj as IComponent;
                        break;
                    }
                }
            }

            if (comp != null && comp.Site != null)
            {
                // A component with no site contributes no context, and the project-based search
                // below is then tried.
                context = comp.Site.GetService(typeof(IContext)) as IContext;
            }

            IHmiObject selectedObj = null;
            IHmiProject project = null;
            if (context == null)
            {
                if (selectedObject != null || selectedObjects != null)
                {
                    selectedObj = selectedObject as IHmiObject;
                    if (selectedObj != null && selectedObj.Context != null)
                    {
                        project = selectedObj.Context.Project as IHmiProject;
                        if (project != null)
                        {
                            context = project.ProjectContext;
                        }
                    }
                    if (context == null && selectedObjects != null)
                    {
                        foreach (object obj in selectedObjects)
                        {
                            if (obj is IHmiObject && ((IHmiObject)obj).Context != null)
                            {
                                project = ((IHmiObject)obj).Context.Project as IHmiProject;
                                if (project != null)
                                {
                                    context = project.ProjectContext;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Context is updated before the refresh so that RefreshSheetInfo receives the resolved
            // context, which may be the default fallback rather than the local null.
            this.Context = context;

            try
            {
                if (this.sheetInfoHolder != null)
                {
                    // Sheet information must be rebuilt before the tree update below, because that
                    // update reads the rebuilt PropertySheetTreeInfo, ShowAnimations and
                    // ShowEvents.
                    this.sheetInfoHolder.RefreshSheetInfo(this.selectedObject, this.selectedObjects, this.Context);
                }

                if (this.dynamicClass != null)
                {
                    this.dynamicClass.UpdateDynamics(true);
                }
            }
            catch (Exception e)
            {
                PropertySnapIn.CheckRethrowGlobalExceptions(this, e);
            }

            // The tree update is outside the try block, so it still runs after a refresh failure
            // unless CheckRethrowGlobalExceptions rethrows.
            if (this.propertyTree != null && this.sheetInfoHolder != null)
            {
                this.propertyTree.UpdateAllTreeNodes(this.sheetInfoHolder.PropertySheetTreeInfo,
                                                     this.sheetInfoHolder.ShowAnimations, 
                                                     this.sheetInfoHolder.ShowEvents);
            }
        }

        /// <summary>
        /// Is Called when a new node in the propertytree is selected
        /// </summary>
        private void OnSelectedNodeChanged(PropertyNodeInfo selectedNodeInfo)
        {
            if (selectedNodeInfo != null)
            {
                // Only animation and event nodes get a dynamic object; other node types go
                // straight to the sheet selection.
                switch (selectedNodeInfo.NodeType)
                {
                    case RootNodesEnum.Animations:
                        {
                            // Animation objects are created only once per node and are then reused
                            // from the node info.
                            if (selectedNodeInfo.DynamicObject == null)
                            {
                                selectedNodeInfo.DynamicObject = this.dynamicClass.GetOrCreateAnimation(selectedNodeInfo.AnimationIndex,
                                                                                                        selectedNodeInfo.InternalName);
                            }
                            break;
                        }
                    case RootNodesEnum.Events:
                        {
                            // The root Events node, whose InternalName equals the enum name, has
                            // no script. Every other event node gets its script fetched or created
                            // again on each selection, for the current selection.
                            if (RootNodesEnum.Events.ToString() != selectedNodeInfo.InternalName)
                            {
                                selectedNodeInfo.DynamicObject = this.dynamicClass.GetOrCreateEventScript(this.SelectedObject,
                                                                                                          this.SelectedObjects,
                                                                                                          selectedNodeInfo.InternalName);
                            }
                            break;
                        }
                }
            }
            // The sheet is switched even when selectedNodeInfo is null.
            if (this.propertySheet != null)
            {
                this.propertySheet.SelectSheetByNodeInfo(selectedNodeInfo);
            }
        }

        private void DynamicEnableChanged_Handler(object sender, DynamicEnabledChangedArgs dynamicChanged)
        {
            if (dynamicChanged != null && dynamicChanged.internalName != null)
            {
                // When the current selection resolves to an HMI object, only changes for that
                // object's handle update the tree. Otherwise every change notification updates
                // both node kinds.
                IHmiObject hmiObj = HmiObjectHelper.IHmiObjectFromObject(this.selectedObject, true);
                if (hmiObj != null)
                {
                    HmiObjectHandle host = hmiObj.Handle;
                    HmiObjectHandle operationChangedObj = dynamicChanged.selectedObject;
                    if (host == operationChangedObj)
                    {
                        // The same name is passed to both updates, since the notification does not
                        // say whether the name belongs to an event or an animation.
                        this.propertyTree.UpdateEventNode(dynamicChanged.internalName, dynamicChanged.projected);
                        this.propertyTree.UpdateAnimationNode(dynamicChanged.internalName, dynamicChanged.projected);
                    }
                }
                else
                {
                    this.propertyTree.UpdateEventNode(dynamicChanged.internalName, dynamicChanged.projected);
                    this.propertyTree.UpdateAnimationNode(dynamicChanged.internalName, dynamicChanged.projected);
                }
            }
        }

        private void DynamicChanged_Handler(object sender, DynamicChangedArgs dynamicChanged)
        {
            // The sheet's dynamic controls are refreshed only when something is selected and the
            // change leaves no new dynamic object.
            if (this.selectedObject != null && 
                this.propertySheet != null &&
                dynamicChanged != null && dynamicChanged.NewDynamicObject == null)
            {
                this.propertySheet.RefreshDynamicControls();
            }
        }

        void DynamicRequestToChangePropertySheetCategory_Handler(object sender, DynamicRequestToChangePropertySheetCategoryArgs e)
        {
            if (this.propertyView != null)
            {
                // Switching categories is handed to the owning view together with the object the
                // dynamic named.
                this.propertyView.TriggerActiveCategoryChangeFromDynamic(e.concernedObject,e.categoryName);
            } 
        }

        void DynamicRequestsUpdateArgs_Handler(object sender, DynamicRequestsUpdateArgs e)
        {
            // Rerunning SetSelection with the stored selection resolves the context again and
            // refreshes sheet information, dynamics and tree nodes.
            this.SetSelection(this.selectedObject, this.selectedObjects);
        }

        private void ConnectDynamicChangedEvent(bool bConnect)
        {
            if (bConnect)
            {
                // Connecting does nothing when already connected or when there is no context, so
                // repeated connect calls never subscribe twice.
                if (this.dynamicChangedService == null && this.context != null)
                {
                    this.dynamicChangedService = this.context.GetService(typeof(IDynamicChangedService)) as IDynamicChangedService;
                    if (this.dynamicChangedService != null)
                    {
                        this.dynamicChangedService.DynamicChanged += this.DynamicChanged_Handler;
                        this.dynamicChangedService.DynamicEnabledChanged += this.DynamicEnableChanged_Handler;
                        this.dynamicChangedService.DynamicRequestToChangePropertySheetCategory += this.DynamicRequestToChangePropertySheetCategory_Handler;
                        this.dynamicChangedService.DynamicRequestsUpdate += this.DynamicRequestsUpdateArgs_Handler;
                    }
                }
            }
            else
            {
                if (this.dynamicChangedService != null)
                {
                    this.dynamicChangedService.DynamicChanged -= this.DynamicChanged_Handler;
                    this.dynamicChangedService.DynamicEnabledChanged -= this.DynamicEnableChanged_Handler;
                    this.dynamicChangedService.DynamicRequestToChangePropertySheetCategory -= this.DynamicRequestToChangePropertySheetCategory_Handler;
                    this.dynamicChangedService.DynamicRequestsUpdate -= this.DynamicRequestsUpdateArgs_Handler;

                    // Clearing the reference lets the next connect call fetch the service from
                    // whatever context is current then.
                    this.dynamicChangedService = null;
                }
            }
        }
    }
}
