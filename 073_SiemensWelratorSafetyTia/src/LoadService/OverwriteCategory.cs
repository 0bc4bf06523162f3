#region Using directives
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface;
#endregion

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// This class handles the overwrite of blocks with the downloader.
    /// </summary>
    internal class OverwriteCategory : CategoryBase, IOverwriteCategory
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loadServiceData">Contains all required data for the download.</param>
        /// <param name="loadMessageGenerator">Used to generate the Messages in the Download</param>
        /// <param name="downloadFactory">Factory to create different objects used in the load process.</param>
        /// <param name="fBasicBlockLogic">Used to request branches depended from the basic compatibility.</param>
        public OverwriteCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator, 
            ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBasicBlockLogic) 
            : base(loadServiceData, loadMessageGenerator, downloadFactory, fBasicBlockLogic)
        {
        }

        #endregion

        protected override S7DownloadInstructionLoadBehaviorType LoadBehavior
        {
            get
            {
                // This behavior is the only point where the overwrite category differs from the
                // delete and load categories in the shared CategoryBase flow.
                return S7DownloadInstructionLoadBehaviorType.Overwrite;
            }
        }

        #region Public methods
        
        public override void Create(IList<DownloadBlockDefinition> fOverwriteBlockDefinitions)
        {
            // An empty list skips both the overwrite instructions and the user message. A null
            // list throws on Count.
            if (fOverwriteBlockDefinitions.Count > 0)
            {
                // The instructions are added to the download description first, then the message
                // is generated from the same list.
                AddLoadInstructionsToDownloadDescription(fOverwriteBlockDefinitions);
                LoadMessageGenerator.Generate("SubCategoryOverwriteFailsafeBlocks",
                            "FailsafeBlockOverwrite", LoadServiceData.DownloadType, fOverwriteBlockDefinitions);
            }
        }
        
        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            // A new overwrite creator is built from the current LoadServiceData on each call, so
            // repeated calls never reuse earlier results.
            return m_DownloadServiceBlFactory.CreateOverwriteMessagesCreator(LoadServiceData).RetrieveBlockCreationData();
        }
        
        /// <summary>
        /// Starts as false. Only this class or CategoryBase can set it.
        /// </summary>
        public override bool LoadInstructionsAvailable
        {
            get;
            protected set;
        }

        #endregion
    }
}
