/*
 * Supplies an instance-name validator that accepts every target environment, handing the import
 * parser and file name only to the base constructor.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class NoInstanceNameValidator : InstanceNameValidatorBase
    {
        internal NoInstanceNameValidator(IImportParser importParser, string importFileName) : base(importParser, importFileName)
        {
        }

        public override bool IsInstanceNameAllowed(IBrowsable targetEnvironment)
        {
            // The argument is never inspected, so any environment, null included, is allowed.
            return true;
        }
    }
}
