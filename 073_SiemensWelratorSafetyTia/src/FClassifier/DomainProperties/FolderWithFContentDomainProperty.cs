using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// ObjectFrame does only handle file level access rights and block attributes,
    /// and not folder level access rights or block attribut inheritance.
    /// 
    /// We need to expand the defined coreObjectType (a folder) with access information.
    /// </summary>
    internal class FolderWithFContentDomainProperty : DomainPropertyBase<ICoreObject>
    {

        public IFailsafeObjectFactory FailsafeObjectFactory { get; }
        private readonly IInternalClassifier m_BlockClassifier;
        private readonly IDomainProperty<ICoreObject> m_FailsafeCompliantProperty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="blockClassifier"></param>
        /// <param name="failsafeCompliantProperty"></param>
        /// <param name="failsafeObjectFactory"></param>
        public FolderWithFContentDomainProperty(IInternalClassifier blockClassifier,
            IDomainProperty<ICoreObject> failsafeCompliantProperty, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // The factory is assigned before the null checks and is not checked itself, so a null
            // factory only fails later, inside GetValueCore.
            FailsafeObjectFactory = failsafeObjectFactory;
            if (blockClassifier == null)

                throw new ArgumentNullException("blockClassifier");
            if (failsafeCompliantProperty == null)

                throw new ArgumentNullException("failsafeCompliantProperty");
            m_BlockClassifier = blockClassifier;
            m_FailsafeCompliantProperty = failsafeCompliantProperty;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Only folder objects are in the domain; every other object type is reported as
            // outside it.
            return subject != null && subject.IsTypeOf(typeof(FolderData))
                       ? ClassifierResult.IsInDomain
                       : ClassifierResult.IsNotInDomain;
        }

        protected override Object GetValueCore(ICoreObject subject)
        {
            // A null, deleted or non-folder subject counts as having no failsafe content, and no
            // exception is thrown.
            if (subject == null)
                return false;
            if (subject.IsDeleted)
                return false;
            if (!subject.IsTypeOf(typeof(FolderData)))

                return false;           

            // The folder is walked through its failsafe wrapper, and each child is unwrapped to
            // its core object before it is tested.
            foreach (var child in FailsafeObjectFactory.Create<IFObject>(subject).GetChildren<IFObject>())
            {
                var child_ = child.ExtractEncapsulatedCoreObject();

                //rekursive suche nur fuer Ordner, da F-Namespace als auch FBlock Typen
                //bereits mit der Bl Metadatei indiziert sind.
                //die im voherigen schritt bereits ermittelt werden konnten
                if (child is IFolder)
                {
                    // Subfolders are searched recursively. An empty subfolder does not end the
                    // search; the loop moves on to the next sibling.
                    if ((bool)GetValueCore(child_) == false)
                        continue;
                    
                    // One failsafe descendant anywhere in the tree is enough, so the search stops
                    // at the first hit.
                    return true;                    
                }

                // Non-folder children are tested directly, and the first F-block or F-UDT found
                // makes the folder count as failsafe.
                if (IsFBlockOrFUdt(child_))
                    return true;
            }
            return false;
        }
        #endregion

        private Boolean IsFBlockOrFUdt(ICoreObject child)
        {
            // A user type counts only when the compliant property applies to it and also reports
            // true; HasProperty is checked first so GetValue is never called outside its domain.
            if (
                child.IsTypeOf(typeof(UserTypeData)) &&
                m_FailsafeCompliantProperty.HasProperty(child) == ClassifierResult.IsInDomain &&
                (bool)m_FailsafeCompliantProperty.GetValue(child))
            {
                return true;
            }
    
            // All other children are decided by the block classifier alone.
            return m_BlockClassifier.IsInDomain(child) == ClassifierResult.IsInDomain;
        }
    }
}
