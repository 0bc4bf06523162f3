using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Adapter for ES -> ASOM transformations
	/// </summary>
	internal abstract class AbstractAdapter : ITransformerAdapter
	{
		private readonly ITransformer m_Transformer;

		/// <summary>
		/// Called once per EStoAS call, so every transformation works with a fresh writer.
		/// </summary>
		protected abstract ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject);

		protected AbstractAdapter(ITransformer transformer, uint classRid)
		{
			m_Transformer = transformer ?? throw new ArgumentNullException("transformer");
			ClassRid = classRid;
		}

		/// <summary>
		/// ClassRID of ASObject
		/// </summary>
		public uint ClassRid { get; }

		/// <summary>
		/// ES -> ASOM transformation method
		/// </summary>
		/// <param name="esObject">ES object</param>
		/// <param name="asObject">ASOM object</param>
		/// <param name="context">Context for transformation process</param>
		/// <returns>DAC result object</returns>
		public IDataAccessResult EStoAS(ICoreObject esObject, IAsDataMapper asObject, ILoadContextWithoutOms context)
		{
			// The arguments are checked before the writer is created. esObject itself is not
			// checked here.
			if (asObject == null)
				throw new ArgumentNullException("asObject");
			if (context == null)
				throw new ArgumentNullException("context");

			ASObjectSimpleWriter writer = CreateWriter(asObject);
			return m_Transformer.EStoAS(esObject, writer, context);
		}
		
	}
}
