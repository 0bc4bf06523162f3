/*
 * Looks up a member again in a fresh data view of its block's declaration, so a caller holding a
 * possibly stale member gets the current one. The shared Instance is built on the toolbox's facade
 * instance. ReloadMember returns null rather than throwing when the block is no longer a valid
 * object or its declaration is null or not alive.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.ProgramBlock;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Types;
using Siemens.Welrator.Lang.BlockInterface.Internal;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    internal class MemberStructureDataHelper : IMemberStructureDataHelper
    {
        #region Fields

        private const ViewElements s_DefaultViewElementsBrowsing = (ViewElements)1016;
        /// <summary>
        /// Exposes the private constant's value unchanged.
        /// </summary>
        public const ViewElements DefaultViewElementsBrowsing = s_DefaultViewElementsBrowsing;

        private ICoreExtensionFacade CoreExtensionFacade { get; }

        #endregion

        #region Constructor

        internal MemberStructureDataHelper(ICoreExtensionFacade coreExtensionFacade)
        {
            // A null facade is rejected here, so ReloadMember uses it without further checks.
            CoreExtensionFacade = coreExtensionFacade ?? throw new ArgumentNullException(nameof(coreExtensionFacade));
        }

        #endregion

        #region ProperTies
        public static IMemberStructureDataHelper Instance { get; } =
            new MemberStructureDataHelper(Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance);

        #endregion

        #region IMemberStructureDataHelper
        /// <summary>
        /// Throws on a null member; whatever Find returns for the old member's ID, including
        /// nothing, is passed straight back.
        /// </summary>
        public IMember ReloadMember(IMember member)
        {
            if (member == (IMember)null)
                throw new ArgumentNullException(nameof(member));

            IMemberView userDefinedMemberView = member.MemberView;
            ICoreObject root = userDefinedMemberView.Block;

            if (!CoreExtensionFacade.IsValidObject(root))
                return null;

            IDeclaration declaration = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(root);
            if (declaration == null || !declaration.IsAlive)
                return null;

            MemberID parentMemberId = member.MemberID;
            ViewElements viewElements = userDefinedMemberView.ViewElements;
            // The new view is created with the same view elements as the old member's view.
            IMemberDataView createDataView = ((IBLBlockInterface)(object)declaration).CreateDataView(viewElements);
            // Versioning checks stay enabled on the new view before the lookup.
            createDataView.DisableVersioningChecks = false;
            return createDataView.Find(parentMemberId);
        }

        #endregion
    }
}
