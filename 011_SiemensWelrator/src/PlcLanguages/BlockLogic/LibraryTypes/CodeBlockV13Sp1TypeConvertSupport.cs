/*
 * Gives the V13 SP1 type conversion a fresh CodeBlockTypeCreator, so converted types are built the
 * same way as newly created ones.
 */
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Version;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class CodeBlockV13Sp1TypeConvertSupport : V13Sp1TypeConvertSupportBase, IV13Sp1TypeConvertSupport
    {
        public override ITypeCreator GetTypeCreatorForConvert()
        {
            return new CodeBlockTypeCreator();
        }
    }
}
