/*
 * Registers the fail-safe device-setting service when attached, then registers the IxrorioNeo
 * environment service only if that setting reports the F plug-in as installed. Create hands out
 * the resolved environment or a plain one.
 */
using System;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.HwConfiguration.FHwcn.IxrorioNeo;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.IxrorioNeo
{
    class IxrorioNeoEnvironmentLoaderDlc : AbstractDlc, IIxrorioNeoEnvironmentLoader
    {
        /// <summary>
        /// True only when the resolved setting is the dispatch type and its IsFPlugInInstalled flag
        /// is set. A setting of any other type, or none, counts as not installed.
        /// </summary>
        private bool IsFPluginInstalled
        {
            get { return Resolve<IFailsafeDevSetting>() is IFailsafeDevSettingDispatch && (Resolve<IFailsafeDevSetting>() as IFailsafeDevSettingDispatch).IsFPlugInInstalled; }
        }

        private IxrorioNeoEnvironmentLoaderDlc()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // Must come before the IsFPluginInstalled check, because that property resolves the
            // service registered here.
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            if (IsFPluginInstalled)
            {
                Register<IIxrorioNeoEnvironment>(Dlcs.IxrorioNeoEnvironmentDevLogic);
            }
        }

        public IIxrorioNeoEnvironment Create()
        {
            // Without the plug-in a plain IxrorioNeoEnvironment is returned instead of a resolved
            // service.
            if (!IsFPluginInstalled)
            {
                return new IxrorioNeoEnvironment();
            }
            // Reached only with the plug-in installed, so the environment should have been
            // registered in OnPostAttach. A null resolve throws instead of returning null.
            IIxrorioNeoEnvironment ixrorioEnv = Resolve<IIxrorioNeoEnvironment>();
            if (ixrorioEnv == null)
            {
                throw new InvalidOperationException();
            }

            return ixrorioEnv;
        }
    }
}
