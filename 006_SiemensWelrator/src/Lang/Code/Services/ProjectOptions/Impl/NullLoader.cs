/*
 * A loader whose Load does nothing, shared through a single static instance returned by
 * LazyValue.Get.
 */
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	internal class NullLoader : IProjectOptionLoader
	{
		private static NullLoader s_NullInstance;
		
		public static NullLoader Instance => LazyValue.Get(ref s_NullInstance, () => new NullLoader());

		private NullLoader()
		{
		}
		public void Load()
		{
		}
	}
}
