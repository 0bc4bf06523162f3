/*
 * Builds AutoCompletionFilter values that narrow auto-completion candidates by name prefix, tag
 * address, user data type, elementary data type, method block class or structure item kind. The
 * controller target, block finder and data type service given to the constructor serve only the
 * type lookups; the name and address filters use only their arguments. Filters are joined with ||
 * and cast from bool: the code gives a true filter for the full-list mode and a false filter when
 * a lookup fails or a scope is not handled.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using System;

    using static Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.AttributeSetFilters;

    internal class AutoCompletionFilterFactory : IAutoCompletionFilterFactory
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly IBlockFinder m_BlockFinder;
        private readonly IElementaryDataTypeService m_ElementaryDataTypeService;

        /// <summary>
        /// Each dependency is required and null throws ArgumentNullException, so the lookup methods
        /// can use the fields without further checks.
        /// </summary>
        public AutoCompletionFilterFactory(ICoreObject controllerTarget, IBlockFinder blockFinder, IElementaryDataTypeService elementaryDataTypeService)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            if (blockFinder == null)
            {
                throw new ArgumentNullException(nameof(blockFinder));
            }

            if (elementaryDataTypeService == null)
            {
                throw new ArgumentNullException(nameof(elementaryDataTypeService));
            }

            this.m_ControllerTarget = controllerTarget;
            this.m_BlockFinder = blockFinder;
            this.m_ElementaryDataTypeService = elementaryDataTypeService;
        }

        /// <summary>
        /// In FullList mode the typed identifier is ignored; otherwise names match by
        /// case-insensitive prefix, so an identifier "mot" matches a name "Motor1".
        /// </summary>
        public AutoCompletionFilter GetNameFilter(Part part, AutoCompletionListMode mode)
        {
            if (mode == AutoCompletionListMode.FullList)
            {
                return (AutoCompletionFilter)true;
            }

            return CoreAttributes.Name.StartsWith(part.Identifier, CaseSensitivity.Insensitive);
        }

        /// <summary>
        /// The address is rendered twice, once with the DEFAULT mnemonic and once with NONE, and a
        /// tag matches when its logical address fits either form.
        /// </summary>
        public AutoCompletionFilter GetAddressFilter(AbsoluteTagInfo absolute, InputScope scope, AutoCompletionListMode mode)
        {
            string inputAddress = absolute.GetAddress(Automation.DomainModel.Mnemonic.DEFAULT);
            string outputAddress = absolute.GetAddress(Automation.DomainModel.Mnemonic.NONE);

            // Absolute scope matches by prefix unless FullList mode is set; Complete scope needs
            // an exact case-insensitive match whatever the mode; any other scope gives a false
            // filter.
            if (scope == InputScope.Absolute)
            {
                if (mode == AutoCompletionListMode.FullList)
                {
                    return (AutoCompletionFilter)true;
                }

                return
                    (TagAddress.LogicalAddress.StartsWith(inputAddress, CaseSensitivity.Insensitive))
                    || (TagAddress.LogicalAddress.StartsWith(outputAddress, CaseSensitivity.Insensitive));
            }
            else if (scope == InputScope.Complete)
            {
                return
                    (TagAddress.LogicalAddress.Is(inputAddress, CaseSensitivity.Insensitive))
                    || (TagAddress.LogicalAddress.Is(outputAddress, CaseSensitivity.Insensitive));
            }
            else
            {
                return (AutoCompletionFilter)false;
            }
        }

        /// <summary>
        /// The name is looked up as a function block only; when nothing is found the filter is
        /// false, otherwise it selects items whose data type refers to that block.
        /// </summary>
        public AutoCompletionFilter CreateUDTFilter(string typeName)
        {
            ICoreObject userType = this.GetUserType(typeName);

            if (userType == null)
            {
                return (AutoCompletionFilter)false;
            }

            return RelationFilters.DataTypeRef((Automation.Basics.Browsing.IBrowsable)userType);
        }

        public AutoCompletionFilter CreateDataTypeFilter(Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            // LTime_Of_Day is named here directly instead of through OperandTypeUtilites.AsString;
            // a null or empty name from either path gives a false filter.
            string dataTypeName = (type == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LTime_Of_Day) ? "LTime_Of_Day" : OperandTypeUtilites.AsString(type);
            if (string.IsNullOrEmpty(dataTypeName))
            {
                return (AutoCompletionFilter)false;
            }

            // The elementary type is looked up under the target of the controller object; a
            // missing type gives false, and a found one is filtered by its core object.
            var candidate = this.m_ElementaryDataTypeService.FindDataType(this.m_ControllerTarget.GetTarget(), dataTypeName);
            if (candidate == null)
            {
                return (AutoCompletionFilter)false;
            }

            return RelationFilters.DataTypeRef((Automation.Basics.Browsing.IBrowsable)((IBusinessLogicObject)candidate).CoreObject);
        }

        public AutoCompletionFilter CreateMethodBlockFilter(Automation.Basics.Browsing.IBrowsable browsable)
        {
            return RelationFilters.Class(browsable);
        }

        public AutoCompletionFilter CreateStructuredTagFilter()
        {
            return StructureItem.Kind.Is(Automation.DomainServices.CommonTypeSystem.ItemKind.GenericStructItem);
        }

        /// <summary>
        /// Strips one pair of surrounding double quotes per call and recurses, so "FB1" wrapped in
        /// quotes (length 5) becomes Substring(1, 3) = FB1, and doubly quoted names are unwrapped
        /// twice before the block lookup.
        /// </summary>
        private ICoreObject GetUserType(string typeName)
        {
            // Empty input returns null, which includes what is left of a bare pair of quotes
            // (length 2 gives Substring(1, 0)), so CreateUDTFilter then yields false.
            if (typeName.Length == 0)
            {
                return null;
            }

            // A single quote character has equal first and last characters, so the length is
            // checked before the Substring call.
            if (typeName.Length > 1 && typeName[0] == '"' && typeName[typeName.Length - 1] == '"')
            {
                return this.GetUserType(typeName.Substring(1, typeName.Length - 2));
            }

            return this.m_BlockFinder.FindBlockByName(Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock, typeName);
        }
    }
}
