/*
 * Writes a v06 transformation OB in three steps: it runs the inherited OB transform, asks the
 * Parent OB for the ES object's event links, and writes each linked event's id to the writer. Each
 * step stops at its first failure.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{ 
	internal class TransformationOB : Transformer<OB>
	{
		public TransformationOB()
		{
			this.Parent = new OB();
		}

		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			// The same typed writer is passed to the base transform, so the base step and the
			// event ids both write to one object.
			ITransformationOBWriter transformationOBWriter = Guard.ThrowIfArgumentIsNotOfType<ITransformationOBWriter>(simpleWriter, "simpleWriter");
			IDataAccessResult dataAccessResult = base.TransformEStoAS(esObject, transformationOBWriter, transformator);
			if (dataAccessResult.Failed)
			{
				return dataAccessResult;
			}
			(IDataAccessResult, System.Collections.Generic.IEnumerable<OnlineRid>) eventLinks = Parent.GetEventLinks(esObject, transformator);
			dataAccessResult = eventLinks.Item1;
			System.Collections.Generic.IEnumerable<OnlineRid> eventRids = eventLinks.Item2;
			if (dataAccessResult.Failed)
			{
				return dataAccessResult;
			}
			// Ids are cast to uint and written in the order the links come. A failure part-way
			// returns at once, leaving the earlier ids written. No links at all means success.
			foreach (OnlineRid eventRid in eventRids)
			{
				dataAccessResult = transformationOBWriter.SetTransformationEvent((uint)eventRid);
				if (dataAccessResult.Failed)
				{
					return dataAccessResult;
				}
			}
			return DataAccessResult.Success();
		}
	}
}
