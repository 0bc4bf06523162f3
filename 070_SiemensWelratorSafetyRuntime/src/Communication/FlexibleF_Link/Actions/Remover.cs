/*
 * Deletes a communication together with its cover instance. Its cover schema is deleted only once
 * no communication refers to it. The class also sweeps a CPU for cover schemata that have no UDT
 * or no communications and hands them to the failsafe object factory for deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using ICommunicationCoverSchema = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.ICommunicationCoverSchema;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal class Remover : IRemover
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public Remover(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// The schema is captured before the communication is deleted, so that it can afterwards be
        /// checked for remaining communications. A schema still shared by another communication is
        /// kept.
        /// </summary>
        public void Remove(IFCommunication fCommunication)
        {
            if(fCommunication.HasCommunicationCoverInstance)
                fCommunication.Instance.Delete();
            

            ICommunicationCoverSchema oldSchema = fCommunication.HasCommunicationCoverSchema 
                ? fCommunication.Schema
                : null;

            fCommunication.Delete();

            if (oldSchema != null && !oldSchema.FCommunications.Any())
            {
                oldSchema.Delete();
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null CPU. The schemata are copied into a list before
        /// any of them are passed on for deletion.
        /// </summary>
        public void RemoveUnusedCoverBlocks(IFCpu fCpu)
        {
            if (fCpu == null)
                throw new ArgumentNullException(nameof(fCpu));

            var schemata = fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<ICommunicationCoverSchema>().ToList();
            CleanUpUnusedCoverSchemata(schemata);
        }

        private void CleanUpUnusedCoverSchemata(IEnumerable<ICommunicationCoverSchema> schemata)
        {
            // A schema is deleted when it lacks a UDT, even if communications still refer to it,
            // or when no communication refers to it.
            m_FailsafeObjectFactory.Delete(schemata.Where(t => (!t.HasUdt || !t.FCommunications.Any())));
        }
    }
}
