/*
 * Removes failsafe system blocks, in place, from a list of objects to load. A block counts as a
 * system block when the object factory can turn it into an F-block and the identity storage gives
 * that F-block the MultiTemplate or Database role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService.Upload
{
    internal class ClassicUploadHandler : UploadHandlerBase
    {
        private readonly IFailsafeObjectFactory m_ObjectFactory;
        private readonly IFailsafeBlockIdentityStorage m_BlockIdentityStorage;

        internal ClassicUploadHandler(
            IFailsafeObjectFactory objectFactory,
            IFailsafeBlockIdentityStorage blockIdentityStorage
            )
        {
            // Both dependencies are required, so a null one fails at construction rather than
            // later during removal.
            if (objectFactory == null) throw new ArgumentNullException(nameof(objectFactory));
            if (blockIdentityStorage == null) throw new ArgumentNullException(nameof(blockIdentityStorage));

            m_ObjectFactory = objectFactory;
            m_BlockIdentityStorage = blockIdentityStorage;
        }

        public override void RemoveFailsafeSystemBlocks(IList<ICoreObject> objects2Load)
        {
            // The matches are copied with ToList before removal, because removing from the list
            // while the Where query is still enumerating it would throw.
            foreach (var loadObject in objects2Load.Where(loadObject => IsFSystemBlk(loadObject)).ToList())
            {
                objects2Load.Remove(loadObject);
            }
        }

        private bool IsFSystemBlk(ICoreObject loadObject)
        {
            IFBlock fBlock;
            if (m_ObjectFactory.TryCreate(loadObject, out fBlock))
            {
                var identity = m_BlockIdentityStorage.GetIdentity(fBlock);
                var isFSystemBlock = identity.Role == FBlockExtensions.BlockMainRole.MultiTemplate ||
                    identity.Role == FBlockExtensions.BlockMainRole.Database;
                return isFSystemBlock;
            }

            // Objects the factory cannot turn into F-blocks stay in the list.
            return false;
        }
    }
}
