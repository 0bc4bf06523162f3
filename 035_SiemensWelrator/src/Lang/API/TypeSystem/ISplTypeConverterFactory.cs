/*
 * Declares a factory whose one method returns a new ISplTypeConverter for turning legacy types
 * into ISplType.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.API.TypeSystem
{
    [PublicUse]
    public interface ISplTypeConverterFactory
    {
        ISplTypeConverter CreateConverter();
    }
}
