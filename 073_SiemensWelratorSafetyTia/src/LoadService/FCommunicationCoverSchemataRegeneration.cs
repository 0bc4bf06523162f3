/*
 * Rebuilds every F-COVER schema found among the F-blocks after a load. Each schema is relinked to
 * its communication UDT, gets its direction from the name of a multi-instance in its block's
 * compile interface, and then stores a fresh fingerprint of its code-generation UDT. The schemata
 * are collected once in the constructor. Regeneration stops at the first schema whose UDT or
 * direction cannot be resolved, returning false and leaving earlier schemata already updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Regenerates the F-COVER Schemata instances
    /// </summary>
    internal class FCommunicationCoverSchemataRegeneration : FCommunicationsRegeneratorBase
    {
        #region Fields

        private readonly IEnumerable<ICommunicationCoverSchema> m_Schemata;

        #endregion
        
        public FCommunicationCoverSchemataRegeneration(IOnlineRegenerationData onlineRegenerationData, IBlockInterfaceMemberInformations blockInterfaceMemberInformations) : base(blockInterfaceMemberInformations)
        {
            if (onlineRegenerationData == null)
            {
                throw new ArgumentNullException(nameof(onlineRegenerationData));
            }

            // ToList fixes the set of schemata at construction time instead of re-running the
            // query on each enumeration.
            this.m_Schemata = onlineRegenerationData
                .AllFBlocks
                .Select(t => t.FBlockExtension)
                .OfType<ICommunicationCoverSchema>()
                .ToList();
        }

        public override bool Regenerate()
        {
            foreach (ICommunicationCoverSchema schema in m_Schemata)
            {
                if (TryRelinkUdt(schema) == false)
                {
                    return false;
                }

                if (TrySetDirection(schema) == false)
                {
                    return false;
                }

                // The fingerprint is computed only after both the UDT and the direction have been
                // set on the schema.
                schema.CodeGenerationBlockInterfaceFingerprint = schema.CalculateNewCodeGenerationUdtFingerPrint();
            }

            return true;
        }


        private bool TrySetDirection(ICommunicationCoverSchema schema)
        {
            // The first multi-instance member whose name yields a direction wins and later members
            // are not examined. With no match, the direction stays unchanged and false is
            // returned.
            foreach (ICompileInterfaceMember member in schema.FBlock.CompileInterface.Children.Where(t => t.IsMultiInstance))
            {
                if (FlexibleFLinkConstants.TryGetDirectionFromMultiInstanceName(member.Name, out Direction direction))
                {
                    schema.Direction = direction;
                    return true;
                }
            }

            return false;
        }

        private bool TryRelinkUdt(ICommunicationCoverSchema communicationCoverSchema)
        {
            if (TryGetCommunicationUdt(communicationCoverSchema, out IUdt communicationUdt) == false)
            {
                return false;
            }

            communicationCoverSchema.Udt = communicationUdt;
            return true;
        }
    }
}
