/*
 * Wraps a generic folder business-logic snap-in and forwards the interface members to it. The one
 * addition is on object creation: a new folder gets var table force data created for it, unless
 * auto-creation is off or the folder's target is online target data. SetGenericSnapIn must be
 * called first, because every other member dereferences the stored snap-in, and the later Set*
 * calls go straight to it. Forwarding casts the stored snap-in to the matching interface, so that
 * snap-in must implement each of them or the cast throws.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.FolderSnapIn
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.CommonServices.ClipboardService;
	using Siemens.Automation.DomainModel;
	using Siemens.Automation.DomainServices.FolderService;
	using Siemens.Automation.DomainServices.FolderService.Meta;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.BusinessLogic;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Welrator.Lang.VatService.Internal.FolderService;
	using Siemens.Automation.Openness.State;
	using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
	using Action = Siemens.Automation.ObjectFrame.Meta.Action;

	public class VatFolderSnapIn : IFolderBusinessLogicSnapIn, IFolderBL, ICopyHook, ICoreHook, IMoveHook, ICreateHook, IDeletingHook, IClipboardSource
	{
		/// <summary>
		/// Set by SetGenericSnapIn and null until then, so any earlier call throws
		/// NullReferenceException.
		/// </summary>
		private IFolderBusinessLogicSnapIn m_GenericFolderSnapIn;
        private bool m_AutoCreateObjects;

		/// <summary>
		/// Set by the factory from the engineering state. It is false while in import mode, so
		/// folders created during an import get no automatic force data.
		/// </summary>
		public bool AutoCreateObjects
		{
			get { return m_AutoCreateObjects; }
			set { m_AutoCreateObjects = value; }
		}

		#region Implements IFolderBusinessLogicSnapIn

		/// <summary>
		/// Must be the first call on this object, since the instance stored here is the target of
		/// every forwarding member below.
		/// </summary>
		void IFolderBusinessLogicSnapIn.SetGenericSnapIn(IFolderBusinessLogicSnapIn genericSnapIn)
		{
			m_GenericFolderSnapIn = genericSnapIn;
		}

		void IFolderBusinessLogicSnapIn.SetFolderService(IFolderService folderService)
		{
			m_GenericFolderSnapIn.SetFolderService(folderService);
		}

		void IFolderBusinessLogicSnapIn.SetFolderAttributes(IFolderAttributes folderAttributes)
		{
			m_GenericFolderSnapIn.SetFolderAttributes(folderAttributes);
		}

		void IFolderBusinessLogicSnapIn.SetCoreFolderMeta(ICoreFolderMeta coreFolderMeta)
		{
			m_GenericFolderSnapIn.SetCoreFolderMeta(coreFolderMeta);
		}

		void IFolderBusinessLogicSnapIn.SetCoreAttributes(ICoreAttributes coreAttributes)
		{
			m_GenericFolderSnapIn.SetCoreAttributes(coreAttributes);
		}

		IPropertyAdapter IFolderBusinessLogicSnapIn.Icon
		{
			get { return m_GenericFolderSnapIn.Icon; }
		}

		IPropertyAdapter IFolderBusinessLogicSnapIn.Name
		{
			get { return m_GenericFolderSnapIn.Name; }
		}

		IPropertyAdapter IFolderBusinessLogicSnapIn.SortingAttribute
		{
			get { return m_GenericFolderSnapIn.SortingAttribute; }
		}

		void IFolderBusinessLogicSnapIn.OnObjectChanged(object sender, EventArgs eventArgs)
		{
			m_GenericFolderSnapIn.OnObjectChanged(sender, eventArgs);
		}

		#endregion

		#region Implements interface IFolderBL

		ICoreObject IFolderBL.CoreObject
		{
			get { return ((IFolderBL)m_GenericFolderSnapIn).CoreObject; }
			set { ((IFolderBL)m_GenericFolderSnapIn).CoreObject = value; }
		}

		#endregion

		#region Implements interface ICopyHook

		/// <summary>
		/// Copy, move and delete are passed through unchanged; only creation gets extra handling in
		/// this class.
		/// </summary>
		void ICopyHook.OnCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
		{
			((ICopyHook)m_GenericFolderSnapIn).OnCopy(action, sourceObject, targetObject, copyContext);
		}

		#endregion

		#region Implements interface IMoveHook

		void IMoveHook.OnMove(Action action, ICoreObject moveObject, ICopyContext copyContext)
		{
			((IMoveHook)m_GenericFolderSnapIn).OnMove(action, moveObject, copyContext);
		}

		#endregion

		#region Implements interface ICreateHook

		/// <summary>
		/// The generic snap-in handles creation first, so its own setup is done before force data
		/// is added. A null object is rejected before any forwarding.
		/// </summary>
		void ICreateHook.OnCreate(ICoreObject createdObject, object customInitializer)
		{
			if (createdObject == null)
			{
				throw new ArgumentNullException("createdObject");
			}

			((ICreateHook)m_GenericFolderSnapIn).OnCreate(createdObject, customInitializer);

			// False during import, in which case creation ends after the generic handling.
			if (!m_AutoCreateObjects)
			{
				return;
			}

			// The created object's context must be an IDlc, or the cast throws
			// InvalidCastException. Its working context is what the force data factory needs.
			var dlc = (IDlc)createdObject.Context;
			var workingContext = dlc.WorkingContext;
			// A folder with no target falls through to force data creation. Only a target whose
			// type passes the IsTypeOf check against the OnlineTargetData type, looked up by full
			// name in the target's own meta model, stops it.
			var target = createdObject.GetTarget();
			if (target != null)
			{
				if (target.GetObjectType().IsTypeOf(target.Context.Meta.GetObjectType(OnlineTargetData.FullName)))
				{
					return;
				}
			}

			// Reached when auto-creation is on and the target is missing or is not online target
			// data.
			CreateVarTableForceData(workingContext, createdObject);
		}

		#endregion

		#region Implements interface IDeletingHook

		void IDeletingHook.OnDeleting(ICoreObject objectToDelete, IDeleteContext deleteContext)
		{
			((IDeletingHook)m_GenericFolderSnapIn).OnDeleting(objectToDelete, deleteContext);
		}

		#endregion

		#region Implements interface IClipboardSource

		bool IClipboardSource.CanCopy
		{
			get { return ((IClipboardSource)m_GenericFolderSnapIn).CanCopy; }
		}

		bool IClipboardSource.CanCut
		{
			get { return ((IClipboardSource)m_GenericFolderSnapIn).CanCut; }
		}

		DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
		{
			return ((IClipboardSource)m_GenericFolderSnapIn).DoBeginDrag(formatterCache);
		}

		void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
		{
			((IClipboardSource)m_GenericFolderSnapIn).ProvideCopyData(formatterCache, byRef);
		}

		void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
		{
			((IClipboardSource)m_GenericFolderSnapIn).ProvideCutData(formatterCache, byRef);
		}

		#endregion

		#region Implements IFolder

		void IFolder.CreateAutomaticFolders()
		{
			((IFolder)m_GenericFolderSnapIn).CreateAutomaticFolders();
		}

		string IFolder.Description
		{
			get { return ((IFolder)m_GenericFolderSnapIn).Description; }
		}

		bool IFolder.IsSystemfolder
		{
			get { return ((IFolder)m_GenericFolderSnapIn).IsSystemfolder; }
		}

		#endregion

		#region IBrowsableExtender members

		/// <summary>
		/// Relation browsing is forwarded unchanged, so this snap-in adds no related objects of its
		/// own.
		/// </summary>
		IBrowsableCollection IBrowsableExtender.GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return ((IBrowsableExtender)m_GenericFolderSnapIn).GetRelatedObjects(relationName, filter, sorter, preloadAttributes, collectionBehavior);
		}

		#endregion

		#region IPropertyContainerExtender members

		/// <summary>
		/// Handlers subscribe directly to the generic snap-in's event, and this wrapper never
		/// raises it itself.
		/// </summary>
		event EventHandler IPropertyContainerExtender.ObjectChanged
		{
			add { ((IPropertyContainerExtender)m_GenericFolderSnapIn).ObjectChanged += value; }
			remove { ((IPropertyContainerExtender)m_GenericFolderSnapIn).ObjectChanged -= value; }
		}

		IList<string> IPropertyContainerExtender.Properties
		{
			get { return ((IPropertyContainerExtender)m_GenericFolderSnapIn).Properties; }
		}

		IPropertyAdapter IPropertyContainerExtender.this[string name]
		{
			get { return ((IPropertyContainerExtender)m_GenericFolderSnapIn)[name]; }
		}

		#endregion

		#region IServiceProvider members

		object IServiceProvider.GetService(Type serviceType)
		{
			return ((IServiceProvider)m_GenericFolderSnapIn).GetService(serviceType);
		}

		#endregion

		#region Private 

		/// <summary>
		/// Returns silently when either argument is null. Otherwise a new VatCoreObjectFactory
		/// bound to the working context creates the force data under the folder.
		/// </summary>
		private static void CreateVarTableForceData(IWorkingContext workingContext, ICoreObject folder)
		{
			if (workingContext == null)
			{
				return;
			}

			if (folder == null)
			{
				return;
			}

			var coreObjectFactory = new VatCoreObjectFactory(workingContext);

			coreObjectFactory.CreateVarTableForceData(folder);
		}

		#endregion
	}
}
