namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures {
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Events;
    using Siemens.Welrator.Hwcn.Itf;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Program-level cross reference queries over idents: usages, existence checks and change
    /// tracking.
    /// </summary>
    public interface IIdentManagerProgramXRef {
        IEnumerable<ICoreObject> DetermineUsagesOfBlock( ICoreObject sourceCoreObject );
        IEnumerable<ICoreObject> DetermineUsagesOfInstructionProxy( ICoreObject sourceCoreObject );
        IEnumerable<ICoreObject> DetermineUsagesOfPlcTagConstant( ICoreObject sourceCoreObject );
        IEnumerable<ICoreObject> DetermineUsagesOfPlcTag( ICoreObject sourceCoreObject );

        /// <summary>
        /// The overload with userTypeInfos also takes the user type infos into account when looking
        /// for usages.
        /// </summary>
        bool PlcTagHasUsages( ICoreObject tag );
        bool PlcTagHasUsages( ICoreObject tag, IEnumerable<String> userTypeInfos );

        bool PlcConstantHasUsages( ICoreObject constant );
        bool PlcConstantHasUsages( ICoreObject constant, IEnumerable<String> userTypeInfos );

        /// <summary>
        /// Follows the Try pattern: returns false when the event cannot be mapped to a context
        /// object; contextObject is then not meaningful.
        /// </summary>
        bool TryGetContextObjectAfterIdentLinkChange( CoreObjectEventArgs eventArgs, out ICoreObject contextObject );
        // The checsum calculation of FunctionBlocks does include blocks indirectly accessing tags within structures e.g.through interfaces.
        // Parameter structurePathElementNames provides information about paths representing accessed elements within accessed tags.
        // Optionally the tag entry is also representing a structured tag, e.g. S7-1500 symbolic access - Old Style
        bool AreBlocksUsingTagHavingKindChangedAfterTimestamp(
         ICoreObject tagCoreObject,
         IEnumerable<CrossRefAccessKind> kinds,
         DateTime checkForBlocksChangedAfter,
         Tuple<string, int[]>[] considerStructuredTagAccessesWithThisTagPathElements);

        /// <summary>
        /// Each tuple pairs a path element name with index values used to narrow structured tag
        /// accesses.
        /// </summary>
        IEnumerable<ICoreObject> GetBlocksUsingTagHavingKind(
            ICoreObject tagCoreObject,
            IEnumerable<CrossRefAccessKind> kinds,
            Tuple<string, int[]>[] considerStructuredTagAccessesWithThisPathElements);

        IEnumerable<ICoreObject> GetAllBlocksUsingDatablock(ICoreObject db);
        /// <summary>
        /// Returns an array, so the result is fully evaluated at return.
        /// </summary>
        ICoreObject[] GetAllUnreferencedIDBOfLibElements( VELVOTROInfo plc );
    }
}
