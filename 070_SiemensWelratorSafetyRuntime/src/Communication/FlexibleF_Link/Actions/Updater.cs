/*
 * Renames a communication's cover instance or cover schema to the name the constants helper
 * derives from that communication.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal class Updater : IUpdater
    {
        /// <summary>
        /// Throws for a null communication and does nothing when no instance is linked. The name is
        /// assigned only when it differs, so an unchanged name is never rewritten.
        /// </summary>
        public void UpdateCoverInstanceName(IFCommunication fCommunication)
        {
            if (fCommunication == null)
                throw new ArgumentNullException(nameof(fCommunication));

            if (fCommunication.HasCommunicationCoverInstance)
            {
                var newName = FlexibleFLinkConstants.GetCoverInstanceName(fCommunication);
                if (fCommunication.Instance.Name != newName)
                    fCommunication.Instance.Name = newName;
            }
        }

        /// <summary>
        /// Same rules for the schema: a null communication throws, a missing schema is a no-op, and
        /// the name is set only when it differs from the derived one.
        /// </summary>
        public void UpdateCoverSchemaName(IFCommunication fCommunication)
        {
            if (fCommunication == null)
                throw new ArgumentNullException(nameof(fCommunication));

            if (fCommunication.HasCommunicationCoverSchema)
            {
                var newName = FlexibleFLinkConstants.GetCoverSchemaName(fCommunication);
                if (fCommunication.Schema.Name != newName)
                    fCommunication.Schema.Name = newName;
            }
        }
    }
}
