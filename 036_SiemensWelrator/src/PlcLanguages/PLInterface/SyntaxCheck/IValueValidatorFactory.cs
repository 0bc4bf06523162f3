/*
 * DLC service, registered under its attribute's id, that hands out new value validators and init
 * info creators.
 */
using Siemens.Automation.Basics;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheck
{
    [DlcServiceIdAttribute("Siemens.Welrator.PlcLanguages.IValidateValue")]
    public interface IValueValidatorFactory
    {
        IValueValidator GetNewValueValidator();
        IInitInfoCreator GetNewInitInfoCreator();
    }
}
