/*
 * Singleton converter that reports no creation or deletion and has no relations or subscribed
 * properties. InitChangeBucket installs a NullBucket and Notify simply drops it.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame.Notification;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class NullConverter : NotificationConverter
    {
        static private readonly NullConverter s_Instance = new NullConverter();

        public static NullConverter Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// The private constructor keeps Instance as the only object; its ModelTypeDescriptor is
        /// null.
        /// </summary>
        private NullConverter()
            : base(false, false, null, new Dictionary<int, RelationDescriptor>(),
            new Dictionary<int, IList<string>>())
        {
        }


        public override void InitChangeBucket(NotificationType notificationType)
        {
            ChangeBucket = new NullBucket(notificationType);
        }

        public override void Notify()
        {
            ChangeBucket = null;
        }
    }
}
