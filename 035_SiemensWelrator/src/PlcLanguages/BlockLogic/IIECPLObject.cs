using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface representing a code block.
    /// </summary>
    [PublicUse]
    public interface IIECPLObject : IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess
    {
        /// <summary>
        /// Gets the name of the block.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the block type.
        /// </summary>
        BlockClass Blocktype { get; }

        /// <summary>
        /// Gets the subtype of the block.
        /// </summary>
        string Subtype { get; }

        /// <summary>
        /// Gets the number of the block.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the block number is assigned automatically.
        /// </summary>
        bool AutoNumber { get; set; }

        /// <summary>
        /// Gets the runtime id of the block.
        /// </summary>
        Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RId { get; }

        /// <summary>
        /// Gets the software type of the block.
        /// </summary>
        ISplSwType SwType { get; }

        /// <summary>
        /// Gets the creation id of the block.
        /// </summary>
        long CreationID { get; }

        /// <summary>
        /// Gets the kind of the block.
        /// </summary>
        Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind Kind { get; }

        /// <summary>
        /// Gets the state of the block.
        /// </summary>
        IObjectState ObjectState { get; }

        /// <summary>
        /// Gets a value indicating whether the block allows only symbolic access.
        /// </summary>
        bool OnlySymbolicAccess { get; }

        /// <summary>
        /// Gets the block header.
        /// </summary>
        IBlockHeader Header { get; }

        /// <summary>
        /// Gets the build info of the block.
        /// </summary>
        Siemens.Welrator.Lang.Blocks.DOLExternal.IBuildInfo BuildInfo { get; }

        /// <summary>
        /// Gets or sets what of the block needs compiling (its compile artifacts).
        /// </summary>
        Siemens.Welrator.Lang.Model.Blocks.CompileNeededFor CompileState { get; set; }

        /// <summary>
        /// Gets or sets the code page.
        /// </summary>
        string CodePage { get; set; }

        /// <summary>
        /// Gets a value indicating whether the block is know-how protected.
        /// </summary>
        bool IsKnowHowProtected { get; }

        /// <summary>
        /// Gets a value indicating whether the block is write protected.
        /// </summary>
        bool IsWriteProtected { get; }

        /// <summary>
        /// Gets a value indicating whether the block is read only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the syntactical text of the block.
        /// </summary>
        string SyntacticalText { get; }

        /// <summary>
        /// Gets or sets the current change state.
        /// </summary>
        Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState CurrentChangeState { get; set; }

        /// <summary>
        /// Gets a value indicating whether the block is consistent.
        /// </summary>
        [Obsolete("Will be removed in V16. Please use BuildInfo.IsConsistent instead")]
        bool IsConsistent { get; }

        /// <summary>
        /// Gets or sets the make responsibility.
        /// </summary>
        [Obsolete("Will be removed in V16. Please use BuildInfo.MakeResponsibility instead")]
        string MakeResponsibility { get; set; }

        /// <summary>
        /// Gets the time stamps of the block.
        /// </summary>
        IIECPLTimeStamps TimeStamps { get; }

        /// <summary>
        /// Gets the ident manager of the block.
        /// </summary>
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal IdentManager { get; }

        /// <summary>
        /// Gets the block interface.
        /// </summary>
        Siemens.Welrator.PlcLanguages.Public.BlockInterface.IBLBlockInterface BlockInterface { get; }

        /// <summary>
        /// Gets the loadable binary.
        /// </summary>
        IBaseLoadableBinary LoadableBinary { get; }

        /// <summary>
        /// Gets a value indicating whether the block has a loadable binary.
        /// </summary>
        bool HasLoadableBinary { get; }

        /// <summary>
        /// Gets the unit code element.
        /// </summary>
        Siemens.Welrator.Lang.ProgUnit.DOLExternal.ISwUnitCodeElement UnitCodeElement { get; }

        /// <summary>
        /// Gets the instance data blocks.
        /// </summary>
        IEnumerable<IDataBlock> InstanceDBs { get; }

        /// <summary>
        /// Gets the type library info.
        /// </summary>
        ITypeLibraryInfo TypeLibraryInfo { get; }

        /// <summary>
        /// Gets a value indicating whether the block is a locked instance of a library user type.
        /// </summary>
        bool IsLockedInstanceOfLibraryUserType { get; }

        /// <summary>
        /// Gets the display version of the library type.
        /// </summary>
        string LibraryTypeDisplayVersion { get; }

        /// <summary>
        /// Gets the state of the library type.
        /// </summary>
        CoreLibObjectState LibraryTypeState { get; }

        /// <summary>
        /// Gets the PLC library info.
        /// </summary>
        VelvoTroLibraryInfo PlcLibraryInfo { get; }

        /// <summary>
        /// Gets a value indicating whether the block is a system block.
        /// </summary>
        bool IsSystem { get; }

        /// <summary>
        /// Sets the entity name.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        void SetEntityName(string entityName);

        /// <summary>
        /// Sets the block number.
        /// </summary>
        /// <param name="number">The number.</param>
        void SetNumber(int number);

        /// <summary>
        /// Gets the work memory length.
        /// </summary>
        /// <returns>The length.</returns>
        long GetWorkMemoryLength();

        /// <summary>
        /// Gets the load memory length.
        /// </summary>
        /// <returns>The length.</returns>
        long GetLoadMemoryLength();

        /// <summary>
        /// Gets the retentive memory length.
        /// </summary>
        /// <returns>The length.</returns>
        long GetRetentiveMemoryLength();

        /// <summary>
        /// Refreshes the library type conformance.
        /// </summary>
        void RefreshLibraryTypeConformance();

        /// <summary>
        /// Creates an instance data block.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="symbolicAccessOnly">Whether only symbolic access is allowed.</param>
        /// <param name="number">The number.</param>
        /// <param name="creationFolder">The folder to create the data block in.</param>
        /// <returns>The created data block.</returns>
        IDataBlock CreateInstanceDB(string name = null, bool symbolicAccessOnly = true, int number = -1, ICoreObject creationFolder = null);

        /// <summary>
        /// Deletes the block.
        /// </summary>
        void Delete();
    }
}
