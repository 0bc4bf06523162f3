/*
 * Binds the shared base data bag manager to a compile unit by passing fixed string constants for
 * client name, client package and bag GUID; it adds no behavior of its own.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.DataBag
{
    public class IECPLCompileUnitDataBagManager : IECPLAbstractDataBagManager<ICompileUnit, ICompileUnitDataBag, ICompileUnitDataBagHost>
    {
        public const string IECPLDatabagClient = "IECPLEditor";

        public const string IECPLDataBagClientPackage = "IECPL";

        public const string IECPLCompileUnitDataBagGuid = "CD1444A7-B0B6-4440-B81F-AB5147867FF1";

        public IECPLCompileUnitDataBagManager(ICompileUnit compileUnit)
            : base(compileUnit, IECPLDatabagClient, IECPLDataBagClientPackage, IECPLCompileUnitDataBagGuid)
        {
        }
    }
}
