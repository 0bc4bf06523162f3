/*
 * Transforms an IPO event object. It runs the shared SWEventDefinition steps first and, once they
 * succeed, reads attribute 8499 as a ushort and stores it as CamExecutedOnCore on the initializer
 * when the read allows. Transformator registers it under key 4642.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class IpoEvent : Transformer<SWEventDefinition>
	{
		#region Constructors
		public IpoEvent()
		{
			Parent = new SWEventDefinition();
		}// IpoEvent
		#endregion

		#region Methods
		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = default(Error);
			// If either argument is null, the method returns an Error with CompleteCode -3 before
			// any base work. esInitializer is checked first.
			if (esInitializer == null)
			{
				result.CompleteCode = -3L;
				return result;
			}
			if (splAsObject == null)
			{
				result.CompleteCode = -3L;
				return result;
			}

			// The base transform must succeed before the extra attribute is read; if it fails, its
			// error is returned unchanged.
			result = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (result.Failed)
			{
				return result;
			}

			var coreData = splAsObject.TryGetData<ushort>(8499u);
			IDataAccessResult accessResult = coreData.Item1;
			ushort camExecutedOnCore = coreData.Item2;
			Error accessError = accessResult.ToOmspError();
			if (accessResult.Failed)
			{
				// A failed read whose Code is -32 is tolerated: the base result is returned and
				// the attribute stays unset. Any other failure is returned as the error.
				if ((int)accessError.Code != -32)
				{
					return accessError;
				}
			}
			else if (accessError.CompleteCode != 10L)
			{
				// Reached only after a successful read whose CompleteCode is not 10. A
				// CompleteCode of 10 also leaves the attribute unset.
				esInitializer.SetAttributeValue(typeof(IIpoEventData), "CamExecutedOnCore", camExecutedOnCore);
			}
			return result;
		}// TransformAStoES
		#endregion
	}// class IpoEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
