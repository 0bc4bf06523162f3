/*
 * Declares the two opposite conversions between IFPlainSourceDb and IFPlainRtgComDB. Each
 * conversion also receives the fail-safe base block the data block belongs to.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
    public interface IFunctionalTypeChanger
    {
        Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainRtgComDB ChangeFPlainSourceDbToFPlainRtgComDB(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceDb fPlainSourceDb, Siemens.Welrator.Safety.Interface.FOM.IFBlock baseBlock);

        Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceDb ChangeFPlainRtgComDBToFPlainSourceDb(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainRtgComDB fPlainRtgComDb, Siemens.Welrator.Safety.Interface.FOM.IFBlock baseBlock);
    }
}
