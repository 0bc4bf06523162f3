/*
 * Acts as a folder business-logic snap-in that forwards nearly every interface member to a generic
 * snap-in passed in through SetGenericSnapIn. Every forwarding member dereferences that field, so
 * SetGenericSnapIn has to be called before any setter, hook or property. Clipboard copy and cut
 * first let each IFolderHookFactory resolved from the working context add its data, then the
 * generic snap-in adds its own. The delete check adds an offline test in Openness mode before
 * handing the decision to the generic snap-in.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.ClipboardService;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices.FolderService;
    using Siemens.Automation.DomainServices.FolderService.Meta;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;

    using Action = Siemens.Automation.ObjectFrame.Meta.Action;

    public class UserSubfolderFolderBLObject : IFolderBusinessLogicSnapIn, ICopyHook, IMoveHook, ICreateHook, IDeletingHook, IClipboardSource, ICanDeleteHook
    {
        /// <summary>
        /// Used only to resolve IFolderHookFactory instances and to ask whether Openness mode is
        /// active.
        /// </summary>
        private IWorkingContext workingContext;
        /// <summary>
        /// The delegation target; it stays null until SetGenericSnapIn runs.
        /// </summary>
        private IFolderBusinessLogicSnapIn genericSnapIn;

        internal UserSubfolderFolderBLObject(IWorkingContext workingContext)
        {
            this.workingContext = workingContext;
        }

        /// <summary>
        /// This must be the first call, since the following Set* methods forward to the snap-in
        /// stored here.
        /// </summary>
        void IFolderBusinessLogicSnapIn.SetGenericSnapIn(IFolderBusinessLogicSnapIn folderBusinessLogicSnap)
        {
            this.genericSnapIn = folderBusinessLogicSnap;
        }

        /// <summary>
        /// If SetGenericSnapIn has not run yet, this forwarding call fails with a
        /// NullReferenceException.
        /// </summary>
        void IFolderBusinessLogicSnapIn.SetFolderService(IFolderService folderService)
        {
            this.genericSnapIn.SetFolderService(folderService);
        }

        void IFolderBusinessLogicSnapIn.SetCoreFolderMeta(ICoreFolderMeta coreFolderMeta)
        {
            this.genericSnapIn.SetCoreFolderMeta(coreFolderMeta);
        }

        void IFolderBusinessLogicSnapIn.SetCoreAttributes(ICoreAttributes coreAttributes)
        {
            this.genericSnapIn.SetCoreAttributes(coreAttributes);
        }

        void IFolderBusinessLogicSnapIn.SetFolderAttributes(IFolderAttributes folderAttributes)
        {
            this.genericSnapIn.SetFolderAttributes(folderAttributes);
        }

        IPropertyAdapter IFolderBusinessLogicSnapIn.Icon => this.genericSnapIn.Icon;

        IPropertyAdapter IFolderBusinessLogicSnapIn.SortingAttribute => this.genericSnapIn.SortingAttribute;

        IPropertyAdapter IFolderBusinessLogicSnapIn.Name => this.genericSnapIn.Name;

        void IFolderBusinessLogicSnapIn.OnObjectChanged(object sender, EventArgs eventArgs)
        {
            this.genericSnapIn.OnObjectChanged(sender, eventArgs);
        }

        /// <summary>
        /// The core object lives on the generic snap-in, so the hook factories below receive the
        /// same object that getter returns.
        /// </summary>
        ICoreObject IFolderBL.CoreObject { get => ((IFolderBL)this.genericSnapIn).CoreObject; set => ((IFolderBL)this.genericSnapIn).CoreObject = value; }

        void ICopyHook.OnCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            ((ICopyHook)this.genericSnapIn).OnCopy(action, sourceObject, targetObject, copyContext);
        }

        void IMoveHook.OnMove(Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            ((IMoveHook)this.genericSnapIn).OnMove(action, moveObject, copyContext);
        }

        void ICreateHook.OnCreate(ICoreObject createdObject, object customInitializer)
        {
            ((ICreateHook)this.genericSnapIn).OnCreate(createdObject, customInitializer);
        }

        void IDeletingHook.OnDeleting(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
            ((IDeletingHook)this.genericSnapIn).OnDeleting(objectToDelete, deleteContext);
        }

        bool IClipboardSource.CanCut => ((IClipboardSource)this.genericSnapIn).CanCut;

        bool IClipboardSource.CanCopy => ((IClipboardSource)this.genericSnapIn).CanCopy;

        /// <summary>
        /// Each factory builds a copy hook for the folder's core object and writes into the same
        /// formatter cache, before the generic snap-in adds its own copy data.
        /// </summary>
        void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {
            // With no registered factories the loop does nothing and only the generic snap-in
            // provides data.
            var copyHookFactories = workingContext.DlcResolver.GetAll<IFolderHookFactory>();
            foreach (var copyHookFactory in copyHookFactories)
            {
                ((IClipboardSource)copyHookFactory.CreateCopyHook(((IFolderBL)genericSnapIn).CoreObject)).ProvideCopyData(formatterCache, byRef);
            }

            ((IClipboardSource)this.genericSnapIn).ProvideCopyData(formatterCache, byRef);
        }

        /// <summary>
        /// Mirrors ProvideCopyData but asks each factory for a cut hook, so factory cut data
        /// precedes the generic cut data.
        /// </summary>
        void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
        {
            var copyHookFactories = workingContext.DlcResolver.GetAll<IFolderHookFactory>();
            foreach (var copyHookFactory in copyHookFactories)
            {
                ((IClipboardSource)copyHookFactory.CreateCutHook(((IFolderBL)genericSnapIn).CoreObject)).ProvideCutData(formatterCache, byRef);
            }

            ((IClipboardSource)this.genericSnapIn).ProvideCutData(formatterCache, byRef);
        }

        System.Windows.Forms.DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
        {
            return ((IClipboardSource)this.genericSnapIn).DoBeginDrag(formatterCache);
        }

        string IFolder.Description => ((IFolder)this.genericSnapIn).Description;

        void IFolder.CreateAutomaticFolders()
        {
            ((IFolder)this.genericSnapIn).CreateAutomaticFolders();
        }

        bool IFolder.IsSystemfolder => ((IFolder)this.genericSnapIn).IsSystemfolder;

        IBrowsableCollection IBrowsableExtender.GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return ((IBrowsableExtender)this.genericSnapIn).GetRelatedObjects(relationName, filter, sorter, preloadAttributes, collectionBehavior);
        }

        IPropertyAdapter IPropertyContainerExtender.this[string name] => ((IPropertyContainerExtender)this.genericSnapIn)[name];

        IList<string> IPropertyContainerExtender.Properties => ((IPropertyContainerExtender)this.genericSnapIn).Properties;

        public event EventHandler ObjectChanged;

        object IServiceProvider.GetService(Type serviceType)
        {
            return ((IServiceProvider)genericSnapIn).GetService(serviceType);
        }

        /// <summary>
        /// The context is required up front because it is used for the UI-update test and passed on
        /// to the generic snap-in.
        /// </summary>
        bool ICanDeleteHook.OnCanDelete(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
            if (deleteContext == null)
            {
                throw new ArgumentNullException(nameof(deleteContext));
            }

            // The Openness offline check is left out while a UI command is only updating its
            // state, so those queries never reach the throwing path.
            if (!deleteContext.IsCalledFromUpdateUICommand())
            {
                if (OpnsStaticHelper.IsOpennessModeActive(workingContext))
                {
                    // If this throws, the generic snap-in is never consulted for this call.
                    OpnsStaticHelper.CheckOfflineAndThrowException(objectToDelete);
                }
            }

            // The generic snap-in decides the result. The null-forgiving operator only affects
            // nullability analysis, and the cast throws if the generic snap-in does not implement
            // ICanDeleteHook.
            return ((ICanDeleteHook)(genericSnapIn as IFolderBusinessLogicSnapIn)!).OnCanDelete(objectToDelete, deleteContext);
        }
    }
}
