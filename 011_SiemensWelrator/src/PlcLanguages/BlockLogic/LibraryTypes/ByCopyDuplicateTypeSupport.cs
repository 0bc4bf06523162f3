/*
 * Renames a library type's part when it is duplicated by copy. After the base reset, the new name
 * is the proposed name, a double quote, and a role looked up through a lazily created dependency
 * helper for the name the part had on entry.
 */
using System;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class ByCopyDuplicateTypeSupport : ByCopyDuplicateTypeSupportBase
    {
        private ILibraryDependencyHelper m_LibraryDependencyHelper;

        /// <summary>
        /// Initializes a new instance of the ByCopyDuplicateTypeSupport class.
        /// </summary>
        public ByCopyDuplicateTypeSupport()
        {
        }

        /// <summary>
        /// Created on first access and then cached in the field, so later calls reuse one helper.
        /// </summary>
        private ILibraryDependencyHelper LibraryDependencyHelper =>
            this.m_LibraryDependencyHelper ?? (this.m_LibraryDependencyHelper = (ILibraryDependencyHelper)new LibraryDependencyHelper());

        protected override void ResetVersionContentNameOnDuplicate(
          ICoreObject part,
          string proposedImprobableName)
        {
            // A null part throws before anything is read or renamed.
            if (part == null)
                throw new ArgumentNullException(nameof(part));
            // Captured before the base call so the role lookup uses the name the part had on
            // entry.
            string name = part.GetName();
            base.ResetVersionContentNameOnDuplicate(part, proposedImprobableName);
            ICoreObject linkedObject = part.GetLinkedObject(CoreLibraryObject.VisiblePartInverse);
            IGenericAttributeSet attributeSet = (IGenericAttributeSet)linkedObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
            attributeSet.GetAttribute("IecplLibTypeMainPart");
            this.LibraryDependencyHelper.TryGetRole(name, out string role);
            // For example, proposed name Copy_1 with role Main gives Copy_1"Main.
            string newName = proposedImprobableName + "\"" + role;
            part.SetName(newName);
        }
    }
}
