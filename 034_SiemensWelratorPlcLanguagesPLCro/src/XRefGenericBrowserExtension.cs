/*
 * Plugs a cross-reference relation into the generic browser for controller targets. The framework
 * calls Attach first to store the working context, and every later folder service lookup reads
 * that context. GetChildren resolves the parent's controller target and checks that exactly one
 * relation name was given. It answers only the relation
 * "PlcLanguages.PLCrossRef.ProgramInfoFolderRelation" on a target where IECPL is enabled, by
 * returning the single virtual folder that the folder service supplies. Other requests get an
 * empty collection or an exception.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLCrossRef;

using Siemens.Automation.FrameApplication.ObjectManagement;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// This class supplies a new relation to PLCrossRef for the Generic Browser virtual folders.
  /// </summary>
    internal class XRefGenericBrowserExtension
        : IDlc,
          IGenericBrowserBrowsingExtension
    {
        /// <summary>
        /// Set only by Attach; FolderService dereferences it, so browsing requires Attach to have
        /// run first.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        #region virtual folders

        IFolderService FolderService
        {
            get
            {
                // The DLC is loaded through the DLC manager on every access, and the property
                // yields null if the loaded object does not implement IFolderService.
                IDlc folderSercice = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService") as IDlc;
                return folderSercice as IFolderService;      
            }
        }

        #endregion

    #region IDlc Members

        public IWorkingContext WorkingContext
    {
      get { return m_WorkingContext; }
    }

    public void PostAttach()
    {
    }

    public bool Attach(IWorkingContext workingContext)
    {
      m_WorkingContext = workingContext;
      return true;
    }

    public IDlc Clone(IWorkingContext workingContext)
    {
      return null;
    }

    public void PreDetach()
    {
    }

    public void Detach()
    {
    }

    public PreDetachResults CanUnload
    {
      get { return PreDetachResults.CanUnloadWithoutDirtyCheck; }
    }

    public string ClassName
    {
      get
      {
        return GetType().FullName;
      }
    }

    #endregion

    #region IGenericBrowserBrowsingExtension members

    /// <summary>
    /// Contributes no extra children: the caller's collection is handed back unchanged.
    /// </summary>
    IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(
        IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
        IBrowsableCollection targetCollection)
    {
        return targetCollection;
    }

    IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }

        if (relationNames == null)
        {
            throw new ArgumentNullException("relationNames");
        }

        // Parents with no controller target, and online targets, get an empty collection that
        // keeps the caller's collection behavior.
        ICoreObject unboundTarget = IecplUtilitiesFacade.Instance.GetControllerTarget(parent);

        if (unboundTarget == null || unboundTarget.IsTypeOf(OnlineControllerTargetData.FullName))
        {
            return new BrowsableCollection(collectionBehavior);
        }

        // Anything that is not a controller target at this point is treated as invalid input.
        if (!unboundTarget.IsTypeOf(ControllerTargetData.FullName))
        {
            throw new System.IO.InvalidDataException("Expected controller target instance as parent");
        }

        if (relationNames.Rank != 1)
        {
            throw new NotSupportedException("XREF extension does not support multiple relations");
        }

        // Exactly one relation name is accepted: an empty array or two names both throw, which
        // matches SupportsMultiRelationQuery returning false.
        if (relationNames.Length != 1)
        {
            throw new NotSupportedException("XREF extension does not support multiple relations");
        }

        // For any other relation, or when IECPL is disabled for the target, an empty collection is
        // returned; unlike the online case, it is built without collectionBehavior.
        if (!InternalUtilities.IsIECPLDisabled(unboundTarget) &&
            relationNames[0] == "PlcLanguages.PLCrossRef.ProgramInfoFolderRelation")
        {
            IBrowsable[] result = FolderService.GetVirtualFolders((IBrowsable)unboundTarget, relationNames[0]);
            // The folder service must return exactly one folder: null, zero or several folders all
            // throw.
            if (result != null && result.Length == 1)
            {
                return new BrowsableCollection(result);
            }
            else
            {
                throw new InvalidOperationException("Expected to get virtual folder 'Program information'");
            }
        }
        else
        {
            return new BrowsableCollection();
        }
    }

        /// <summary>
        /// We do not support multi relation query since it is not obvious how the extension can suggest complex relations
        /// </summary>
        bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
        {
            get { return false; }
        }
    #endregion

  }
}
