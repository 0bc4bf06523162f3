/*
 * Project option service that keeps nothing. Reads give the type's default value, TryGetValue
 * reports false, and writes and removals are discarded. The single instance is obtained through
 * LazyValue.Get with a factory that creates a new object.
 */
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal class NullProjectOptionService : IProjectOptionService
    {
        private static IProjectOptionService s_NullInstance;

        private NullProjectOptionService()
        {
        }

        public static IProjectOptionService Instance
        {
            get { return LazyValue.Get(ref s_NullInstance, () => new NullProjectOptionService()); }
        }

        /// <summary>
        /// For example, a bool option reads as false and a reference-type option as null, no matter
        /// what was set before.
        /// </summary>
        public T GetValue<T>(ProjectOption<T> option, object context)
        {
            return default(T);
        }

        public void SetValue<T>(ProjectOption<T> option, object context, T value)
        {
        }

	    public bool TryGetValue<T>(ProjectOption<T> option, object context, out T value)
	    {
			value = default(T);
		    return false;
	    }

	    public void Remove<T>(ProjectOption<T> option, object context)
        {
        }
    }
}
