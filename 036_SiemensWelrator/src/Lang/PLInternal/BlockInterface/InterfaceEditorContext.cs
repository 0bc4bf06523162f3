/*
 * Bundles the block, open-mode provider and working context that an interface editor grid works
 * with, and acts as both the grid's filter condition and its service provider. SetFilterCondition
 * hands this object to the grid under a fixed data service id, then refreshes on request.
 * GetService answers ICommandTarget requests from StandardCommandHandler and forwards every other
 * type to the block's core services. GetSessionStateString turns a selection into the selected
 * member's id text.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.FwData;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface 
{
    public class InterfaceEditorContext : IServiceProvider
    {
        public ICoreObject Block { get; private set; }
        public IOpenModeProvider OpenModeProvider { get; private set; }
        /// <summary>
        /// Set once by the constructor, so the filter call and the refresh in SetFilterCondition
        /// always address the same grid data service.
        /// </summary>
        public string DomainGridDataServiceId { get; private set; }

        /// <summary>
        /// Returned by GetService for ICommandTarget requests, and null there until a caller
        /// assigns it.
        /// </summary>
        public ICommandTarget StandardCommandHandler { get; set; }
        public bool DefaultExpandMode { get; set; }
        public IWorkingContext WorkingContext { get; set; }
        
        public const string ResourceAssembly = "Siemens.Simatic.Lang.BlockInterface";
        public const string Resource = "Siemens.Simatic.Lang.BlockInterface.Resources.DataBinding";

        public InterfaceEditorContext(ICoreObject block, IOpenModeProvider openModeProvider, IWorkingContext workingContext)
        {
            Block                   = block;
            OpenModeProvider        = openModeProvider;
            DomainGridDataServiceId = "BlockInterface.InterfaceDeclarationViewFactory";
            WorkingContext          = workingContext;
        }

        /// <summary>
        /// With refreshData false, the grid keeps its current rows until it is refreshed by some
        /// other call.
        /// </summary>
        public void SetFilterCondition(IDomainGrid grid, bool refreshData)
        {
            if (grid == null)
                throw new ArgumentNullException("grid");

            // set filter condition
            grid.SetFilterCondition(DomainGridDataServiceId, this);

            // initialize grid (update the grid data according to the current filter condition
            if (refreshData)
                grid.RefreshData(DomainGridDataServiceId);
        }
        
        /// <summary>
        /// Returns a string which contains the interface editor session state.
        /// For example: selected node id.
        /// </summary>
        public static string GetSessionStateString(ISelectionProvider selection)
        {
            // A null selection short-circuits to null, and so does a primary selection that offers
            // no IMember.
            IMember selectedMember = selection?.PrimarySelection.GetService<IMember>();

            return selectedMember != null ? selectedMember.MemberID.ToString() : null;
        }

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Checked before the block is asked, so the assigned handler takes precedence for this
            // service type.
            if (serviceType == typeof (ICommandTarget))
                return StandardCommandHandler;

            return Block.GetCoreService(serviceType);
        }

        #endregion
    }

}
