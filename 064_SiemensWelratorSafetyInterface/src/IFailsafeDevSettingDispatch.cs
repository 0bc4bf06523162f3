/*
 * Joins developer-setting queries with non-persisted settings and reports F plug-in installation.
 */
using Siemens.Welrator.Safety.Interface.Util;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeDevSettingDispatch : IFailsafeDevSetting, INonPersistedDevSettings
   {
      bool IsFPlugInInstalled { get; }
   }
}
