/*
 * Creates a new GroupProvider for each upload run, passing the stored IGroupStructureFactory along
 * with that run's upload action, online-only block ids and unit names; each provider keeps its own
 * group map, so runs do not share lookup results.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure.UploadRunIntegration
{
    /// <summary>
    /// Implementation of the <see cref="IGroupStructureUploadRunTaskFactory"/>
    /// </summary>
    internal class GroupStructureUploadRunTaskFactory : IGroupStructureUploadRunTaskFactory
    {
        #region Constructors 

            internal GroupStructureUploadRunTaskFactory(IGroupStructureFactory factory)
            {
                m_Factory = factory ?? throw new ArgumentNullException (nameof(factory));
            }

        #endregion

        #region IGroupStructureUploadRunTaskFactory

            /// <inheritdoc cref="IGroupStructureUploadRunTaskFactory"/>
            public IGroupProvider GetGroupProvider(
                PlusBlockConsistencyService.UploadActionEnum uploadAction,
                IEnumerable<OnlineID> onlineOnlyOnlineIds,
                IList<string> unitsToUpload)
            {
                // Arguments are reordered to fit the GroupProvider constructor, which throws
                // ArgumentNullException for a null id sequence or unit list.
                return new GroupProvider(m_Factory, unitsToUpload, onlineOnlyOnlineIds, uploadAction);
            }

        #endregion

        #region Private Members

            /// <summary>
            /// The <see cref="IGroupStructureFactory"/> to use 
            /// </summary>
            private readonly IGroupStructureFactory m_Factory;

        #endregion
    }
}
