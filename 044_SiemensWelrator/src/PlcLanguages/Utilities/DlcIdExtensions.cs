using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Defines extension methods for <see cref="IDlcManager"/> to use <see cref="DlcId{TDlc}"/>.
    /// </summary>    
    public static class DlcIdExtensions
    {
        /// <summary>
        /// Loads the specified DLC.
        /// </summary>
        /// <typeparam name="TDlc">
        /// The type of the DLC to load.
        /// </typeparam>
        /// <param name="dlcManager">
        /// The DLC manager.
        /// </param>
        /// <param name="dlcId">
        /// The strongly-typed identifier specifying the DLC to load.
        /// </param>
        /// <returns>
        /// The loaded DLC.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="dlcManager"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified <paramref name="dlcId"/> is empty.
        /// </exception>
        /// <exception cref="Automation.Basics.DlcLoadException">
        /// The specified DLC could not be loaded.
        /// </exception>
        public static TDlc LoadByDlcId<TDlc>(this IDlcManager dlcManager, DlcId<TDlc> dlcId)
        {
            // Checked here because the core methods do no argument validation of their own.
            if (dlcManager == null) { throw new System.ArgumentNullException(nameof(dlcManager)); }
            // An empty id is rejected before loading so no load is attempted with a null service
            // id.
            if (dlcId.IsEmpty) { throw new System.ArgumentException("The specified DlcId must not be empty.", nameof(dlcId)); }
            // This overload always throws on failure.
            return LoadByDlcIdCore(dlcManager, dlcId, throwOnError: true);
        }

        /// <summary>
        /// Creates a temporary scope for the specified DLC.
        /// </summary>
        /// <typeparam name="TDlc">
        /// The type of the DLC.
        /// </typeparam>
        /// <param name="dlcManager">
        /// The DLC Manager.
        /// </param>
        /// <param name="dlcId">
        /// The strongly-typed identifier specifying the DLC to load.
        /// </param>
        /// <param name="instance">
        /// The loaded DLC.
        /// </param>
        /// <returns>
        /// An <see cref="System.IDisposable"/> that unloads the DLC when disposed.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="dlcManager"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified <paramref name="dlcId"/> is empty.
        /// </exception>
        /// <exception cref="Automation.Basics.DlcLoadException">
        /// The specified DLC could not be loaded.
        /// </exception>
        public static IDisposable LoadTemporaryByDlcId<TDlc>(this IDlcManager dlcManager, DlcId<TDlc> dlcId, out TDlc instance)
        {
            if (dlcManager == null) { throw new System.ArgumentNullException(nameof(dlcManager)); }
            if (dlcId.IsEmpty) { throw new System.ArgumentException("The specified DlcId must not be empty.", nameof(dlcId)); }
            // The returned IDisposable must be disposed to unload the DLC that was loaded here.
            return LoadTemporaryByDlcIdCore(dlcManager, dlcId, throwOnError: true, instance: out instance);
        }

        /// <summary>
        /// Loads the specified DLC.
        /// </summary>
        /// <typeparam name="TDlc">
        /// The type of the DLC to load.
        /// </typeparam>
        /// <param name="dlcManager">
        /// The DLC manager.
        /// </param>
        /// <param name="dlcId">
        /// The strongly-typed identifier specifying the DLC to load.
        /// </param>
        /// <param name="throwOnError">
        /// If true, a <see cref="Automation.Basics.DlcLoadException"/> is thrown in case the DLC
        /// could not be loaded or if it could not be converted to the specified <typeparamref name="TDlc"/>
        /// type. Otherwise, the default value for <typeparamref name="TDlc"/> is returned.
        /// </param>
        /// <returns>
        /// The loaded DLC.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="dlcManager"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified <paramref name="dlcId"/> is empty.
        /// </exception>
        /// <exception cref="Automation.Basics.DlcLoadException">
        /// The specified DLC could not be loaded.
        /// </exception>
        public static TDlc LoadByDlcId<TDlc>(this IDlcManager dlcManager, DlcId<TDlc> dlcId, bool throwOnError)
        {
            if (dlcManager == null) { throw new System.ArgumentNullException(nameof(dlcManager)); }
            if (dlcId.IsEmpty) { throw new System.ArgumentException("The specified DlcId must not be empty.", nameof(dlcId)); }
            return LoadByDlcIdCore(dlcManager, dlcId, throwOnError);
        }

        /// <summary>
        /// Creates a temporary scope for the specified DLC.
        /// </summary>
        /// <typeparam name="TDlc">
        /// The type of the DLC.
        /// </typeparam>
        /// <param name="dlcManager">
        /// The DLC Manager.
        /// </param>
        /// <param name="dlcId">
        /// The strongly-typed identifier specifying the DLC to load.
        /// </param>
        /// <param name="throwOnError">
        /// If true, a <see cref="Automation.Basics.DlcLoadException"/> is thrown in case the DLC
        /// could not be loaded or if it could not be converted to the specified <typeparamref name="TDlc"/>
        /// type. Otherwise, the default value for <typeparamref name="TDlc"/> is passed in as instance.
        /// </param>
        /// <param name="instance">
        /// The loaded DLC.
        /// </param>
        /// <returns>
        /// An <see cref="System.IDisposable"/> that unloads the DLC when disposed.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="dlcManager"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified <paramref name="dlcId"/> is empty.
        /// </exception>
        /// <exception cref="Automation.Basics.DlcLoadException">
        /// The specified DLC could not be loaded.
        /// </exception>
        public static IDisposable LoadTemporaryByDlcId<TDlc>(this IDlcManager dlcManager, DlcId<TDlc> dlcId, bool throwOnError, out TDlc instance)
        {
            if (dlcManager == null) { throw new System.ArgumentNullException(nameof(dlcManager)); }
            if (dlcId.IsEmpty) { throw new System.ArgumentException("The specified DlcId must not be empty.", nameof(dlcId)); }
            // With throwOnError false, instance may be default and the returned disposable then
            // does nothing.
            return LoadTemporaryByDlcIdCore(dlcManager, dlcId, throwOnError, out instance);
        }

        /// <summary>
        /// Loads the specified DLC.
        /// </summary>
        /// <typeparam name="TDlc">
        /// The type of the DLC to load.
        /// </typeparam>
        /// <param name="dlcManager">
        /// The DLC manager.
        /// </param>
        /// <param name="dlcId">
        /// The strongly-typed identifier specifying the DLC to load.
        /// </param>
        /// <param name="throwOnError">
        /// Specifies whether the error handling. If throwOnError is Yes, a <see cref="Automation.Basics.DlcLoadException"/> is thrown in case the DLC
        /// could not be loaded or if it could not be converted to the specified <typeparamref name="TDlc"/>
        /// type. Otherwise, the default value for <typeparamref name="TDlc"/> is returned.
        /// </param>
        /// <returns>
        /// The loaded DLC.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="dlcManager"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified <paramref name="dlcId"/> is empty.
        /// </exception>
        /// <exception cref="Automation.Basics.DlcLoadException">
        /// The specified DLC could not be loaded.
        /// </exception>
        public static TDlc LoadByDlcId<TDlc>(this IDlcManager dlcManager, DlcId<TDlc> dlcId, ThrowOnError throwOnError)
        {
            if (dlcManager == null) { throw new System.ArgumentNullException(nameof(dlcManager)); }
            if (dlcId.IsEmpty) { throw new System.ArgumentException("The specified DlcId must not be empty.", nameof(dlcId)); }
            // Any value other than ThrowOnError.Yes is treated as not throwing.
            return LoadByDlcIdCore(dlcManager, dlcId, throwOnError == ThrowOnError.Yes);
        }

        /// <summary>
        /// Creates a temporary scope for the specified DLC.
        /// </summary>
        /// <typeparam name="TDlc">
        /// The type of the DLC.
        /// </typeparam>
        /// <param name="dlcManager">
        /// The DLC Manager.
        /// </param>
        /// <param name="dlcId">
        /// The strongly-typed identifier specifying the DLC to load.
        /// </param>
         /// <param name="throwOnError">
        /// Specifies whether the error handling. If throwOnError is Yes, a <see cref="Automation.Basics.DlcLoadException"/> is thrown in case the DLC
        /// could not be loaded or if it could not be converted to the specified <typeparamref name="TDlc"/>
        /// type. Otherwise, the default value for <typeparamref name="TDlc"/> is returned.
        /// </param>
        /// <param name="instance">
        /// The loaded DLC.
        /// </param>
        /// <returns>
        /// An <see cref="System.IDisposable"/> that unloads the DLC when disposed.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="dlcManager"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified <paramref name="dlcId"/> is empty.
        /// </exception>
        /// <exception cref="Automation.Basics.DlcLoadException">
        /// The specified DLC could not be loaded.
        /// </exception>
        public static IDisposable LoadTemporaryByDlcId<TDlc>(this IDlcManager dlcManager, DlcId<TDlc> dlcId, ThrowOnError throwOnError, out TDlc instance)
        {
            if (dlcManager == null) { throw new System.ArgumentNullException(nameof(dlcManager)); }
            if (dlcId.IsEmpty) { throw new System.ArgumentException("The specified DlcId must not be empty.", nameof(dlcId)); }
            return LoadTemporaryByDlcIdCore(dlcManager, dlcId, throwOnError == ThrowOnError.Yes, out instance);
        }

        /// <summary>
        /// Loads by the string form of the id, then checks that the DLC implements TDlc before
        /// casting.
        /// </summary>
        private static TDlc LoadByDlcIdCore<TDlc>(IDlcManager dlcManager, DlcId<TDlc> dlcId, bool throwOnError)
        {
            IDlc dlc = dlcManager.Load((string)dlcId, throwOnError);
            // The is check also fails for a null DLC, so a failed non-throwing load falls through
            // to default.
            if (!(dlc is TDlc))
            {
                if (throwOnError)
                {
                    // A DLC of the wrong type is reported as InvalidOperationException, not as a
                    // load exception.
                    throw new System.InvalidOperationException($"The Dlc {dlc.ClassName} does not implement {typeof(TDlc)}.");
                }
                // In non-throwing mode both a failed load and a wrong type give default(TDlc).
                return default;
            }
            return (TDlc)dlc;
        }

        private static IDisposable LoadTemporaryByDlcIdCore<TDlc>(IDlcManager dlcManager, DlcId<TDlc> dlcId, bool throwOnError, out TDlc instance)
        {
            // Calls the bool overload, which repeats the argument checks before loading.
            instance = LoadByDlcId(dlcManager, dlcId, throwOnError);
            var dlc = (IDlc)instance;
            // Unloading is only arranged for a loaded instance; otherwise a no-op disposable is
            // returned so callers can always dispose.
            return dlc != null
                ? OnDispose.Invoke(() => dlcManager.Unload(dlc))
                : OnDispose.DoNothing();
        }
    }

}
