/*
 * Internal contract for language font settings that can clear their cache.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	interface IInternalHmiDeviceLanguageFontSetting
	{
		void CleanUpCache();
	}
}
