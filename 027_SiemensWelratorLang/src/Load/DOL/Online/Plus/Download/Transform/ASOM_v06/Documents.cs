/*
 * Fills a v06 source-info object with every document the load context supplies for download, then
 * sets its load memory size to their total byte length. The context call, the container write and
 * the size write run in that order. The first failure is returned at once.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{ 
	internal class Documents : Transformer<SWObject>
	{
		public Documents()
		{
			this.Parent = new SWObject();
		}

		/// <summary>
		/// Entry point that goes straight to the transform below, with no extra steps.
		/// </summary>
		public override IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, ILoadContextWithoutOms transformator)
		{
			return TransformEStoAS(esObject, writer, transformator);
		}

		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			IEsSourceInfoWriter sourceInfoWriter = Guard.ThrowIfArgumentIsNotOfType<IEsSourceInfoWriter>(simpleWriter, "simpleWriter");
			(IDataAccessResult, IReadOnlyDictionary<uint, byte[]>) allDocumentsForDownload = transformator.GetAllDocumentsForDownload(sourceInfoWriter);
			IDataAccessResult result = allDocumentsForDownload.Item1;
			IReadOnlyDictionary<uint, byte[]> documents = allDocumentsForDownload.Item2;
			if (result.Failed)
			{
				return result;
			}
			result = sourceInfoWriter.SetSecondaryContainer(documents);
			if (result.Failed)
			{
				return result;
			}
			// The sum uses checked int arithmetic, so a total above int.MaxValue throws. No
			// documents give 0, and arrays of 100 and 28 bytes give 128.
			int loadMemorySize = documents.Values.Sum((byte[] array) => array.Length);
			return ((IASObjectSimpleWriter)sourceInfoWriter).SetLoadMemorySize((uint)loadMemorySize);
		}
	}
}
