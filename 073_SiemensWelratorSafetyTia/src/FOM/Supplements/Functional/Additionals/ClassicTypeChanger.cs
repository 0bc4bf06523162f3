/*
 * Switches a block's extension between the plain source DB form and the plain RtgCom DB form on
 * the classic path. Both public methods call one helper, which disposes the current extension and
 * then asks the base block for an extension of the target type.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using IFPlainRtgComDB = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainRtgComDB;
using IFPlainSourceDb = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceDb;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal class ClassicTypeChanger : ConcreteTypeChangerBase, IFunctionalTypeChanger
    {
        public ClassicTypeChanger()
        {
        }

        public IFPlainRtgComDB ChangeFPlainSourceDbToFPlainRtgComDB(IFPlainSourceDb fPlainSourceDb, IFBlock baseBlock)
        {
            return AssureTypeChanged<IFPlainRtgComDB>(fPlainSourceDb, baseBlock);
        }

        public IFPlainSourceDb ChangeFPlainRtgComDBToFPlainSourceDb(IFPlainRtgComDB fPlainRtgComDb, IFBlock baseBlock)
        {
            return AssureTypeChanged<IFPlainSourceDb>(fPlainRtgComDb, baseBlock);
        }

        private T AssureTypeChanged<T>(IFBlockExtension extension, IFBlock baseBlock) where T : class, IFBlockExtension
        {
            // Disposal comes first, so the caller must not use the passed extension after the
            // call. A null extension throws before the block is queried, but a null baseBlock
            // throws only after the extension has been disposed.
            DisposeExtension(extension);
            return UpdateBlockExtension<T>(baseBlock);
        }
    }
}
