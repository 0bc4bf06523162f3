/*
 * Holds identities registered for blocks about to be created and hands each one out once, when the
 * block is classified. RegisterBlockForCreation stores the pair and ClassifyBlock returns and
 * removes it. A second lookup for the same block, or a lookup for an unregistered block, returns
 * null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService.Upload
{
    internal class UploadBlockClassificationHandler : AbstractDlc, IUploadBlockClassificationHandler, IFBlockCreationClassificationHandler
    {
        private readonly IDictionary<ICoreObject, FBlockExtensions.FBlockIdentity> m_RegisterBlocks = new Dictionary<ICoreObject, FBlockExtensions.FBlockIdentity>();

        /// <summary>
        /// The constructor is private, so no code outside this class can create an instance with
        /// new.
        /// </summary>
        private UploadBlockClassificationHandler() 
        { }
        
        public FBlockExtensions.FBlockIdentity ClassifyBlock(ICoreObject block)
        {
            if (block == null) throw new ArgumentNullException(nameof(block));
            FBlockExtensions.FBlockIdentity fBlockIdentity;

            if (m_RegisterBlocks.TryGetValue(block, out fBlockIdentity))
            {
                m_RegisterBlocks.Remove(block);
                return fBlockIdentity;
            }

            return null;
        }

        public void SetAdditionalInformation(ICoreObject block)
        {
            // no implementation required on this type of DL
        }

        public void RegisterBlockForCreation(ICoreObject coreObject, FBlockExtensions.FBlockIdentity fBlockIdentity)
        {
            // Dictionary.Add throws if the block is already registered and not yet classified.
            m_RegisterBlocks.Add(coreObject, fBlockIdentity);
        }
    }
}
