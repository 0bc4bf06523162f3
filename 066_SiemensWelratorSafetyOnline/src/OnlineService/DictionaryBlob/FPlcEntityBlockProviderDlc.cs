/*
 * Provides fingerprint entity providers. OnPostAttach registers DictionaryBlobFactory as the
 * IDictionaryBlobFactory implementation, and Create checks its arguments before delegating to that
 * resolved factory, so Create relies on the attach having happened first.
 */
using System;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// The dlc which creates an <see cref="VelvoTroEntityProviderFactory"/> instance. 
    /// </summary>
    internal class FPlcEntityBlockProviderDlc : AbstractDlc, VelvoTroEntityProviderFactory
    {
        private FPlcEntityBlockProviderDlc()
        { }

        /// <inheritdoc/>
        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // T is passed on unchanged; the factory decides from the destination which provider to
            // return.
            return Resolve<IDictionaryBlobFactory>().GetFEntityProvider(plcEntity, destination);
        }

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            Register<IDictionaryBlobFactory, DictionaryBlobFactory> ();
        }
    }
}
