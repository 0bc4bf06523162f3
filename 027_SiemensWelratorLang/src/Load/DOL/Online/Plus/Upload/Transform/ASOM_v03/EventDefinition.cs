/*
 * Copies four event attributes onto the organization block event data after the v02 event
 * transformation has succeeded. The parent is a v03 ASObjectSimple. Attributes 2029, 2028, 2034
 * and 2030 are read one after another, each with its own check. An attribute that reports code 10
 * is skipped and the rest are still read. A failing read returns at once, and any attributes
 * written before it stay written.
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
	internal class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.EventDefinition
	{
		public EventDefinition()
		{
            this.Parent = new ASObjectSimple();
		}

		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = new Error();
			// Null inputs return -3 before the base runs. The transformator is passed on
			// unchecked.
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

			// Attribute 2029 is read as a byte and stored as a byte, without widening.
			var output = splAsObject.TryGetData<byte>(2029U);
			var dataAccessResult = output.Item1;
			var eventClassNumber = output.Item2;

			if (dataAccessResult.Failed)
			{
				return dataAccessResult.ToOmspError();
			}

			Error error;
			if (dataAccessResult.ToOmspError().Code != (ErrorCode)10)
			{
				esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "EventClassNumber", eventClassNumber);

			}
			// The value of attribute 2028 is decoded into this 16-bit bitset only when the
			// attribute read produced one.
			Bitset16 bitset = new Bitset16();
			result = splAsObject.GetAttribute(2028U, out var value);
			// The using block disposes the attribute value on every exit, including the early
			// returns inside it.
			using (value)
			{
				if (result.Failed)
				{
					error = result;
					return error;
				}
				// Code 10 means nothing to decode, so EventNumber is left unset. GetValue is
				// called only on a real value.
				if (result.CompleteCode != 10L)
				{
					result = value.GetValue(ref bitset);
					if (result.Failed)
					{
						error = result;
						return error;
					}
					// The 16-bit value is widened to uint for storage. For example, 0xFFFF becomes
					// 65535.
					esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "EventNumber", (uint)bitset.UInt16Value);
				}
			}
			// From here on, result keeps the code from the 2028 read or its decode, and that code
			// is what the method returns.
			var output2 = splAsObject.TryGetData<byte>(2034U);
			dataAccessResult = output2.Item1;
			var maxBufferedEvents = output2.Item2;
			if (dataAccessResult.Failed)
			{
				return dataAccessResult.ToOmspError();
			}
			if (dataAccessResult.ToOmspError().Code != (ErrorCode)10)
			{
				esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "MaxBufferedEvents", (int)maxBufferedEvents);
			}
			// Attribute 2030 is read as an int and written as it is, unlike the two byte
			// attributes that are widened.
			var output3 = splAsObject.TryGetData<int>(2030U);
			dataAccessResult = output3.Item1;
			var reactionWithoutOb = output3.Item2;
			if (dataAccessResult.Failed)
			{
				return dataAccessResult.ToOmspError();
			}
			if (dataAccessResult.ToOmspError().Code != (ErrorCode)10)
			{
				esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "ReactionWithoutOb", reactionWithoutOb);
			}
			// Returns the result from the 2028 step. The access results of the 2034 and 2030 reads
			// are not passed back.
			return result;
		}
	}
}
