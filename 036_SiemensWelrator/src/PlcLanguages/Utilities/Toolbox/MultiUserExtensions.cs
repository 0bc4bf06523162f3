using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.Multiuser.AutoMark;
using Siemens.Automation.Multiuser.UI.EditorUtilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// Extensions for Automation PLC Editor Multi-User support
    /// </summary>
    public static class MultiUserExtensions
    {
        #region ICoreObject Extensions

        /// <summary>
        /// Mark for checkin
        /// </summary>
        /// <param name="co">The ICoreObject representing the block</param>
        /// <param name="mark">The mark state</param>
        /// <remarks>If no multiuser markstate exists for the block no marking is performed.</remarks>
        public static void MarkForCheckin(this ICoreObject co, bool mark)
        {
            // Get mark state adapter
            IPropertyAdapter adapter = co.GetMultiuserMarkedAdapter();

            if (adapter != null)
            {
                // Mark block if mark state changes
                if (mark != IsMultiuserMarked(adapter))
                {
                    // Assigned only when the requested state differs from the current one, so a
                    // request that matches the existing state never writes to the adapter.
                    adapter.PropertyValue = mark;
                }
            }
        }

        /// <summary>
        /// Checks whether a ICoreObject is read only
        /// </summary>
        /// <param name="co">The ICoreObject representing the block</param>
        /// <returns>true if ICoreObject is read only (not marked); false if read write (marked)</returns>
        public static bool IsMultiuserReadOnly(this ICoreObject co)
        {
            // Get mark state adapter
            IPropertyAdapter adapter = co.GetMultiuserMarkedAdapter();

            // Objects without a mark state adapter are reported as writable, not read-only; only
            // an adapter whose value is not true makes this return true.
            return adapter != null ? !IsMultiuserMarked(adapter) : false;
        }

        /// <summary>
        /// Checks if block is marked for multiuser checkin
        /// </summary>
        /// <param name="co">The ICoreObject representing the block</param>
        /// <returns>True if block is marked for chackin; false otherwise</returns>
        public static bool IsMultiuserMarked(this ICoreObject co)
        {
            return IsMultiuserMarked(co.GetMultiuserMarkedAdapter());
        }

        /// <summary>
        /// Gets the markstate adapter for a ICoreObject
        /// </summary>
        /// <param name="co">The ICoreObject</param>
        /// <returns>The markstate adapter of the instance. If instance is not added to multiuser mark the adapter returned is null.</returns>
        public static IPropertyAdapter GetMultiuserMarkedAdapter(this ICoreObject co)
        {
            IPropertyAdapter propertyAdapter;
            // The object is cast to IBrowsable without a type check, so an ICoreObject that does
            // not implement it throws here instead of returning null.
            if (EditorUtilitiesFactory.TryGetMarkStateAdapter((IBrowsable)co, out propertyAdapter))
            {
                return propertyAdapter;
            }

            return null;
        }

        /// <summary>
        /// Adapt multiuser banner for the frame and the current ICoreObject
        /// </summary>
        /// <param name="co">The ICoreObject</param>
        /// <param name="frame">The frame</param>
        public static void AdaptMultiuserBanner(this ICoreObject co, IEditorFrame frame)
        {
            if (co == null)
            {
                return;
            }

            // to much delivery of TDBs is to slow, so we don't show banners with marking state
            if (co.IsTypeOf(typeof(TechnologicalDataBlockData)))
            {
                // Technological data blocks are skipped entirely, so their banner is never removed
                // by this method.
                return;
            }

            IPropertyAdapter adapter = co.GetMultiuserMarkedAdapter();
            // Objects without a mark state adapter keep their banner.
            if (adapter == null)
            {
                return;
            }

            // The banner is removed only when the mark state adapter itself is read-only; a
            // writable adapter leaves the banner in place.
            if (!adapter.ReadOnly)
            {
                return;
            }

            EditorUtilitiesFactory.RemoveMultiuserBannerPage(frame);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Containsthe project the working context a multiuser project?
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns>whether the project in the GW is a MU project.</returns>
        public static bool IsMultiUserProject(IWorkingContext workingContext)
        {
            return EditorUtilitiesFactory.IsMultiuserProjectOpened(workingContext);
        }

        /// <summary>
        /// Are we in the commissioning mode?
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns> whether we are in the commissioning mode.</returns>
        public static bool IsMultiuserCommissioningMode(this IWorkingContext workingContext)
        {
            return EditorUtilitiesFactory.IsDownloadInMultiuserCommissioning(workingContext);
        }

        /// <summary>
        /// removes mu banner from the frame
        /// </summary>
        /// <param name="frame"></param>
        public static void RemoveMultiuserBanner(IEditorFrame frame)
        {
            EditorUtilitiesFactory.RemoveMultiuserBannerPage(frame);
        }

        /// <summary>
        /// Checks if block is marked for multiuser checkin
        /// </summary>
        /// <param name="adapter">The IPropertyAdapter</param>
        /// <returns>true if block is marked for chackin; false otherwise</returns>
        public static bool IsMultiuserMarked(IPropertyAdapter adapter)
        {
            // A missing adapter or a null property value both count as not marked; the cast
            // assumes the value, when present, is a boolean.
            var propertyValue = adapter?.PropertyValue;
            return propertyValue != null && (bool)propertyValue;
        }
        #endregion

        #region  Automark
        /// <summary>
        /// Adds  AutomarkObject into  AutomarkObjects DS of the input command 
        /// </summary>
        /// <param name="command"> AutoMark command </param>
        /// <param name="autoMarkObject"> object to be added in </param>
        /// <returns> whether the object was added succesfully. </returns>
        public static bool AddMultiuserAutomarkObject(this ICommand command , object autoMarkObject)
        {
            // A null command is not guarded here; reading Arguments on it throws, unlike the two
            // Disable methods below.
            if (autoMarkObject == null || command.Arguments == null)
            {
                // False means nothing was added and command inspection was left unchanged.
                return false;
            }

            // Command inspection is switched off before the object is added here, whereas the list
            // overload below switches it off after adding.
            command.DisableCommandInspection();
            return command.AddAutomarkObject(autoMarkObject);
        }

        /// <summary>
        /// Adds all the objects within the list AutomarkObjects DS ofthe input command 
        /// </summary>
        /// <param name="command"> AutoMark command </param>
        /// <param name="autoMarkObjects"> list of objects to be added </param>
        public static void AddMultiuserAutomarkObjects(this ICommand command, List<object> autoMarkObjects)
        {
            if (autoMarkObjects == null || command.Arguments == null)
            {
                return;
            }
            
            // A null object list or null Arguments returns before this point, so inspection is
            // only disabled when the objects were handed to the command.
            command.AddAutomarkObjects(autoMarkObjects);
            command.DisableCommandInspection();
        }
        
        /// <summary>
        ///  Disables the Automark for the commnad.
        /// </summary>
        /// <param name="command"> AutoMark command </param>
        public static void DisableMultiuserAutomark(this ICommand command)
        {
            // Commands without arguments are ignored, so automark stays in its current state for
            // them.
            if (command == null || command.Arguments == null)
            {
                return;
            }

            command.DisableAutomark();
        }

        /// <summary>
        ///  Disables the ComandInspection for the AutoMark commnad.
        /// </summary>
        /// <param name="command"> AutoMark command </param>
        public static void DisableMultiuserCmdInspection(this ICommand command)
        {
            if (command == null || command.Arguments == null)
            {
                return;
            }

            command.DisableCommandInspection();
        }
        #endregion

        #region Internal. It would be good if the following method would run on the kernel only. Be careful when using the following methods.
        /// <summary>
        /// Gets an automark command, only active on preconditions
        /// </summary>
        /// <param name="workingContext">The working context</param>  
        /// <returns> AutoMark command, null if it is not found.</returns>
        public static ICommand GetMultiuserAutoMarkActiveCommand(this IWorkingContext workingContext)
        {
            // Find the dlc
            var dlcInterfaceFilter = new DlcLoadFilter
            {
                InterfaceIds = new List<string>
                {
                    typeof(IActiveAutoMarkCommandProvider).FullName,
                }
            };
            // Only the first loaded DLC offering the provider interface is used; an empty result
            // falls through to a null service and a null command.
            var dlcs = workingContext.DlcManager.Load(dlcInterfaceFilter, false);
            if (dlcs == null)
            {
                return null;
            }

            // Get the interface
            var activeAutoMarkCommandProvider = dlcs.FirstOrDefault()?.GetService<IActiveAutoMarkCommandProvider>();
            // Null when no provider was found or no command is currently active.
            return activeAutoMarkCommandProvider?.CurrentActiveCommand;
        }
        #endregion
    }
}
