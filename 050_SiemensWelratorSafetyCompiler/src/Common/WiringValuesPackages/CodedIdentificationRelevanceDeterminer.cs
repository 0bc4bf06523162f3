/*
 * Decides whether a compile-interface member is the coded-identification input of its channel
 * driver. IsRelevant climbs from the member to its multi-instance parent block and reads that
 * block's driver schema. IsRelevantKb then looks up the channel driver's library info and compares
 * the member's name with the relevant member that the coded identification names. A member outside
 * any multi-instance, or a block without a driver schema, is simply not relevant. A channel driver
 * whose library info cannot name that member is treated as a hard error.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CodedIdentificationRelevanceDeterminer : ICodedIdentificationRelevanceDeterminer
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        public CodedIdentificationRelevanceDeterminer(ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }

            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        public bool IsRelevant(ICompileInterfaceMember fDataMember)
        {
            if (fDataMember == null)
            {
                throw new ArgumentNullException("fDataMember");
            }

            // Only members nested somewhere inside a multi-instance can belong to a channel
            // driver, so every other member is rejected before MultiInstanceParent is touched.
            if (!fDataMember.IsMemberOfMultiInstanceDeep)
            {
                return false;
            }

            // The direct cast requires the parent's multi-instance block to be an IFBlock. The
            // "as" then turns any extension that is not a driver schema into null, which the next
            // check maps to false.
            IDriverSchema fBlockExtension = ((Siemens.Welrator.Safety.Interface.FOM.IFBlock)fDataMember.MultiInstanceParent.MultiInstanceBlock).FBlockExtension as IDriverSchema;
            if (fBlockExtension == null)
            {
                return false;
            }

            IChannelDriverSchema channelDriverSchema = fBlockExtension.GetDriverConceptSchema<IChannelDriverSchema>();
            return IsRelevantKb(fDataMember, channelDriverSchema);
        }

        private bool IsRelevantKb(ICompileInterfaceMember fDataMember, IChannelDriverSchema channelDriverSchema)
        {
            var channelDriverBlock = channelDriverSchema.Block;

            ILibElementInfo libElementInfo;

            // A missing library entry, missing coded-identification info or a null relevant member
            // all raise the same FailsafeException. A channel driver lacking this input is a
            // configuration error, not merely an irrelevant member.
            if (!m_LibraryKnowHowPlus.TryGetLibElementInfo(channelDriverBlock, out libElementInfo, false) ||
                (libElementInfo.CodedIdentificationInfo == null || 
                 libElementInfo.CodedIdentificationInfo.DetermineCodedIdentification(fDataMember.Block).RelevantMember 
                 == null))
            {
                throw new FailsafeException(
                    "Every ChannelDriver needs a CodedIdentification Input! This channel driver has no: " +
                    channelDriverBlock.Name);
            }

            // DetermineCodedIdentification is evaluated again here with the member's own block.
            // Its RelevantMember is compared to the member's Name through Equals, so only the one
            // named input of that driver yields true.
            return fDataMember.Name.Equals(libElementInfo.CodedIdentificationInfo.DetermineCodedIdentification(fDataMember.Block).RelevantMember);
        }
    }
}
