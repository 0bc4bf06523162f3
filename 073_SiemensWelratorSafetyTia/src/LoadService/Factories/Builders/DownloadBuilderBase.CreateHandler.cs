/*
 * Declares the handler-creation step shared by download builders: each subclass returns its
 * failsafe download handler for the given load data, and the constructor passes its dependencies
 * to BuilderBase.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
	internal abstract partial class DownloadBuilderBase : BuilderBase
	{
		public abstract IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData);

		protected DownloadBuilderBase(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic) : base(classifier, downloadServiceBlFactory, fBlockLogic)
		{
		}
	}
}
