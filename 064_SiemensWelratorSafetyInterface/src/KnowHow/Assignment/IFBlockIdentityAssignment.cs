using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Assignment
{
    /// <summary>
    /// Example:
    /// name= F_FLAX; guid1 = 123; guid2= 234; pptoTtpBufferLayout = multiinstance
    ///
    /// But if an intent file gave more information about F_FLAX (e.g. GuidlessBlock="1" PPTO_TTP_BufferLayout = "Incoming TTP") then the name were F_FLAXPptoTtp
    /// Name := F_FLAX
    /// Guid1 := 123
    /// Guid2 := 234
    /// Intend := none
    /// ChannelConnection := feedback
    /// PptoTtpBufferLayout := incoming ttp
    /// </summary>
    public interface IFBlockIdentityAssignment
    {
        /// <summary>
        /// A coding of the type information. Used for FLAX F_DEST F_SENDDP.
        /// </summary>
        string Intent { get; }

        /// <summary>
        /// Block identity that this assignment describes. One block name can have several
        /// assignments that differ by intent.
        /// </summary>
        FBlockIdentity BlockIdentity { get; }

        /// <summary>
        /// Gets whether the knowhow harmony between library and pkg expects the specified coverSchemaType. coverSchemaType <= None  means the library don't supply F-COVERs.
        /// </summary>
        /// <param name="coverSchemaType"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Is used for effective processing. Also used with TryGet Prefix which is semantic similar. ")]
        bool HasCoverSchemaType(out CoverSchemaType coverSchemaType);

        /// <summary>
        /// Gets whether the block is accessible.
        /// </summary>
        /// <param name="hiddenFromUser"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Is used for effective processing. Also used with TryGet Prefix which is semantic similar. ")]
        bool HasHiddenFromUser(out bool hiddenFromUser);
    }
}
