using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// interface for some members that are necessary for the nunit test of additional test project
    /// </summary>
    internal interface IDebugUnitInformationCreatorForNUnit
    {
        #region interface properties
        /// <summary>
        /// returns all debug information elements
        /// </summary>
        ICollection<IDebugInformationCollectionKeyProvider> DIElements { get; }

        /// <summary>
        /// the cache for ident datas that can not be store on network level
        /// </summary>
        IDebugBlockIdentCache DebugBlockIdentCache { get; }

        /// <summary>
        /// the tree for the garantee of left right precedency of the binary tree
        /// </summary>
        IDebugInformationTree DebugInformationTree { get; }
        #endregion

        #region interface methods
        /// <summary>
        /// for every debug information element calc and store the language specific plus tooltip
        /// </summary>
        void CollectDIElementsFromElementsForLanguageConvert();

        ///<summary>
        /// creates a new debug information manager for this framework version
        ///</summary>
        IDebugInformationManager GetNewDebugInformationManager();
        #endregion
    }
}
