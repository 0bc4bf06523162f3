using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    #region CallPathSelectionChanged
    /// <summary>
    /// Delegate used for the CallPathSelectionChanged event.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="args">Call path arguments such as callee block, nesting level and call line number.</param>
    [PublicUse]
    public delegate void CallPathSelectionChanged(object sender, CallPathArguments args);
    #endregion

    #region XrefInformationService
    /// <summary>
    /// Provides "used by" and "users" service functions for all supported references of a block. 
    /// Examples of such functions:
    /// 1) Call Structure
    /// 2) Utilization: Instance Data Blocks, Blocks, Tags
    /// 3) Utilization: Where Used (Tags)
    /// </summary>
    [PublicUse]
    public interface IXRefInformation
    {
        /// <summary>
        /// Initializes instance as a CallPath grid object.
        /// </summary>
        /// <param name="codeBlock">Code-block use as entry location.</param>
        /// <param name="hierarchyDepth">Number of cycles back to use during the grid building.</param>
        /// <returns>IGridLayoutContentText grid instance.</returns>
        object InitCallPathGrid(ICodeBlock codeBlock, int hierarchyDepth);

        /// <summary>
        /// Event that occurs on selection changed within a call path grid.
        /// </summary>
        event CallPathSelectionChanged CallPathSelectionChanged;

        /// <summary>
        /// Gets all instance data blocks from a PouProgram instance.
        /// For a non PouProgram instance the list will be empty.
        /// </summary>
        /// <param name="parent">The instance of the PouProgram.</param>
        /// <returns>Data blocks as a list.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Nesting types is allowed at this place.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Although this is actually a property get, we want to use the method here because we support it's generalization (e.g. in other interfaces). This means that we avoid a mix of methods and properties on the same interface.")]
        IList<ICoreObject> GetInstanceDBs(ICoreObject parent);

        /// <summary>
        /// Gets all used Blocks called by the instance.
        /// </summary>
        /// <param name="refObject">The block object.(e.g. segment instance)</param>
        /// <param name="type">Core semantic block type of the block</param>
        /// <param name="inInterface">Specifies whether the references refObject is declared in the interface of the block refObject.
        /// If this parameter is false, RefObject is referenced from the block body.</param>
        /// <returns>
        /// The Blocks as a list. If no Blocks were found, empty list is returned.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Nesting types is allowed at this place.")]
        IList<ICoreObject> GetBlocksUsedBy(ICoreObject refObject, BlockClass type, bool inInterface);

        /// <summary>
        /// Gets all Blocks using a special Block.
        /// </summary>
        /// <param name="refObject">Referenced object.</param>
        /// <param name="type">Block type.</param>
        /// <param name="inInterface">Interface.</param>
        /// <returns>The Blocks as a list. If not found empty list.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Nesting types is allowed at this place.")]
        IList<ICoreObject> GetBlockUsers(ICoreObject refObject, BlockClass type, bool inInterface);

        // Tag Service

        /// <summary>
        /// Gets the tags used by the specified code-block instance.
        /// </summary>
        /// <param name="refObject">The object.</param>
        /// <returns>IList(ICoreObject).</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Nesting generic types is allowed.")]
        IList<ICoreObject> GetTagsUsedBy(ICoreObject refObject);

        /// <summary>
        /// Gets the users of the specified tag instance.
        /// </summary>
        /// <param name="refObject">The tags.</param>
        /// <returns>Users list.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Nesting generic types is allowed.")]
        IList<ICoreObject> GetTagUsers(ICoreObject refObject);

        /// <summary>
        /// Gets an IDB for location.
        /// See External Source Freeze coverage in the Analize code-block project
        /// for the first implementation.
        /// </summary>
        /// <param name="caller">The calling code-block.</param>
        /// <param name="callee">The called code-block.</param>
        /// <param name="netId">The network Id, surrounding the call.</param>
        /// <param name="uId">The instance's Uid.</param>
        ICoreObject GetIdbForLocation(ICoreObject caller, ICoreObject callee, int netId, int uId);
    }
    #endregion
}
