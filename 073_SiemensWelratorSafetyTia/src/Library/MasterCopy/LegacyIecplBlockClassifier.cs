/*
 * Narrows a wrapped block classifier to legacy offline blocks. Only core objects whose object type
 * has the legacy general block data attribute set are passed on; all others get
 * ClassifierResult.None. The other IsInDomain overloads throw NotSupportedException, so callers
 * may use only the ICoreObject overload.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using ObjectModel = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class LegacyIecplBlockClassifier : IInternalClassifier
    {
        private readonly IInternalClassifier m_BlockClassifier;
        /// <summary>
        /// This is matched by exact attribute set name against the attribute sets of the subject's
        /// object type.
        /// </summary>
        private const string LeagcyBlockTypeAttributeSet = "Siemens.Welrator.PlcLanguages.Model.IGeneralBlockData";

        public LegacyIecplBlockClassifier(IInternalClassifier mBlockClassifier)
        {
            if (mBlockClassifier == null)
            {
                throw new ArgumentNullException(nameof(mBlockClassifier));
            }
            m_BlockClassifier = mBlockClassifier;
        }

        public ClassifierResult IsInDomain(ICoreObject subject)
        {
            // For a non-legacy object the wrapped classifier is never called, so its verdict
            // cannot carry over to other kinds of object.
            if (IsLegacyIecplOfflineBlock(subject))
            {
                return m_BlockClassifier.IsInDomain(subject);
            }

            return ClassifierResult.None;
        }

        public ClassifierResult IsInDomain(IBlock subject)
        {
            throw new NotSupportedException();
        }

        public ClassifierResult IsInDomain(IIdent subject)
        {
            throw new NotSupportedException();
        }

        public ClassifierResult IsInDomain(IFLGObject subject)
        {
            throw new NotSupportedException();
        }

        public ClassifierResult IsInDomain(IBLTag subject)
        {
            throw new NotSupportedException();
        }

        public ClassifierResult IsInDomain(IOamBlock subject)
        {
            throw new NotSupportedException();
        }

        public ClassifierResult IsInDomain(ObjectModel subject)
        {
            throw new NotSupportedException();
        }

        private bool IsLegacyIecplOfflineBlock(ICoreObject subject)
        {
            // GetIndex yields -1 when the name is absent, so any index of zero or more counts as a
            // legacy block.
            return subject.GetObjectType().AttributeSets.GetIndex(LeagcyBlockTypeAttributeSet) > -1;
        }
    }
}
