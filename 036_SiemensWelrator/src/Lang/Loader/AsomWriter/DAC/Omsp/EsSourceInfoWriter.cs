using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a EsSourceInfo, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class EsSourceInfoWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02.IEsSourceInfoWriter
    {
        public EsSourceInfoWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }

        public IDataAccessResult SetConstantsCount(uint constantsCount) => Write("ConstantsCount", constantsCount);

        public IDataAccessResult SetMainContainer(byte[] mainContainer) => Write("MainContainer", mainContainer);

        public IDataAccessResult SetSecondaryContainer(IReadOnlyDictionary<uint, byte[]> secondaryContainer) => Write("SecondaryContainer", secondaryContainer);

        /// <summary>The secondary container as written (empty before it is).</summary>
        public (IDataAccessResult, IReadOnlyDictionary<uint, byte[]>) GetSecondaryContainer()
        {
            return (DataAccessResult.Success(), Values.TryGetValue("SecondaryContainer", out object container) ? (IReadOnlyDictionary<uint, byte[]>)container : new Dictionary<uint, byte[]>());
        }
    }
}
