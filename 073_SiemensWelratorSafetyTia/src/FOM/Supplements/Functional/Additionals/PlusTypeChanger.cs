/*
 * Switches a functional block extension between the plain source DB form and the plain RTG com DB
 * form by rewriting the block identity stored for its core object and rebuilding the extension.
 * Going to RtgComDB sets the DbLocalInstanceOfTF group, and going back sets DbGlobalInstanceOfTF.
 * Both directions use the Functional role, Local origin and an unknown name.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal class PlusTypeChanger : ConcreteTypeChangerBase, IFunctionalTypeChanger
    {
        readonly IFailsafeBlockIdentityStorage m_FBlockIdentityStorage;

        public PlusTypeChanger(IFailsafeBlockIdentityStorage fBlockIdentityStorage)
        {
            if (fBlockIdentityStorage == null)
                throw new ArgumentNullException(nameof(fBlockIdentityStorage));

            m_FBlockIdentityStorage = fBlockIdentityStorage;
        }

        public IFPlainRtgComDB ChangeFPlainSourceDbToFPlainRtgComDB(IFPlainSourceDb fPlainSourceDb, IFBlock baseBlock)
        {
            var id = new FBlockIdentity(BlockMainRole.Functional, BlockOrigin.Local, BlockGroup.DbLocalInstanceOfTF, BlockName.Unknown);

            return ChangeType<IFPlainRtgComDB>(fPlainSourceDb, id);
        }

        public IFPlainSourceDb ChangeFPlainRtgComDBToFPlainSourceDb(IFPlainRtgComDB fPlainRtgComDb, IFBlock baseBlock)
        {
            var id = new FBlockIdentity(BlockMainRole.Functional, BlockOrigin.Local, BlockGroup.DbGlobalInstanceOfTF, BlockName.Unknown);

            return ChangeType<IFPlainSourceDb>(fPlainRtgComDb, id);
        }

        T ChangeType<T>(IFBlockExtension source, FBlockIdentity fBlockIdentity) where T : class, IFBlockExtension
        {
            // The core object and base block are read before the source is disposed. After the new
            // identity is stored, the replacement extension of type T is built from the saved base
            // block.
            var core = source.ExtractEncapsulatedCoreObject();
            var fBaseBlock = source.FBlock;

            m_FBlockIdentityStorage.SetIdentity(core, fBlockIdentity);

            DisposeExtension(source);

            return UpdateBlockExtension<T>(fBaseBlock);
        }
    }
}
