/*
 * Implements VelvoTroContentObjectFactory by having each Create method build a new instance of one
 * concrete class with its parameterless constructor and return it as the matching abstraction. The
 * factory holds no fields, so calls share no state, can come in any order, and never return the
 * same object twice.
 */
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// Single place that maps each VelvoTroContentObjectFactory product to its concrete class; callers
    /// work only through the interfaces, so swapping an implementation means changing just its one
    /// method here.
    /// </summary>
    class PlcContentObjectFactory : VelvoTroContentObjectFactory
    {

        #region VelvoTroContentObjectFactory Members

        /// <summary>
        /// Each call gives a distinct container, so a caller that needs one shared container must
        /// keep the first result instead of calling again.
        /// </summary>
        public VelvoTroUnitContainer CreatePlcUnitContainer()
        {
            return new PlcUnitContainer();
        }

        public VelvoTroUnit CreatePlcUnit()
        {
            return new PlcUnit();
        }

        public VelvoTroSystemObjectContainer CreatePlcSystemObjectContainer()
        {
            return new PlcSystemObjectContainer();
        }

        public VelvoTroSystemConstantContainer CreatePlcSystemConstantContainer()
        {
            return new PlcSystemConstantContainer();
        }

        public VelvoTroUnitReferenceContainer CreatePlcUnitReferenceContainer()
        {
            return new PlcUnitReferenceContainer();
        }

        public VelvoTroUnitReference CreatePlcUnitReference()
        {
            return new PlcUnitReference();
        }

        public VelvoTroUnitBlockInfo CreatePlcUnitBlockInfo()
        {
            return new PlcUnitBlockInfo();
        }

        /// <summary>
        /// The manager is not cached here, so repeated calls produce separate manager instances
        /// rather than a single shared one.
        /// </summary>
        public VelvoTroUnitManager CreatePlcUnitManager()
        {
            return new PlcUnitManager();
        }

        public VelvoTroSystemBlock CreatePlcSystemBlock()
        {
            return new PlcSystemBlock();
        }

        public VelvoTroSystemNamedValueType CreatePlcSystemNamedValueType()
        {
            return new PlcSystemNamedValueType();
        }

        public VelvoTroSystemConstant CreatePlcSystemConstant()
        {
            return new PlcSystemConstant();
        }

        /// <summary>
        /// The three fingerprint products follow the same rule of one new object per call, and
        /// changing a concrete class means editing only the new expression in its method.
        /// </summary>
        public IFingerprintInfo CreateFingerprintInfo()
        {
            return new FingerprintInfo();
        }

        public IFingerprintInfoContainer CreateFingerprintInfoContainer()
        {
            return new FingerprintInfoContainer();
        }

        public IFingerprintFragment CreateFingerprintFragment()
        {
            return new FingerprintFragment();
        }
        
        #endregion
    }
}
