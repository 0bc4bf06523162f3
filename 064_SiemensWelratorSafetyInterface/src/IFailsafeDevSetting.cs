/*
 * Reports whether the given developer setting is active.
 */
using Siemens.Welrator.Safety.Interface.Util;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeDevSetting
   {
      bool IsDeveloperSettingActive(DevelopmentSettings developmentSetting);
   }
}
