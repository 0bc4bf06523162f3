namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.SignatureService.FunctionalSignature.ElementCreation;
    using FOM.FBlocks;
    using Interface.Common;

    /// <inheritdoc />
    /// <summary>
    /// Implements the <see cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination" /> interface
    /// and handles the concrete identifier determination for the OPCUA consumer request data IDB member name.
    /// </summary>
    /// <remarks>
    /// Use the IDB member name instead of the hash based on the DataMapping because the IDB can be degenerated in which
    /// case the DataMapping identifiers would not work.
    /// </remarks>
    /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination" />
    /// <seealso cref="OpcUaConsumerRequestDataIdbIdentifierDetermination" />
    internal class OpcUaConsumerRequestDataIdbMemberNameIdentifierDetermination : OpcUaConsumerRequestDataIdbIdentifierDetermination
    {
        /// <inheritdoc />
        /// <summary>
        /// Gets the identifier of the specified parameter type in the specified context.
        /// If there is no FDataMember at this point SCG creates a random identifier.
        /// </summary>
        /// <param name="parameterType">The parameter type.</param>
        /// <param name="context">The context.</param>
        /// <returns>The identifier which is used in the template.</returns>
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType" />
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierContext" />
        public override uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
        {
            // A missing data member does not fail the call; a fallback identifier is returned
            // instead.
            if (GetSafetyDataIdbDataMember(context, out var dataMember) == false)
            {
                // The fixed seed 33 makes the fallback the same value on every call and for every
                // unresolved member, so these identifiers cannot tell members apart.
                return (uint)new Random(33).Next();
            }

            // The identifier depends only on the name of the block that holds the member, not on
            // the member itself, so members in one block share an identifier.
            var byteResult = new List<byte>();
            // Each UTF-16 char adds two bytes in machine byte order, for example "AB" gives 41 00
            // 42 00 on little-endian.
            byteResult.AddRange(dataMember.Block.Name.ToCharArray().SelectMany(BitConverter.GetBytes));
            // The same block name always gives the same CRC, which keeps the identifier stable
            // across generations.
            return Crc32.Calc(byteResult.ToArray());
        }

        /// <inheritdoc />
        /// <summary>
        /// Implements the <see cref="M:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination.GetDebugInfoFor"/> method.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="context">The context.</param>
        /// <returns>The debug information determined for the specified <paramref name="parameterType" /></returns>
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType" />
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierContext" />
        public override string[] GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            // The lookup runs again on each call; a missing schema still throws here.
            if (GetSafetyDataIdbDataMember(context, out var member))
            {
                return new[] { member.FullName };
            }

            // Debug info reports an unresolved member as text; it does not throw.
            return new[] { "No data member found" };
        }

        /// <inheritdoc />
        /// <summary>
        /// Implements the <see cref="M:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination.GetIdentifierName"/> method.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="context">The context.</param>
        /// <returns>The identifier name.</returns>
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType" />
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierContext" />
        public override string GetIdentifierName(ParameterType parameterType, IIdentifierContext context)
        {
            // The lookup runs again on each call; a missing schema still throws here.
            if (GetSafetyDataIdbDataMember(context, out var member))
            {
                // A resolved member without a full name yields an empty name, not the not-found
                // text.
                return member.FullName ?? string.Empty;
            }

            return "No data member found";
        }
    }
}
