/*
 * Adds Subtype and CompatibilityVersion to the v03 UDT transformation, with DataType as parent.
 * After the base succeeds, attribute 8061 is read as a byte blob. Bytes 6 and 7 give a sub-type
 * number that the compiler description service turns into the Subtype string. Bytes 17 to 20 form
 * a dotted version string. UpdateEvent, declared in the same file, only sets a new
 * SWEventDefinition as its parent.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04
{
	internal class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03.UDT
	{
		public UDT()
		{
			this.Parent = new DataType();
		}

		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = new Error();
			// Arguments are checked with the transformator first. It gives -105, while null data
			// arguments give -3.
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
			result = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (result.Failed)
			{
				return result;
			}

			// A failed blob read returns its converted error before anything is written.
			var output = splAsObject.TryGetData<byte[]>(8061u);
			var dataAccessResult = output.Item1;
			var compatibilityVersionBlob = output.Item2;
			if (dataAccessResult.Failed)
			{
				return dataAccessResult.ToOmspError();
			}

			// Code 10 from a non-failed read skips both attributes and returns the base result.
			if (dataAccessResult.ToOmspError().CompleteCode != 10L)
			{
				// SetSubtypeString
				var subtypeIdentifier = (ISubtypeIdentifier)transformator.LoadContext.WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService");
				// The block class and the sub-type number together select the subtype string.
				BlockClass typeClass = transformator.GetBlockType(splAsObject);
				// BitConverter reads bytes 6 and 7 in the machine's byte order. On a little-endian
				// machine, 0x34 and 0x12 give 0x1234, which is 4660. The blob must hold at least 8
				// bytes here.
				int completeSubTypeNumber = BitConverter.ToInt16(compatibilityVersionBlob, 6);
				string subtypeString = subtypeIdentifier.GetSubtypeString(typeClass, completeSubTypeNumber);

				// Subtype is written before the version bytes are indexed. If the blob is shorter
				// than 21 bytes, the next line throws and Subtype is already set.
				esInitializer.SetAttributeValue(typeof(ICoreAttributes), "Subtype", subtypeString);

				string currentCompatibilityVersionString = compatibilityVersionBlob[17].ToString() + "." + compatibilityVersionBlob[18].ToString() + "." + compatibilityVersionBlob[19].ToString() + "." + compatibilityVersionBlob[20].ToString();

				esInitializer.SetAttributeValue(typeof(IExpandoInformationData), "CompatibilityVersion", currentCompatibilityVersionString);
			}
			// Returns the base result. The blob read's own code is not passed on.
			return result;
		}
	}


	/// <summary>
	/// Inherits the v03 UpdateEvent unchanged except that its parent transformer is a new
	/// SWEventDefinition.
	/// </summary>
	internal class UpdateEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03.UpdateEvent
	{
		public UpdateEvent()
		{
			this.Parent = new SWEventDefinition();
		}
	}
}
