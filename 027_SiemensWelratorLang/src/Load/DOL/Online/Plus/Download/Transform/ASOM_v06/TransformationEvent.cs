/*
 * Writes the parameter DB number of a v06 transformation event through the matching writer. The
 * number is taken from the transformation event data attached to the ES object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{ 
	internal class TransformationEvent : Transformer<SWEventDefinition>
	{
		public TransformationEvent()
		{
			this.Parent = new SWEventDefinition();
		}

		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			ITransformationEventWriter transformationEventWriter = Guard.ThrowIfArgumentIsNotOfType<ITransformationEventWriter>(simpleWriter, "simpleWriter");
			// If the attribute set is absent or of another type, the as cast gives null. A plain
			// failure is then returned and nothing is written.
			ITransformationEventData transformationEventData = esObject.GetAttributeSet(typeof(ITransformationEventData)) as ITransformationEventData;
			if (transformationEventData == null)
			{
				return DataAccessResult.Failure();
			}
			// Unlike the OB transform, no base transform runs here, and the writer's result is
			// returned as is.
			return transformationEventWriter.SetParameterDBnumber(transformationEventData.TrafoDBNumber);
		}
	}
}
