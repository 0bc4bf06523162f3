using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    /// <summary>
    /// classifies the block and stores the block identity
    /// </summary>
    internal class FBlockCreationHandlerBl : IFBlockCreationHandler
    {
        /// <summary>
        /// All identities found by the classifiers are written through this storage.
        /// </summary>
        private readonly IFailsafeBlockIdentityStorage m_IdentityStorage;
        private readonly IGlobalCommonFactory m_CommonFactory;

        private readonly IEnumerable<IFBlockCreationClassificationHandler> m_CreationClassificationHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="FBlockCreationHandlerBl" />.
        /// </summary>
        /// <param name="identityStorage"></param>
        /// <param name="globalFactory"></param>
        /// <param name="handlers"></param>
        public FBlockCreationHandlerBl(IFailsafeBlockIdentityStorage identityStorage, IGlobalCommonFactory globalFactory,
            IFBlockCreationClassificationHandler[] handlers)
        {
            if (identityStorage == null)
            {
                throw new ArgumentNullException(nameof(identityStorage));
            }

            if (globalFactory == null)
            {
                throw new ArgumentNullException(nameof(globalFactory));
            }

            if (handlers == null)
            {
                throw new ArgumentNullException(nameof(handlers));
            }

            // A null handler would throw inside the classification query on OnCreateBlock, so it
            // is rejected up front.
            if (handlers.Any(x => x == null))
            {
                throw new ArgumentException("some handlers are null.");
            }

            m_IdentityStorage = identityStorage;
            m_CommonFactory = globalFactory;
            // Copied into a read-only list so later changes to the caller's array cannot alter the
            // handler order.
            m_CreationClassificationHandler = handlers.ToList().AsReadOnly();

            // OnCreateBlock uses First(), which throws on an empty sequence; at least one handler
            // that always answers must be present.
            if (!m_CreationClassificationHandler.Any())
            {
                throw new ArgumentException(
                    "No CreationClassificationHandlers. At least a default classification handler is needed.");
            }
        }

        /// <summary>
        /// Called when a block is created via 'Create' in CM/OM/PM. It is the only callback (creation and opening)
        /// where we can directly obtain and assign the f-block role. FailsafeObjectFactory and must resolve the role
        /// for all other situations (eg. opening).
        /// </summary>
        /// <param name="block"></param>
        public void OnCreateBlock(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Blocks on classic CPUs get no stored identity at all.
            if (IsClassic(block))
            {
                return;
            }

            // Handlers are asked in array order and the first non-null identity wins, so more
            // specific handlers must come before the default one. If no handler answers, First()
            // throws.
            var identityAndClassifiers = m_CreationClassificationHandler
                .Select(handler => new { handler, identity = handler.ClassifyBlock(block) })
                .Where(a => a.identity != null)
                .Select(a => Tuple.Create(a.identity, a.handler))
                .First();

            // The identity is stored before the winning handler adds its extra information, so
            // that handler can rely on the identity being present.
            m_IdentityStorage.SetIdentity(block, identityAndClassifiers.Item1);

            identityAndClassifiers.Item2.SetAdditionalInformation(block);
        }


        private bool IsClassic(ICoreObject block)
        {
            // A block without a target CPU cannot be classified and aborts creation.
            var cpu = block.GetTarget();
            if (cpu == null)
            {
                throw new InvalidOperationException("There is no target CPU.");
            }

            return m_CommonFactory.CreateCpuInformation(cpu).IsClassic;
        }
    }
}
