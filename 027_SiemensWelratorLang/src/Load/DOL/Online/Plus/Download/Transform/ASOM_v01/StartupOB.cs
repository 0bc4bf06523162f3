using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Startup OB object.
	/// </summary>
	internal class StartupOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StartupOB"/> class.
		/// </summary>
		public StartupOB(): base()
		{
			this.Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var startupOBWriter = Guard.ThrowIfArgumentIsNotOfType<IStartupOBWriter>(simpleWriter, "simpleWriter");

			// GetEventLinks returns the overall result together with the links; the result is
			// checked before the links are used, so a failed lookup writes nothing to the startup
			// OB.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// Each link is written in order, and the first failed write is returned at once,
			// leaving any earlier links already set on the writer. An empty list writes nothing
			// and succeeds.
			foreach (var link in eventLinks)
			{
				// The cast to uint keeps the bits of the link value; a negative link would become
				// a large unsigned number.
				r = startupOBWriter.SetStartupEvent((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
