/*
 * Adds a Threshold value to the v02 cyclic event transformation. After null checks, the v02 base
 * runs with a v03 SWEventDefinition as parent. Then a single byte is read from attribute 2020.
 * When that read neither fails nor reports code 10, the byte is widened to int and written into
 * the organization block event data.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class CyclicEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.CyclicEvent
	{
		public CyclicEvent()
		{
			this.Parent = new SWEventDefinition();
		}

		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = new Error();
			// Both null inputs give -3. The transformator is not checked here and is handed to the
			// base as it is.
			if (esInitializer == null)
			{
				result.CompleteCode = -3;
				return result;
			}
			if (splAsObject == null)
			{
				result.CompleteCode = -3;
				return result;
			}
			result = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (result.Failed)
			{
				return result;
			}

			// TryGetData returns a pair: the access result in Item1 and the byte read in Item2.
			var output = splAsObject.TryGetData<byte>(2020U);
			var dataAccessResult = output.Item1;
			var threshold = output.Item2;
			if (dataAccessResult.Failed)
			{
				return dataAccessResult.ToOmspError();
			}
			// Code 10 from a non-failed read skips the write, so Threshold stays unset when no
			// value was produced. A byte of 200 becomes the int 200.
			if (dataAccessResult.ToOmspError().Code != (ErrorCode)10)
			{

				esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "Threshold", (int)threshold);
			
			}
			// Returns the base result, so a skipped Threshold write is not visible to the caller.
			return result;
		}
	}
}
