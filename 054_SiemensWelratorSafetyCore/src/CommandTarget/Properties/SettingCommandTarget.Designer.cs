using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Siemens.Welrator.Safety.Core.CommandTarget.Properties
{
    /// <summary>
    /// A strongly-typed resource class for looking up localized strings of the settings command target.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class SettingCommandTarget
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        private SettingCommandTarget()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Siemens.Simatic.Safety.Core.CommandTarget.SettingCommandTarget", typeof(SettingCommandTarget).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string MsgActivateFChangelog
        {
            get
            {
                return ResourceManager.GetString("MsgActivateFChangelog", resourceCulture);
            }
        }

        internal static string MsgCaptionCleanUpCompiledBlocks
        {
            get
            {
                return ResourceManager.GetString("MsgCaptionCleanUpCompiledBlocks", resourceCulture);
            }
        }

        internal static string MsgChangeDriverBlockVersion
        {
            get
            {
                return ResourceManager.GetString("MsgChangeDriverBlockVersion", resourceCulture);
            }
        }

        internal static string MsgChangeFailsafeBlockVersion
        {
            get
            {
                return ResourceManager.GetString("MsgChangeFailsafeBlockVersion", resourceCulture);
            }
        }

        internal static string MsgChangeFailsafeBlockVersionWithValidation
        {
            get
            {
                return ResourceManager.GetString("MsgChangeFailsafeBlockVersionWithValidation", resourceCulture);
            }
        }

        internal static string MsgChangeSerialNumber
        {
            get
            {
                return ResourceManager.GetString("MsgChangeSerialNumber", resourceCulture);
            }
        }

        internal static string MsgChangeSystemBlockVersion
        {
            get
            {
                return ResourceManager.GetString("MsgChangeSystemBlockVersion", resourceCulture);
            }
        }

        internal static string MsgCleanCompilerGeneratedObjects
        {
            get
            {
                return ResourceManager.GetString("MsgCleanCompilerGeneratedObjects", resourceCulture);
            }
        }

        internal static string MsgCleanUpCompiledBlocks
        {
            get
            {
                return ResourceManager.GetString("MsgCleanUpCompiledBlocks", resourceCulture);
            }
        }

        internal static string MsgConsistentUploadEnabled
        {
            get
            {
                return ResourceManager.GetString("MsgConsistentUploadEnabled", resourceCulture);
            }
        }

        internal static string MsgCreationOfDriverIdbWithoutPrefixEnabled
        {
            get
            {
                return ResourceManager.GetString("MsgCreationOfDriverIdbWithoutPrefixEnabled", resourceCulture);
            }
        }

        internal static string MsgFastCommissioningCompileKind
        {
            get
            {
                return ResourceManager.GetString("MsgFastCommissioningCompileKind", resourceCulture);
            }
        }

        internal static string MsgFastCommissioningMode
        {
            get
            {
                return ResourceManager.GetString("MsgFastCommissioningMode", resourceCulture);
            }
        }

        internal static string MsgFormFCChanged
        {
            get
            {
                return ResourceManager.GetString("MsgFormFCChanged", resourceCulture);
            }
        }

        internal static string MsgFromDBChanged
        {
            get
            {
                return ResourceManager.GetString("MsgFromDBChanged", resourceCulture);
            }
        }

        internal static string MsgFromFBChanged
        {
            get
            {
                return ResourceManager.GetString("MsgFromFBChanged", resourceCulture);
            }
        }

        internal static string MsgLocalDataLength
        {
            get
            {
                return ResourceManager.GetString("MsgLocalDataLength", resourceCulture);
            }
        }

        internal static string MsgNumberBehaviorChanged
        {
            get
            {
                return ResourceManager.GetString("MsgNumberBehaviorChanged", resourceCulture);
            }
        }

        internal static string MsgSafetyModeDisable
        {
            get
            {
                return ResourceManager.GetString("MsgSafetyModeDisable", resourceCulture);
            }
        }

        internal static string MsgToDBChanged
        {
            get
            {
                return ResourceManager.GetString("MsgToDBChanged", resourceCulture);
            }
        }

        internal static string MsgToFBChanged
        {
            get
            {
                return ResourceManager.GetString("MsgToFBChanged", resourceCulture);
            }
        }

        internal static string MsgToFCChanged
        {
            get
            {
                return ResourceManager.GetString("MsgToFCChanged", resourceCulture);
            }
        }

        internal static string MsgVariableCommunicationEnabled
        {
            get
            {
                return ResourceManager.GetString("MsgVariableCommunicationEnabled", resourceCulture);
            }
        }
    }
}
