/*
 * Presents one failsafe block list node as a domain grid row, with its icon, description and
 * compare-state tooltip as cell values and its child rows built on demand through
 * BlockTableObjectCollection. Clipboard, drag-drop and command calls go to the core object's own
 * clipboard service, with rows swapped for their core objects. Subscribing to ObjectChangedEvent
 * hooks the icon and Description adapters: an icon change raises a cell change, and a name change
 * asks the parent collection to move this row so the sort order holds. A transient core object's
 * deletion makes the row take itself out of its parent's children, and disposal undoes these
 * subscriptions.
 */
namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.Notification;
    using Siemens.Automation.CommonServices.ClipboardService;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame.Events;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
    using Siemens.Welrator.Safety.UI.Controls;
    using Siemens.Welrator.Safety.UI.DataBinding;
    using Siemens.Automation.CommonServices;

    internal class BlockTableObject : DomainGridObjectBase<IFailsafeBlockListNode>, IDomainGridObjectEvents, IClipboardTarget, IReplaceCommandObject
    {
        /// <summary>
        /// Created lazily by InitializeIconAdapter, either on the first "BlockIcon" request or on
        /// the first ObjectChangedEvent subscription; stays null when the core object offers no
        /// property container.
        /// </summary>
        private IPropertyAdapter m_IconAdapter;

        /// <summary>
        /// Set only when a handler is added to ObjectChangedEvent, and read again from the property
        /// container on each such add.
        /// </summary>
        private IPropertyAdapter m_NameAdapter;

        private IClipboardTarget m_ClipboardTarget;

        /// <summary>
        /// Name seen when change tracking began or at the last re-sort; SortOrderChanged compares
        /// the current Name against it.
        /// </summary>
        private string m_CachedName;

        /// <summary>
        /// Set only by the four-argument constructor; when true, Status tooltips come from the UDT
        /// texts and child collections get the same flag.
        /// </summary>
        private readonly bool m_IsForUDT;

        private event DomainGridObjectEventHandler ObjectChangedEvent;

        private event DomainGridObjectEventHandler ObjectDeletedEvent;
         
        /// <summary>
        /// Rows built here keep the UDT flag at false.
        /// </summary>
        public BlockTableObject(IDomainGridContext context, IFailsafeBlockListNode wrappedObject, IDomainGridObject parentItem)
            : base(wrappedObject, context, parentItem)
        {
            // The node's property container is replaced with a BlockTablePropertyContainer before
            // any attribute lookup, so read-only and supported checks use it.
            this.InitializePropertyContainer();

            // Only transient core objects get the delete subscription; OnDispose removes it under
            // the same condition.
            if (wrappedObject.CoreObject.IsTransient)
            {
                var ds = wrappedObject.CoreObject as ICoreObjectEvents;
                if (ds != null)
                {
                    ds.ObjectDeletedEvent += this.OnCoreObjectDeletedEvent;
                }
            }
        }

        public BlockTableObject(IDomainGridContext context, IFailsafeBlockListNode wrappedObject, IDomainGridObject parentItem, bool forUdt)
            : base(wrappedObject, context, parentItem)
        {
            this.m_IsForUDT = forUdt;
            this.InitializePropertyContainer();

            if (wrappedObject.CoreObject.IsTransient)
            {
                var ds = wrappedObject.CoreObject as ICoreObjectEvents;
                if (ds != null)
                {
                    ds.ObjectDeletedEvent += this.OnCoreObjectDeletedEvent;
                }
            }
        }

        /// <summary>
        /// Only "BlockIcon" yields a value. If the adapter could not be built, null is returned and
        /// the next request tries again.
        /// </summary>
        protected override object OnGetAttribute(string attributeId)
        {

            if (attributeId == "BlockIcon")
            {
                if (this.m_IconAdapter == null)
                {
                    this.InitializeIconAdapter();
                }

                if (this.m_IconAdapter != null)
                {
                    return this.m_IconAdapter.PropertyValue as ImageResource;
                }
                
            }
            return null;
        }

        /// <summary>
        /// "Description" reports state 0 and every other attribute reports -1.
        /// </summary>
        protected override long OnGetAttributeState(string attributeId)
        {
            if (attributeId == "Description")
            {
                return 0L;
            }

            return -1L;
        }

        /// <summary>
        /// Children are created once, on the first call whose policy is anything other than
        /// "DoNotCreateChilds"; that policy returns the existing children, or null if none were
        /// built yet.
        /// </summary>
        protected override IDomainGridObjectCollection OnGetChildren(string policy)
        {
            if (policy != "DoNotCreateChilds")
            {
                if (this.Children == null)
                {
                    this.Children = new BlockTableObjectCollection(this.DomainGridContext, this.WrappedNode.ActualChildren, this, m_IsForUDT);
                }

            }
            return this.Children;
        }

        /// <summary>
        /// Only the Status column has a tooltip; its text depends on the UDT flag, the node's
        /// compare state and whether it is a folder.
        /// </summary>
        protected override string OnGetTooltip(string attributeId)
        {
            if (attributeId == @"Status")
            {
                return this.m_IsForUDT
                    ? this.GetUdtToolTip(this.WrappedNode.CompareState, this.WrappedNode.IsFolder)
                    : this.GetMoonToolTip(this.WrappedNode.CompareState, this.WrappedNode.IsFolder);
            }

            return string.Empty;
        }

        protected override object OnId
        {
            get
            {
                return this.WrappedNode.UniqueID;
            }
        }

        /// <summary>
        /// Both checks go to the property container set by InitializePropertyContainer.
        /// </summary>
        protected override bool OnIsAttributeReadOnly(string attributeId)
        {
            return this.WrappedNode.PropertyContainer[attributeId].ReadOnly;
        }

        protected override bool OnIsAttributeSupported(string attributeId)
        {
            return this.WrappedNode.PropertyContainer.Properties.Contains(attributeId);
        }

        /// <summary>
        /// Folder nodes are shown as structured rows.
        /// </summary>
        protected override bool OnIsStructured
        {
            get
            {
                return this.WrappedNode.IsFolder;
            }
        }

        /// <summary>
        /// Releases the property container, the delete subscription and the icon adapter, then
        /// clears the node's cache.
        /// </summary>
        /// <summary>
        /// The row is its own clipboard target and replace command object; its properties are the wrapped node's.
        /// </summary>
        protected override object OnGetService(Type serviceType)
        {
            // The cast is on the node itself, not on its PropertyContainer property, so the result
            // is null when the node type does not implement IPropertyContainer.
            if (serviceType == typeof(IPropertyContainer))
            {
                return WrappedNode as IPropertyContainer;
            }

            if (serviceType == typeof(IClipboardTarget) || serviceType == typeof(IReplaceCommandObject))
            {
                return this;
            }

            return null;
        }

        protected override void OnDispose()
        {
            // This is the BlockTablePropertyContainer installed earlier; it is disposed only if it
            // implements IDisposable.
            IPropertyContainer actualContainer = WrappedNode.PropertyContainer;
            var propertyContainer = actualContainer as IDisposable;
            if (propertyContainer != null)
            {
                propertyContainer.Dispose();
            }

            // Mirrors the constructor condition, with an added null check on the core object.
            if (this.WrappedNode.CoreObject != null && this.WrappedNode.CoreObject.IsTransient)
            {
                var ds = this.WrappedNode.CoreObject as ICoreObjectEvents;
                if (ds != null)
                {
                    ds.ObjectDeletedEvent -= this.OnCoreObjectDeletedEvent;
                }
            }

            if (this.m_IconAdapter != null)
            {
                // The icon handler is taken off here only while ObjectChangedEvent still has
                // subscribers; removing a subscriber already detaches it in the remove accessor.
                if (this.ObjectChangedEvent != null)
                {
                    this.m_IconAdapter.PropertyChanged -= this.IconAdapterChanged;
                }
               
                var disposable = this.m_IconAdapter as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // The node cache is reset last, after its property container has been disposed.
            WrappedNode.ResetCache();
        }

        /// <summary>
        /// BlockTablePropertyContainer takes the context's GenericBrowser, so a new context needs a
        /// new container.
        /// </summary>
        protected override void OnSetContext()
        {
            this.InitializePropertyContainer();
        }

        event DomainGridObjectEventHandler IDomainGridObjectEvents.ObjectChangedEvent
        {
            add
            {
                // Each add registers IconAdapterChanged and SortingConditionHasChanged once more,
                // so two subscribers mean two registrations of each; each remove takes one of each
                // off again.
                this.ObjectChangedEvent += value;

                if (this.m_IconAdapter == null)
                {
                    this.InitializeIconAdapter();
                }
                
                if (this.m_IconAdapter != null)
                {
                    this.m_IconAdapter.PropertyChanged += this.IconAdapterChanged;
                }

                this.m_NameAdapter = this.WrappedNode.PropertyContainer["Description"];
                if (this.m_NameAdapter != null)
                {
                    // Caching the name here means the first rename is compared against the name at
                    // subscription time.
                    this.m_CachedName = this.Name;
                    this.m_NameAdapter.PropertyChanged += this.SortingConditionHasChanged;
                }
            }

            remove
            {
                this.ObjectChangedEvent -= value;

                if (this.m_IconAdapter != null)
                {
                    this.m_IconAdapter.PropertyChanged -= this.IconAdapterChanged;
                }

                if (this.m_NameAdapter != null)
                {
                    this.m_NameAdapter.PropertyChanged -= this.SortingConditionHasChanged;
                }
            }
        }

        event DomainGridObjectEventHandler IDomainGridObjectEvents.ObjectDeletedEvent
        {
            add
            {
                // Stored only; FireObjectDeleteEvent is what raises it.
                this.ObjectDeletedEvent += value;
            }

            remove
            {
                this.ObjectDeletedEvent -= value;
            }
        }

        /// <summary>
        /// Suspend and resume do nothing, so change events are neither held back nor batched.
        /// </summary>
        void IDomainGridObjectEvents.ResumeEvents()
        {
        }

        void IDomainGridObjectEvents.SuspendEvents()
        {
        }

        void IClipboardTarget.DoDragDrop(object targetObject, object alternateTargetObject, System.Windows.Forms.DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription)
        {
            // Acts only when the target is a row and a clipboard service exists; the target row is
            // replaced by its core object as IBrowsable before forwarding, otherwise the call does
            // nothing.
            if (this.ClipboardTarget != null && targetObject is BlockTableObject)
            {
                this.ClipboardTarget.DoDragDrop((targetObject as BlockTableObject).WrappedNode.CoreObject as IBrowsable, alternateTargetObject, dragEventArgs, formatterCache, pasteBehaviour, mouseButton, viewDescription);
            }
        }

        void IClipboardTarget.DoDragOver(object targetObject, object alternateTargetObject, System.Windows.Forms.DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription)
        {
            if (this.ClipboardTarget != null && targetObject is BlockTableObject)
            {
                this.ClipboardTarget.DoDragOver((targetObject as BlockTableObject).WrappedNode.CoreObject as IBrowsable, alternateTargetObject, dragEventArgs, formatterCache, pasteBehaviour, mouseButton, viewDescription);
            }
        }

        CommandResult IClipboardTarget.DoPasteExecute(ICommand command)
        {
            // Without a clipboard service the paste reports NotSupported instead of failing.
            if (this.ClipboardTarget != null)
            {
                return this.ClipboardTarget.DoPasteExecute(command);
            }

            return new CommandResult(CommandReturnCodes.NotSupported);
        }

        void IClipboardTarget.DoPasteUpdateUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (this.ClipboardTarget != null)
            {
                this.ClipboardTarget.DoPasteUpdateUI(command, updateUI);
            }
        }

        object IReplaceCommandObject.ReplaceCommandObject(object originalCommandObject, string commandId, NameObjectCollection arguments)
        {
            // Commands get the core object behind a row; any other object passes through
            // unchanged.
            BlockTableObject original = originalCommandObject as BlockTableObject;
            if (original != null)
            {
                return original.WrappedNode.CoreObject;
            }

            return originalCommandObject;
        }

        public string Name
        {
            // The value comes from the Description property: a MultiLanguageString via ToString, a
            // string as is, otherwise through the property's TypeConverter with the current UI
            // culture; empty when nothing applies.
            get
            {
                var descriptionNameProperty = this.WrappedNode.PropertyContainer[@"Description"];
                // A missing Description property yields an empty string, which then returns
                // through the string branch.
                var value = descriptionNameProperty != null ? descriptionNameProperty.PropertyValue : string.Empty;

                if (value is MultiLanguageString)
                {
                    return value.ToString();
                }

                if (value is string)
                {
                    return (string)value;
                }

                // try type converter
                TypeConverter converter = descriptionNameProperty.TypeConverter;
                if (converter != null)
                {
                    // The descriptor context wraps the Description adapter so the converter can
                    // see the property it is converting.
                    PETypeDescriptorContext context = new PETypeDescriptorContext(null, descriptionNameProperty);
                    Thread thr = Thread.CurrentThread;

                    System.Globalization.CultureInfo culture = thr.CurrentUICulture;

                    if (converter.CanConvertTo(context, typeof(string)))
                    {
                        return converter.ConvertTo(context, culture, value, typeof(string)).ToString();
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Looked up once from the core object's services and cached; a null result is looked up
        /// again on the next access.
        /// </summary>
        private IClipboardTarget ClipboardTarget
        {
            get
            {
                if (null == this.m_ClipboardTarget)
                {
                    this.m_ClipboardTarget = this.WrappedNode.CoreObject.GetCoreService(typeof(IClipboardTarget)) as IClipboardTarget;
                }

                return this.m_ClipboardTarget;
            }
        }

        private void InitializePropertyContainer()
        {
            // With no wrapped node nothing is installed.
            if (this.WrappedNode != null)
            {
                this.WrappedNode.PropertyContainer = new BlockTablePropertyContainer(this.WrappedNode, this.DomainGridContext.GenericBrowser);
            }
        }

        /// <summary>
        /// Acts only when the name really changed, the row has a parent and someone listens for
        /// changes. The one-element array handed to the parent's CopyTo is read there as a move
        /// request: the row is taken out at its current index, its node is re-added, sorted and
        /// reinserted. Example: rows A, B, C with B renamed to Z end as A, C, Z. The -1 index is
        /// not used, because OnCopyTo finds the index itself.
        /// </summary>
        private void SortingConditionHasChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            if (this.SortOrderChanged() && this.ParentItem != null && this.ObjectChangedEvent != null)
            {
                this.m_CachedName = this.Name;

                var parentSelection = new List<IDomainGridObject>();
                parentSelection.Add(this);

                // "DoCreateChilds" builds the parent's children if they do not exist yet.
                var parentCollection = this.ParentItem.GetChildren("DoCreateChilds", null);
                if (parentCollection != null)
                {
                    parentCollection.CopyTo(parentSelection.ToArray(), -1);
                }
            }
        }

        private bool SortOrderChanged()
        {
            return this.m_CachedName != this.Name;
        }

        private void InitializeIconAdapter()
        {
            // The icon is read from the core object's own property container, not from the
            // BlockTablePropertyContainer on the node.
            var container = this.WrappedNode.CoreObject as IServiceProvider;

            if(container == null)
            {
                return;
            }

            var propertyContainer = container.GetService(typeof(IPropertyContainer)) as IPropertyContainer;

            if (propertyContainer != null)
            {
                // Leaf nodes use "FinalIcon" and folders use "Icon".
                if (!this.WrappedNode.IsFolder)
                {
                    this.m_IconAdapter = propertyContainer["FinalIcon"];
                }
                else
                {
                    this.m_IconAdapter = propertyContainer["Icon"];
                }
            }
        }

        /// <summary>
        /// Raises ObjectChangedEvent naming a single changed attribute.
        /// </summary>
        private void FireCellChangedEvent(string attrbiute)
        {
            if (this.ObjectChangedEvent != null)
            {
                var changeParameters = new System.Collections.Specialized.StringCollection();
                changeParameters.Add(attrbiute);
          
                this.ObjectChangedEvent(this, new DomainGridObjectEventArgs(this, changeParameters, false));
            }
        }

        [UsedImplicitly]
        protected void FireObjectDeleteEvent()
        {
            // Raises ObjectDeletedEvent with arguments that carry only this row.
            if (this.ObjectDeletedEvent != null)
            {
                this.ObjectDeletedEvent(this, new DomainGridObjectEventArgs(this));
            }
        }

        /// <summary>
        /// Only reached for transient core objects. The row takes itself out of its parent's child
        /// collection; without a parent nothing happens, and an empty policy lets the parent build
        /// its children first.
        /// </summary>
        private void OnCoreObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            
            if (this.ParentItem != null)
            {
                var items = this.ParentItem.GetChildren(string.Empty, null);
                if (items != null)
                {
                    items.Remove(this);
                }
            }
        }

        private void IconAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // An icon change is reported under "Description", not under "BlockIcon".
            this.FireCellChangedEvent(@"Description");
        }


        /// <summary>
        /// Block tooltips, all from FailsafeBlocksLeaf resources; the folder flag changes the text
        /// only for OnlyOffline, and any unlisted state gives an empty string.
        /// </summary>
        private string GetMoonToolTip(FailsafeCompareState curState, bool isFolder)
        {
            switch (curState)
            {
                case FailsafeCompareState.Different:
                    {
                        return new MultiLanguageString("ToolTipFolderDifferent", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                case FailsafeCompareState.Equal:
                    {
                        return new MultiLanguageString("ToolTipFolderEqual", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                case FailsafeCompareState.OnlyOffline:
                    {
                        return isFolder
                                   ? new MultiLanguageString("ToolTipFolderOnlyOffline", typeof(FailsafeBlocksLeaf)).ToString()
                                   : new MultiLanguageString("ToolTipOnlyOffline", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                case FailsafeCompareState.OnlyOnline:
                    {
                        return new MultiLanguageString("ToolTipOnlyOnline", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                case FailsafeCompareState.SignatureDifferent:
                    {
                        return new MultiLanguageString("ToolTipSignatureDifferent", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                case FailsafeCompareState.SignatureEqual:
                    {
                        return new MultiLanguageString("ToolTipSignatureEqual", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                case FailsafeCompareState.Unknown:
                    {
                        return new MultiLanguageString("ToolTipSignatureUnknown", typeof(FailsafeBlocksLeaf)).ToString();
                    }

                default:
                    return string.Empty;
            }
        }

		/// <summary>
		/// UDT tooltips. The folder flag matters for Different, Equal and Unknown, and the folder
		/// texts for Different and Unknown come from FailsafeBlocksLeaf. SignatureDifferent and
		/// SignatureEqual have no case, so they give an empty string.
		/// </summary>
		private string GetUdtToolTip(FailsafeCompareState curState, bool isFolder)
		{
			switch (curState)
			{
				case FailsafeCompareState.Different:
					{
						return isFolder
								   ? new MultiLanguageString("ToolTipFolderDifferent", typeof(FailsafeBlocksLeaf)).ToString()
								   : new MultiLanguageString("ToolTipUdtDifferent", typeof(FailsafeUdtsLeaf)).ToString();                 
					}
				case FailsafeCompareState.Equal:
					{
						return isFolder
								   ? new MultiLanguageString("ToolTipUdtFolderEqual", typeof(FailsafeUdtsLeaf)).ToString()
								   : new MultiLanguageString("ToolTipUdtEqual", typeof(FailsafeUdtsLeaf)).ToString();
					}

				case FailsafeCompareState.OnlyOffline:
					{
						return new MultiLanguageString("ToolTipUdtOnlyOffline", typeof(FailsafeUdtsLeaf)).ToString();
					}

				case FailsafeCompareState.OnlyOnline:
					{
						return new MultiLanguageString("ToolTipUdtOnlyOnline", typeof(FailsafeUdtsLeaf)).ToString();
					}
				case FailsafeCompareState.Unknown:
					{
						return isFolder
								   ? new MultiLanguageString("ToolTipFolderDifferent", typeof(FailsafeBlocksLeaf)).ToString()
                                   : new MultiLanguageString("ToolTipUdtUnknown", typeof(FailsafeUdtsLeaf)).ToString();
					}
				default:
					return string.Empty;
			}
		}

        /// <summary>
        /// Text for debugging, with the id, the name and whether the core object is deleted.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Id:{0}, Name:{1}, IsDeleted:{2}", this.WrappedNode.UniqueID, this.Name, this.WrappedNode.CoreObject.IsDeleted);
        }
    }
}
