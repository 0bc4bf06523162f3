namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of an F-module's information object (FModuleInfo): named values an older version
    /// kept there, such as the module's cover links that 053's conversion moves and relinks.
    /// </summary>
    public interface IFModuleInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
