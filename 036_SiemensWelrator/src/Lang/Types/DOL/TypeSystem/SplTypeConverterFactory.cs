using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// The DLC that 035's SplTypes.CreateTypeConverter loads by this id: a new converter on every call,
    /// over the type factory of the context's type system.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Lang.Types.DOL.TypeSystem.SplTypeConverterFactory")]
    internal sealed class SplTypeConverterFactory : DlcBase, ISplTypeConverterFactory
    {
        public ISplTypeConverter CreateConverter()
        {
            return new SplTypeConverter((SplTypeFactory)SplTypes.GetTypeSystem(WorkingContext).GetTypeFactory());
        }
    }
}
