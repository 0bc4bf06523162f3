using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    ///  Incapsulates the retrieval of texts out of the classic resource files
    /// </summary>
    /// <remarks>
    /// This service is used to load string out of classic resource with different languages. It implements the IDisoposed interface.
    /// If this interface was disposed, the handles to the classic resources were free. So if you want to use this service for the whole 
    /// lifetime of your component, because it is a performance bottleneck to load localized resource strings. If you only need this service at once,
    /// use the static method <see cref="LoadStringEx"/>.
    /// </remarks>
    public class LoadStringOutOfClassicResources : ILoadStringOutOfClassicResources, IDisposable
    {
        // Assumption here is that a Win32 dll is always referenced by file name
        // and does not end in ".dll" for all intents and purposes.
        // If dotnet dll names contains dots prio to '.dll' you need to improve code
        private const String m_DllExtension = ".dll";

        /// <summary>
        /// Holds a format string with {0} for the language letter. For example, the directory "bin"
        /// gives "bin\S7usfal{0}.dll", and letter "a" turns that into "bin\S7usfala.dll".
        /// </summary>
        private string m_ResourceDllPathTemplate;

        string m_ClassicResourceDllSearchDirectory;
        public string ClassicResourceDllSearchDirectory
        {
            get
            {
                return m_ClassicResourceDllSearchDirectory;
            }
            set
            {
                // A separator is appended only when one is missing. A null directory leaves just
                // the bare file name.
                m_ClassicResourceDllSearchDirectory = value;
                this.m_ResourceDllPathTemplate = value;
                if (value != null)
                {
                    if (!value.EndsWith(new string(Path.DirectorySeparatorChar, 1), StringComparison.InvariantCulture))
                    {
                        this.m_ResourceDllPathTemplate = value + Path.DirectorySeparatorChar.ToString();
                    }
                }
                this.m_ResourceDllPathTemplate += @"S7usfal{0}.dll";
            }
        }

        /// <summary>
        /// Both handles are owned by this instance and are freed in Dispose. They are passed by ref
        /// to LoadStringEx, which loads them or replaces them.
        /// </summary>
        private IntPtr m_DefaultResourceDllHandle = IntPtr.Zero;
        private IntPtr m_LocalizedResourceDllHandle = IntPtr.Zero;
        /// <summary>
        /// This must equal the fallback letter of MapTwoLetterISOLanguageNameToLetter, so that
        /// unmapped languages take the default-resource branch.
        /// </summary>
        private readonly string m_DefaultLanguageLetter = "b";
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadStringOutOfClassicResources"/> class.
        /// </summary>
        public LoadStringOutOfClassicResources()
        {
            this.ClassicResourceDllSearchDirectory = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="LoadStringOutOfClassicResources"/> class.
        /// </summary>
        ~LoadStringOutOfClassicResources()
        {
            // The handles are native, so the finalizer frees them when Dispose was never called.
            Dispose(false);
        }

        /// <summary>
        /// Loads the a string out of classic resource files (S7USFALa.dll or S7USFALb.dll for example)
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="resourceId">The resource id.</param>
        /// <returns></returns>
        public String LoadString(CultureInfo cultureInfo, UInt32 resourceId)
        {
            // An ArgumentNullException from LoadStringEx is rewrapped as RseException with the
            // resource id; an RseException about missing default resources passes through
            // unchanged.
            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo");
            }
            try
            {
                // The instance fields are passed by ref, so a loaded handle and its language
                // letter are reused across calls.
                return LoadStringEx(cultureInfo, resourceId, m_DefaultLanguageLetter, m_ResourceDllPathTemplate, ref m_UsedLanguageNameLetter, ref m_LocalizedResourceDllHandle, ref m_DefaultResourceDllHandle);
            }
            catch (ArgumentNullException ex)
            {
                throw new RseException(String.Format(CultureInfo.InvariantCulture, "Could not retrieve the Resource string for the given ID: {0}", resourceId), ex);
            }
        }

        /// <summary>
        /// Loads the string ex.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="resourceId">The resource id.</param>
        /// <param name="defaultLanguageLetter">The default language letter.</param>
        /// <param name="resourceDllPathTemplate">The resource DLL path template.</param>
        /// <param name="usedLanguageNameLetter">The used language name letter.</param>
        /// <param name="localizedResourceDllHandle">The localized resource DLL handle.</param>
        /// <param name="defaultResourceDllHandle">The default resource DLL handle.</param>
        /// <returns></returns>
        public static String LoadStringEx(CultureInfo cultureInfo, UInt32 resourceId, string defaultLanguageLetter, string resourceDllPathTemplate, ref string usedLanguageNameLetter, ref IntPtr localizedResourceDllHandle, ref IntPtr defaultResourceDllHandle)
        {
            // Callers own the handles passed by ref and must keep them, together with
            // usedLanguageNameLetter, for later calls.
            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo");
            }
            if (defaultLanguageLetter == null)
            {
                throw new ArgumentNullException("defaultLanguageLetter");
            }
            if (resourceDllPathTemplate == null)
            {
                throw new ArgumentNullException("resourceDllPathTemplate");
            }

            // Switch according to the identified language
            string requestedLanguageLetter = MapTwoLetterISOLanguageNameToLetter(cultureInfo.TwoLetterISOLanguageName);

            // Only a non-default language uses the localized handle; the default language touches
            // only the default handle.
            if (requestedLanguageLetter != defaultLanguageLetter)
            {
                // usedLanguageNameLetter records which language the localized handle belongs to.
                // For example, a call for "de" loads letter "a"; a later call for "fr" frees that
                // handle and loads "c".
                if (localizedResourceDllHandle == IntPtr.Zero)
                {
                    // Try loading localized dll
                    localizedResourceDllHandle = LoadResourceDll(requestedLanguageLetter, resourceDllPathTemplate);
                    if (localizedResourceDllHandle == IntPtr.Zero)
                    {
                        // if this fails, try use default dll
                        usedLanguageNameLetter = null;
                    }
                    else
                    {
                        usedLanguageNameLetter = requestedLanguageLetter;
                    }
                }
                else if (usedLanguageNameLetter != requestedLanguageLetter)
                {
                    // if localizedResourceDllHandle has been loaded already, we need to check if previous language is the same as requested one
                    // and free classic resource handle if they are different                 
                    if (FreeLibrary(localizedResourceDllHandle))
                    {
                        // set classic resource handle as IntPtr.Zero
                        localizedResourceDllHandle = IntPtr.Zero;
                    }

                    // Try loading localized dll
                    localizedResourceDllHandle = LoadResourceDll(requestedLanguageLetter, resourceDllPathTemplate);
                    if (localizedResourceDllHandle == IntPtr.Zero)
                    {
                        // if this fails, try use default dll
                        usedLanguageNameLetter = null;
                    }
                    else
                    {
                        usedLanguageNameLetter = requestedLanguageLetter;
                    }
                }
            }
            else if (defaultResourceDllHandle == IntPtr.Zero)
            {
                // This throws RseException when the default DLL cannot be loaded.
                defaultResourceDllHandle = LoadDefaultResourceDll(defaultLanguageLetter, resourceDllPathTemplate);
            }

            string result;
            if (requestedLanguageLetter != defaultLanguageLetter)
            {
                if (localizedResourceDllHandle != IntPtr.Zero)
                {
                    // Passing Capacity + 1 (256) counts the terminating null; LoadString truncates
                    // longer texts to 255 characters.
                    StringBuilder value = new StringBuilder(255);
                    // LoadString returns 0 when the id is absent, which falls back to the default
                    // resource.
                    if (LoadString(localizedResourceDllHandle, resourceId, value, value.Capacity + 1) != 0)
                    {
                        result = value.ToString();
                    }
                    else
                    {
                        defaultResourceDllHandle = defaultResourceDllHandle != IntPtr.Zero ? defaultResourceDllHandle : LoadDefaultResourceDll(defaultLanguageLetter, resourceDllPathTemplate);
                        result = LoadStringOutOfDefaultResource(resourceId, defaultResourceDllHandle, defaultLanguageLetter, resourceDllPathTemplate);
                    }
                }
                else
                {
                    defaultResourceDllHandle = defaultResourceDllHandle != IntPtr.Zero ? defaultResourceDllHandle : LoadDefaultResourceDll(defaultLanguageLetter, resourceDllPathTemplate);
                    result = LoadStringOutOfDefaultResource(resourceId, defaultResourceDllHandle, defaultLanguageLetter, resourceDllPathTemplate);
                }
            }
            else
            {
                result = LoadStringOutOfDefaultResource(resourceId, defaultResourceDllHandle, defaultLanguageLetter, resourceDllPathTemplate);
            }
            return result;
        }

        /// <summary>
        /// Loads the string out of default resource.
        /// </summary>
        /// <param name="resourceId">The resource id.</param>
        /// <param name="defaultResourceDllHandle">The default resource DLL handle.</param>
        /// <param name="defaultLanguageLetter">The default language letter.</param>
        /// <param name="resourceDllPathTemplate">The resource DLL path template.</param>
        /// <returns></returns>
        /// <exception cref="RseException"></exception>
        public static String LoadStringOutOfDefaultResource(UInt32 resourceId, IntPtr defaultResourceDllHandle, string defaultLanguageLetter, string resourceDllPathTemplate)
        {
            StringBuilder value = new StringBuilder(255);

            if (defaultResourceDllHandle == IntPtr.Zero)
            {
                defaultResourceDllHandle = LoadDefaultResourceDll(defaultLanguageLetter, resourceDllPathTemplate);
            }

            // A missing id in the default DLL throws rather than returning an empty string.
            if (LoadString(defaultResourceDllHandle, resourceId, value, value.Capacity + 1) == 0)
            {
                throw new RseException("No default resource available. Classic resources not up to date?");
            }

            return value.ToString();
        }

        /// <summary>
        /// Loads the resource dll.
        /// </summary>
        /// <param name="languageExtension">The language extension.</param>
        /// <param name="resourceDllPathTemplate">The resource DLL path template.</param>
        /// <returns></returns>
        public static IntPtr LoadResourceDll(string languageExtension, string resourceDllPathTemplate)
        {
            // Load resource dll for language
            return LoadLibraryEx(String.Format(CultureInfo.InvariantCulture, resourceDllPathTemplate, languageExtension), IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
        }

        /// <summary>
        /// Loads the we default resource dll.
        /// </summary>
        /// <param name="languageExtension">The language extension.</param>
        /// <param name="resourceDllPathTemplate">The resource DLL path template.</param>
        /// <returns></returns>
        /// <exception cref="RseException">Thrown, if no default resources are available at all</exception>
        public static IntPtr LoadDefaultResourceDll(string languageExtension, string resourceDllPathTemplate)
        {
            // Unlike LoadResourceDll, a failed load here throws instead of returning IntPtr.Zero.
            IntPtr result = LoadResourceDll(languageExtension, resourceDllPathTemplate);
            if (result == IntPtr.Zero)
            {
                throw new RseException("No Default Classic Resource available.");
            }
            return result;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes all handles to classic resource files.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        string m_UsedLanguageNameLetter;
        #endregion

        #region extern methods

        /// <summary>
        /// LoadLibraryEx returns IntPtr.Zero on failure. With LOAD_LIBRARY_AS_DATAFILE the module
        /// is mapped for resource access only, and its entry point is not run.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// The return value is the number of characters copied, or 0 when the resource is not
        /// found.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadString", CharSet = CharSet.Unicode)]
        private static extern int LoadString(IntPtr hInstance, UInt32 uID, StringBuilder lpBuffer, int nBufferMax);

        // LoadLibraryEx flags
        private const uint LOAD_LIBRARY_AS_DATAFILE = 2;
        #endregion

        #region helper methods
        /// <summary>
        /// Mapping des ISO zweistelligen Sprachkuerzel auf den historischen Sprachbuchstaben.
        /// Die Großschreibung ist dabei nicht zu beachten.
        /// </summary>
        /// <param name="twoLetterISOLangangeName">Kuerzel</param>
        /// <returns>Sprachbuchstabe</returns>
        public static string MapTwoLetterISOLanguageNameToLetter(string twoLetterISOLangangeName)
        {
            // The comparison is ordinal and case-sensitive: "DE" maps to the default letter.
            // TwoLetterISOLanguageName yields lowercase codes, and every language not listed gets
            // "b".
            switch (twoLetterISOLangangeName)
            {
                case "de": return "a";
                case "fr": return "c";
                case "es": return "d";
                case "it": return "e";
                case "ja": return "j";
                case "zh": return "k";
                default: return "b";
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The handles are unmanaged, so they are freed on both paths, and zeroing them makes a
            // second call free nothing.
            if (!this.disposed)
            {
                if (m_DefaultResourceDllHandle != IntPtr.Zero)
                {
                    FreeLibrary(m_DefaultResourceDllHandle);
                    m_DefaultResourceDllHandle = IntPtr.Zero;
                }
                if (m_LocalizedResourceDllHandle != IntPtr.Zero)
                {
                    FreeLibrary(m_LocalizedResourceDllHandle);
                    m_LocalizedResourceDllHandle = IntPtr.Zero;
                }
            }
            this.disposed = true;
        }
        #endregion
    }
}
