/*
 * Keeps a target-side core object for a block instance in step with its file-side instance and
 * reports changes. Update copies the name, number, RId and instance type across where they differ.
 * It then compares the derived type's interface timestamp and a hash over the comments to decide
 * what the interface view must refresh and whether a root-changed notification goes out. Each
 * property reads through the core object adapter on every access, so the proxy itself caches no
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.IPI.File;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    internal sealed class IpiTargetInstanceProxy : IpiTargetObjectProxy, IIpiTargetInstanceProxy
    {
        #region Public / Protected / Internal

        internal IpiTargetInstanceProxy(ICoreObject coreObject, ICoreObjectAdapterFactory adapterFactory)
            : base(coreObject, adapterFactory)
        {
        }

        public Guid IpiInstanceId => CoreObjectAdapter.As<IIpiTargetInstance>().IpiInstanceId;

        public string InstanceType => CoreObjectAdapter.As<IIpiTargetInstance>().InstanceType;

        public DateTime InterfaceModified => CoreObjectAdapter.As<IIpiTargetInstance>().InterfaceModified;

        public Guid IpiTypeId => CoreObjectAdapter.As<IIpiTargetInstance>().IpiTypeId;

        public DateTime Modified => CoreObjectAdapter.As<IIpiTargetInstance>().Modified;

        public Int32 Number => CoreObjectAdapter.As<IIpiTargetInstance>().Number;

        public UInt32 RId => CoreObjectAdapter.As<IIpiTargetInstance>().RId;

        public CoreArrayByte CommentModified => CoreObjectAdapter.As<IIpiTargetInstance>().CommentModified;

        internal override void Update(IIpiObject ipiObject)
        {
            // The cast throws InvalidCastException if the caller passes any other IIpiObject.
            IIpiInstanceProxy ipiInstance = (IIpiInstanceProxy) ipiObject;

            InterfaceView.UpdateWorkingContext(ipiInstance.WorkingContext, ipiInstance);

            if (Name != ipiObject.Name)
            {
                CoreObjectAdapter.As<ICoreAttributes>().Name = ipiObject.Name;
                UpdateName(NotificationType.Modify);
            }

            if (Number != ipiInstance.Number)
            {
                // The value is stored before UpdateNumber runs, because that method reads Number
                // back through the adapter and must see the new value.
                CoreObjectAdapter.As<IIpiTargetInstance>().Number = ipiInstance.Number;
                UpdateNumber(NotificationType.Modify);
            }

            // RId and InstanceType are stored silently; unlike name and number, they raise no
            // notification of their own.
            if (RId != ipiInstance.RId)
            {
                CoreObjectAdapter.As<IIpiTargetInstance>().RId = ipiInstance.RId;
            }

            if (InstanceType != ipiInstance.InstanceType)
            {
                CoreObjectAdapter.As<IIpiTargetInstance>().InstanceType = ipiInstance.InstanceType;
            }

            IIpiTypeProxy derivedType = ipiInstance.DerivedType;

            bool interfaceModified = InterfaceModified != derivedType.InterfaceModified;

            CoreArrayByte newHash = CreateHash(derivedType, ipiInstance);

            // A stored hash that is null while the new one is not counts as modified.
            bool commentModified = !Equals(CommentModified, newHash);
            if (commentModified)
            {
                CoreObjectAdapter.As<IIpiTargetInstance>().CommentModified = newHash;
                // The flag passed is true only when the interface timestamp did not change.
                InterfaceView.UpdateComments(!interfaceModified);
            }

            if (interfaceModified)
            {
                CoreObjectAdapter.As<IIpiTargetInstance>().InterfaceModified = derivedType.InterfaceModified.ToUniversalTime();
            }

            // This call always runs, so members are reloaded on every Update. The event is sent
            // only if the interface timestamp or the comment hash changed.
            UpdateInterface(NotificationType.Modify, interfaceModified || commentModified);
        }

        #endregion

        #region Private / Protected

        internal override IIpiObject GetCoPersistenceObject()
        {
            // Looks up the file-side instance by this object's IpiInstanceId.
            return IpiTargetObjectProxyExtensions.GetCoPersistenceInstance(m_CoreObject, IpiInstanceId);
        }

        internal override void UpdateBusinessLogic()
        {
            InterfaceView.UpdateWorkingContext(WorkingContext, (IIpiInstanceProxy) IpiObjectProxy);
        }

        public override bool HasFeature(string feature)
        {
            // The feature name must match exactly under ordinal comparison.
            if (string.CompareOrdinal(feature, "Siemens.Welrator.PlcLanguages.IsGraphInstanceDb") == 0)
            {
                // The derived type is resolved again on each call, through the file-side instance.
                IIpiTypeProxy proxy = ((IIpiInstanceProxy) GetCoPersistenceObject()).DerivedType;
                if (proxy.BlockType == IpiBlockType.FB)
                {
                    // Only an FB written in GRAPH or GRAPH_PLUS answers true; every other case
                    // falls through to the base class.
                    if (proxy.ProgrammingLanguage == ProgrammingLanguageEnum.GRAPH || proxy.ProgrammingLanguage == ProgrammingLanguageEnum.GRAPH_PLUS)
                    {
                        return true;
                    }
                }
            }

            return base.HasFeature(feature);
        }

        private void UpdateName(NotificationType notificationType)
        {
            InterfaceView.UpdateName(Name);

            BlockInterfaceNotificationChangeTypes notificationChangeType = BlockInterfaceNotificationChangeTypes.Name;
            if (InterfaceView.SupportsTypeSafeAddressing)
            {
                notificationChangeType |= BlockInterfaceNotificationChangeTypes.UpdateAutoGeneratedDbSymbol;
            }

            NotificationInvoker.RootChanged(notificationType, notificationChangeType, CoreObject);
        }

        private void UpdateNumber(NotificationType notificationType)
        {
            InterfaceView.UpdateBlockNumber(Number);

            NotificationInvoker.RootChanged(notificationType, BlockInterfaceNotificationChangeTypes.BlockNumber, CoreObject);
        }

        private void UpdateInterface(NotificationType notificationType, bool sendEvent)
        {
            BlockInterfaceNotificationChangeTypes notificationChangeType = BlockInterfaceNotificationChangeTypes.Description;
            if (InterfaceView.SupportsTypeSafeAddressing)
            {
                notificationChangeType |= BlockInterfaceNotificationChangeTypes.UpdateAutoGeneratedDbSymbol;
            }

            // Members are reloaded whether or not an event is sent.
            InterfaceView.LoadMember();

            if (sendEvent)
            {
                NotificationInvoker.RootChanged(notificationType, notificationChangeType, CoreObject);
            }
        }

        /// <summary>
        /// Returns null for both a missing and a zero-length blob, so CreateHash treats an empty
        /// comment the same as an absent one.
        /// </summary>
        private static byte[] GetCommentBlobBuffer(CoreXmlBlob blob)
        {
            if (blob == null)
            {
                return null;
            }

            long length = blob.Length;
            if (length == 0)
            {
                return null;
            }

            byte[] buffer = new byte[length];
            using (var stream = blob.GetStream(BlobMode.OpenForRead))
            {
                stream.Read(buffer, 0, buffer.Length);
            }
            return buffer;
        }

        private static CoreArrayByte CreateHash(
            CoreArrayByte commentModified,
            byte[] serializedComment,
            byte[] SerializedInterfaceComments)
        {
            // With no comment data, the type's own hash is returned unchanged and no MD5 is
            // computed.
            if (serializedComment == null && SerializedInterfaceComments == null)
            {
                return commentModified;
            }

            // The input starts with the type's CommentModified bytes, or with nothing if that
            // value is null.
            List<byte> arrayToHash = new List<byte>(commentModified ?? new CoreArrayByte());

            if (serializedComment != null)
            {
                // The marker bytes keep the two sections apart. Type bytes T with comment C hash
                // T,0x7F,C, while the same C as interface comments hashes T,0xA5,C, so the two
                // results differ.
                arrayToHash.Add(0x7F);
                arrayToHash.AddRange(serializedComment);
            }

            if (SerializedInterfaceComments != null)
            {
                arrayToHash.Add(0xA5);
                arrayToHash.AddRange(SerializedInterfaceComments);
            }

            using (MD5 md5 = MD5.Create())
            {
                // The result is the 16-byte MD5 digest wrapped in a CoreArrayByte.
                return new CoreArrayByte(md5.ComputeHash(arrayToHash.ToArray()));
            }
        }

        /// <summary>
        /// Update calls this to derive the comment hash that it compares with the stored
        /// CommentModified.
        /// </summary>
        internal static CoreArrayByte CreateHash(IIpiTypeProxy derivedType, IIpiInstanceProxy fileInstanceProxy)
        {
            return CreateHash(
                derivedType.CommentModified,
                GetCommentBlobBuffer(fileInstanceProxy.SerializedComment),
                GetCommentBlobBuffer(fileInstanceProxy.SerializedInterfaceComments));
        }

        #endregion
    }
}
