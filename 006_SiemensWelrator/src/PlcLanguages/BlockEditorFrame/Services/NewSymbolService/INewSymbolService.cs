/*
 * Public service aggregate. Read-only properties hand out the data type, address and tag facades,
 * the command processor, parser utilities, type converter, feedback context and type provider,
 * along with the Mode, the code block and the reserved address list. Reservations are made and
 * undone by address and type strings through a matching pair of methods.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Framework;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public interface INewSymbolService
    {
        IDataTypeServiceFacade DataTypeService { get; }
        IAddressServiceFacade AddressService { get; }
        AddressBlockList ReservedAddresses { get; }
        IBlock CodeBlock { get; }
        Mode Mode { get; }
        ITagServiceFacade TagService { get; }
        ICommandProcessor CommandProcessor { get; }
        IParserUtilities ParserUtilities { get; }
        ITypeConverter TypeConverter { get; }
        IFeedbackContext FeedbackContext { get; }
        ITypeProvider TypeListProvider { get; }
        IIdentAddressAccess IdentAddressAccess { get; }
        
        /// <summary>
        /// Takes plain strings, unlike IAddressServiceFacade.ReserveAddress, which works on an
        /// IAddressDescriptor and an IBLDataType.
        /// </summary>
        void ReserveAddress(string address, string type);
        /// <summary>
        /// Counterpart of ReserveAddress, taking the same pair of strings.
        /// </summary>
        void UnreserveAddress(string address, string type);

        IWorkingContext GetWorkingContext();

        /// <summary>
        /// Tests an ISplSwType, for example the data type set on an INewSymbolObject.
        /// </summary>
        bool IsGloballyAddressableType(ISplSwType operandSoftwareType);
    }
}
