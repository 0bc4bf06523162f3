/*
 * One adapter class serves four transformers: PlcContentInfo, TypeInstanceMapping, ConstantsGlobal
 * and Documents, and all of them write through EsSourceInfoWriter. Unlike the other adapters, the
 * class RID is passed in by the caller instead of being a constant, so instances of this class can
 * carry different RIDs.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Welrator.PlcLanguages.Online;
using ConstantsGlobal = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02.ConstantsGlobal;
using TypeInstanceMapping = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02.TypeInstanceMapping;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class EsSourceInfoAdapter : AbstractAdapter
	{
		public EsSourceInfoAdapter(ASOM_v02.PlcContentInfo transformer, uint classRid)
			: base(transformer, classRid)
		{
		}

		public EsSourceInfoAdapter(TypeInstanceMapping transformer, uint classRid)
			: base(transformer, classRid)
		{
		}

		public EsSourceInfoAdapter(ConstantsGlobal transformer, uint classRid)
			: base(transformer, classRid)
		{
		}

		/// <summary>
		/// The OnlineRid value is cast to uint and used directly as the class RID.
		/// </summary>
		public EsSourceInfoAdapter(ASOM_v06.Documents transformer, OnlineRid getEsInfoRid)
			: base(transformer, (uint) getEsInfoRid)
		{
		}

		/// <summary>
		/// The writer type is the same whichever constructor was used.
		/// </summary>
		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new EsSourceInfoWriter(asObject);
		}
	}
}
