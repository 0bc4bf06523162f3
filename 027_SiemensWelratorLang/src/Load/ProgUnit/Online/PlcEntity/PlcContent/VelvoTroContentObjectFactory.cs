/*
 * Declares a factory with one parameterless creator for each VelvoTro content type: unit and
 * system object containers, units, references, block info, the unit manager, and system blocks,
 * named value types and constants, plus fingerprint info, fingerprint containers and fragments.
 * Callers obtain instances without naming their concrete classes.
 */
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    internal interface VelvoTroContentObjectFactory
    {
        VelvoTroUnitContainer CreatePlcUnitContainer();

        VelvoTroUnit CreatePlcUnit();

        VelvoTroSystemObjectContainer CreatePlcSystemObjectContainer();

        VelvoTroSystemConstantContainer CreatePlcSystemConstantContainer();

        VelvoTroUnitReferenceContainer CreatePlcUnitReferenceContainer();

        VelvoTroUnitReference CreatePlcUnitReference();

        VelvoTroUnitBlockInfo CreatePlcUnitBlockInfo();

        VelvoTroUnitManager CreatePlcUnitManager();

        VelvoTroSystemBlock CreatePlcSystemBlock();

        VelvoTroSystemNamedValueType CreatePlcSystemNamedValueType();

        VelvoTroSystemConstant CreatePlcSystemConstant();

        IFingerprintInfo CreateFingerprintInfo();

        IFingerprintInfoContainer CreateFingerprintInfoContainer();

        IFingerprintFragment CreateFingerprintFragment();
    }
}
