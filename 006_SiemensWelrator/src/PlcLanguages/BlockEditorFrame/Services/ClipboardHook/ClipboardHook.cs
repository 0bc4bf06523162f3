/*
 * Passes the editor's copy and insert notifications on to clipboard listeners that are found and
 * loaded through the DLC manager. On copy, listeners get a wrapper that forwards reads and writes
 * but refuses to set a value whose runtime type name matches a format present when the wrapper was
 * made. On insert, they get a wrapper that allows reading only. Discovery filters DLC meta infos
 * by the listener interface id, loads each matching service id and throws if a loaded DLC lacks
 * the listener interface. The sequence is kept in m_Listeners through LazyValue.Get, and Dispose
 * unloads each listener DLC it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using IDataObject = System.Windows.Forms.IDataObject;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.ClipboardHook
{
    /// <summary>
    ///   Provides access to the clipboard operations of the block editor and all registered listeners.
    ///   If a new listener is registered it will automatically be used by this clipboard hook
    ///   as well.
    /// </summary>
    internal class ClipboardHook : IEditorClipboardHook, IDisposable
    {
        #region Constructors

        /// <summary>
        ///   Instantiates a new clipboard hook that will forward clipboard calls to all available
        ///   clipboard listeners.
        /// </summary>
        /// <param name="dlcManager">
        ///   The <see cref="IDlcManager" /> that provides access to all registered listeners.
        /// </param>
        /// <param name="block">
        ///   The block the editor shows whose content might get copied.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="dlcManager" /> or <paramref name="block" /> is <c>null</c>.
        /// </exception>
        public ClipboardHook(IDlcManager dlcManager, ICoreObject block)
        {
            if (dlcManager == null) throw new ArgumentNullException(nameof(dlcManager));
            if (block == null) throw new ArgumentNullException(nameof(block));

            m_DlcManager = dlcManager;
            m_Block = block;
        }

        #endregion

        #region Members

        /// <summary>
        /// Interface id used as the only entry of the DLC load filter, so only DLCs declaring this
        /// listener interface are found.
        /// </summary>
        private const string c_ClipboardListenerInterfaceId
            = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.IEditorClipboardListener";

        private readonly IDlcManager m_DlcManager;
        private readonly ICoreObject m_Block;
        /// <summary>
        /// Holds the listener sequence once GetListeners has stored it; Dispose relies on this
        /// field to know what to unload.
        /// </summary>
        private IEnumerable<IEditorClipboardListener> m_Listeners;

        #endregion

        #region IEditorClipboardHook Implementation

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Nothing is unloaded if no listener sequence was ever stored, for example when
            // neither OnCopy nor OnInsert ran.
            if (disposing && m_Listeners != null)
                foreach (var listener in m_Listeners)
                    m_DlcManager.Unload((IDlc)listener);
        }

        public void OnCopy(IDataObject dataObject)
        {
            // Listeners may add data during copy, but the wrapper protects the types of the
            // formats that already exist.
            var protectedData = new InvariantDataObject(dataObject);
            var listeners = GetListeners();

            foreach (var listener in listeners)
                listener.OnCopy(protectedData, m_Block);
        }

        public void OnInsert(IDataObject dataObject, ClipboardContentType contentType)
        {
            // Listeners may only inspect inserted data; any SetData on this wrapper throws
            // NotSupportedException.
            var readOnlyData = new ReadOnlyDataObject(dataObject);
            var listeners = GetListeners();
            
            foreach (var listener in listeners)
                listener.OnInsert(readOnlyData, m_Block, contentType);
        }

        #endregion

        #region InvariantDataObject

        private sealed class InvariantDataObject : IDataObject
        {
            public InvariantDataObject(IDataObject dataObject)
            {
                if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));

                m_DataObject = dataObject;
                // Snapshot of the formats as stored, without conversions, taken once at
                // construction; formats added later are not in the set and stay writable.
                m_InvariantFormats = new HashSet<string>(dataObject.GetFormats(autoConvert: false));
            }

            private readonly IDataObject m_DataObject;
            private readonly HashSet<string> m_InvariantFormats;

            object IDataObject.GetData(Type format)
                => m_DataObject.GetData(format);

            object IDataObject.GetData(string format)
                => m_DataObject.GetData(format);

            object IDataObject.GetData(string format, bool autoConvert)
                => m_DataObject.GetData(format, autoConvert);

            bool IDataObject.GetDataPresent(Type format)
                => m_DataObject.GetDataPresent(format);

            bool IDataObject.GetDataPresent(string format)
                => m_DataObject.GetDataPresent(format);

            bool IDataObject.GetDataPresent(string format, bool autoConvert)
                => m_DataObject.GetDataPresent(format, autoConvert);

            string[] IDataObject.GetFormats()
                => m_DataObject.GetFormats();

            string[] IDataObject.GetFormats(bool autoConvert)
                => m_DataObject.GetFormats(autoConvert);
            
            void IDataObject.SetData(object data)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                // The check compares the full type name of the value, not the format argument: if
                // the snapshot contains "System.Drawing.Bitmap", setting any Bitmap throws
                // whatever format is given.
                if (m_InvariantFormats.Contains(data.GetType().FullName)) throw new NotSupportedException("Set operations are not allowed on this type.");

                m_DataObject.SetData(data);
            }

            void IDataObject.SetData(Type format, object data)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                // Same rule as the other setters: the format type is passed on but plays no part
                // in the check.
                if (m_InvariantFormats.Contains(data.GetType().FullName)) throw new NotSupportedException("Set operations are not allowed on this type.");

                m_DataObject.SetData(format, data);
            }

            void IDataObject.SetData(string format, object data)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                // Even under a new format name, a value whose type name is in the snapshot is
                // refused.
                if (m_InvariantFormats.Contains(data.GetType().FullName)) throw new NotSupportedException("Set operations are not allowed on this type.");

                m_DataObject.SetData(format, data);
            }

            void IDataObject.SetData(string format, bool autoConvert, object data)
            {
                if (m_InvariantFormats.Contains(data.GetType().FullName)) throw new NotSupportedException("Set operations are not allowed on this type.");

                m_DataObject.SetData(format, autoConvert, data);
            }
        }

        #endregion

        #region ReadOnlyDataObject

        /// <summary>
        /// Every getter forwards to the wrapped object and every setter throws, so listeners cannot
        /// change the inserted data.
        /// </summary>
        private sealed class ReadOnlyDataObject : IDataObject
        {
            public ReadOnlyDataObject(IDataObject dataObject)
            {
                if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));

                m_DataObject = dataObject;
            }

            private readonly IDataObject m_DataObject;

            object IDataObject.GetData(string format, bool autoConvert)
                => m_DataObject.GetData(format, autoConvert);

            object IDataObject.GetData(string format)
                => m_DataObject.GetData(format);

            object IDataObject.GetData(Type format)
                => m_DataObject.GetData(format);

            /// <summary>
            /// All four SetData overloads throw the same exception without touching the wrapped
            /// object.
            /// </summary>
            void IDataObject.SetData(string format, bool autoConvert, object data)
                => throw new NotSupportedException("Set operations are not supported.");

            void IDataObject.SetData(string format, object data)
                => throw new NotSupportedException("Set operations are not supported.");

            void IDataObject.SetData(Type format, object data)
                => throw new NotSupportedException("Set operations are not supported.");

            void IDataObject.SetData(object data)
                => throw new NotSupportedException("Set operations are not supported.");

            bool IDataObject.GetDataPresent(string format, bool autoConvert)
                => m_DataObject.GetDataPresent(format, autoConvert);

            bool IDataObject.GetDataPresent(string format)
                => m_DataObject.GetDataPresent(format);

            bool IDataObject.GetDataPresent(Type format)
                => m_DataObject.GetDataPresent(format);

            string[] IDataObject.GetFormats(bool autoConvert)
                => m_DataObject.GetFormats(autoConvert);

            string[] IDataObject.GetFormats()
                => m_DataObject.GetFormats();
        }

        #endregion

        #region Listener Discovery

        private IEnumerable<IEditorClipboardListener> GetListeners()
        {
            // The factory LoadListeners is handed to LazyValue.Get together with the m_Listeners
            // field by reference.
            return LazyValue.Get(ref m_Listeners, LoadListeners);
        }

        private IEnumerable<IEditorClipboardListener> LoadListeners()
        {
            // Discovery runs in two steps: find the service ids by interface filter, then load a
            // DLC per id.
            var serviceIds = FindListenerServiceIds();
            return LoadListenerDlcs(serviceIds);
        }
        
        private IEnumerable<string> FindListenerServiceIds()
            => m_DlcManager.FindDlcMetaInfos(GetLoadFilter()).Select(info => info.ServiceId);

        /// <summary>
        /// Static, so one filter instance is shared by all ClipboardHook instances; it only holds
        /// the constant interface id.
        /// </summary>
        private static DlcLoadFilter s_LoadFilter;

        private DlcLoadFilter GetLoadFilter()
        {
            return LazyValue.Get(ref s_LoadFilter, () => new DlcLoadFilter { InterfaceIds = new[] { c_ClipboardListenerInterfaceId } });
        }

        private IEnumerable<IEditorClipboardListener> LoadListenerDlcs(IEnumerable<string> serviceIds)
            => serviceIds.Select(LoadListenerDlc);

        private IEditorClipboardListener LoadListenerDlc(string serviceId)
        {
            // The as cast turns a DLC lacking the listener interface into null, which is then
            // reported with its service id.
            var dlc = m_DlcManager.Load(serviceId, true) as IEditorClipboardListener;
            if (dlc == null)
            {
                var msg = $"Dlc with service id '{serviceId}' does not implement interface '{typeof(IEditorClipboardListener)}'.";
                // One unsuitable DLC stops the enumeration, so the listeners after it in the
                // sequence are not called.
                throw new InvalidOperationException(msg);
            }
            return dlc;
        }

        #endregion
    }
}
