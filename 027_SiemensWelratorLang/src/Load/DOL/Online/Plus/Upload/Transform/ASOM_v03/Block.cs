/*
 * Extends the v02 block transformation with one extra value. The v02 base runs first, with a v03
 * DataInterface as parent. Then the attribute at path 7831, 1823 is read as bytes. When that read
 * neither fails nor returns code 10, the bytes are stored as AdditionalMAC on the expando
 * information of the target object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.Block
	{
		public Block()
		{
			this.Parent = new DataInterface();
		}

		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = new Error();
			// The inputs are checked in a fixed order, transformator first, so a call with every
			// argument null returns -105 rather than -3.
			if (transformator == null)
			{
				result.CompleteCode = -105;
				return result;
			}
			if (splAsObject == null)
			{
				result.CompleteCode = -3;
				return result;
			}
			if (esInitializer == null)
			{
				result.CompleteCode = -3;
				return result;
			}

			// The base transformation must succeed before anything is added, so a base failure
			// leaves AdditionalMAC unset.
			result = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (result.Failed)
			{
				return result;
			}

			byte[] additionalMAC;
			// The two numbers form one attribute path that is passed as an array, not two separate
			// attribute reads.
			result = splAsObject.GetAttribute(new uint[]
			{
				7831U,
				1823U
			}, out additionalMAC);
			if (result.Failed)
			{
				return result;
			}

			// A non-failed read with code 10 writes nothing, so AdditionalMAC is only set when the
			// read produced a value.
			if (result.CompleteCode != 10L)
			{
				esInitializer
					.SetAttributeValue(typeof(IExpandoInformationData), "AdditionalMAC", new CoreBlob(additionalMAC));
			}
			// When the base succeeds, the caller receives the attribute read's result, not the
			// base result.
			return result;
		}
	}
}
