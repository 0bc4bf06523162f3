namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using global::System;
    using global::System.Collections.Generic;

    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

    /// <summary>
    ///     This class represents of the parameter resolver mappings plugin.
    /// </summary>
    internal class OpcUaConsumerParameterResolverMappingsPlugin : IParameterResolverMappingsPlugin
    {
        /// <summary>
        ///     Gets the parameter mappings resolver.
        /// </summary>
        public IDictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>> GetParameterMappingsResolver()
        {
            // A new dictionary is built on every call. Request and response UDT child names share
            // one resolver, and so do request and response byte indexes, so both directions
            // resolve from the same context objects.
            return new Dictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>>
            {
                {
                    ParameterType.OpcUaConsumerRequestCoverName, GetOpcUaConsumerRequestCoverName
                }, {
                    ParameterType.OpcUaConsumerUdtChildName, GetOpcUaConsumerUdtChildName
                }, {
                    ParameterType.OpcUaConsumerDataByteIndex, GetOpcUaConsumerDataByteIndex
                }, {
                    ParameterType.OpcUaConsumerResponseCoverName, GetOpcUaConsumerResponseCoverName
                }, {
                    ParameterType.OpcUaConsumerResponseUdtChildName, GetOpcUaConsumerUdtChildName
                }, {
                    ParameterType.OpcUaConsumerResponseDataByteIndex, GetOpcUaConsumerDataByteIndex
                }
            };
        }

        // Client side
        /// <summary>
        ///     Gets the name of the ua consumer udt child.
        /// </summary>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="identifierContext"> The identifier context. </param>
        /// <returns> Git the name of the Udt member </returns>
        /// <exception cref="FunctionalSignatureException"> Missing default value for udt members at parameter resolution</exception>
        /// <exception cref="FunctionalSignatureException"> Missing byte indexed udt members at parameter resolution</exception>
        private static Tuple<string, bool> GetOpcUaConsumerUdtChildName(Parameter parameter, IIdentifierContext identifierContext)
        {
            // Both the name and the default-value paths need the byte indexed UDT members in the
            // context; without them resolution stops with an exception instead of producing an
            // empty name.
            if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
            {
                // The members are used as a list when they already are one; otherwise they are
                // copied into a new list so they can be indexed by Inc.
                var udtMembers = identifierContext.GetContextObject<IByteIndexedUdtMembers>().UdtMembers as IList<Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember>
                                 ?? new List<Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember>(identifierContext.GetContextObject<IByteIndexedUdtMembers>().UdtMembers);
                // Inc is a zero based member position. With 3 members, Inc 0 to 2 pick a member,
                // while Inc 3 or more falls back to the default value.
                if (udtMembers.Count <= parameter.Inc)
                {
                    // Past the last member, a template parameter without a default cannot be
                    // resolved and the calculation fails.
                    if (parameter.DefaultValue == null)
                    {
                        throw new FunctionalSignatureException("Missing default value for udt members at parameter resolution");
                    }

                    // The true flag marks a value taken from the parameter default rather than
                    // from a real member.
                    return new Tuple<string, bool>(parameter.DefaultValue, true);
                }

                // The false flag marks a name read from an existing UDT member at position Inc.
                return new Tuple<string, bool>(udtMembers[parameter.Inc].Name, false);
            }

            throw new FunctionalSignatureException("Missing byte indexed udt members at parameter resolution");
        }

        /// <summary>
        ///     Gets the ua consumer data byte index.
        /// </summary>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="identifierContext"> The identifier context. </param>
        /// <returns></returns>
        /// <exception cref="FunctionalSignatureException"> Missing byteIndexedUdtmember information at parameter resolution</exception>
        private static Tuple<string, bool> GetOpcUaConsumerDataByteIndex(Parameter parameter, IIdentifierContext identifierContext)
        {
            if (identifierContext.HasContextObject<IByteIndexedUdtMembers>())
            {
                // The offset is the context byte index plus Inc, written with the invariant
                // culture so the signature text does not depend on the machine locale. For
                // example, byte index 12 with Inc 2 gives "14".
                return new Tuple<string, bool>((identifierContext.GetContextObject<IByteIndexedUdtMembers>().ByteIndex + parameter.Inc).ToString(System.Globalization.CultureInfo.InvariantCulture), false);
            }

            throw new FunctionalSignatureException("Missing byteIndexedUdtmember information at parameter resolution");
        }

        /// <summary>
        ///     Gets the name of the ua consumer request cover.
        /// </summary>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="identifierContext"> The identifier context. </param>
        /// <returns></returns>
        /// <exception cref="FunctionalSignatureException"> Missing opcua cover information at parameter resolution</exception>
        private static Tuple<string, bool> GetOpcUaConsumerRequestCoverName(Parameter parameter, IIdentifierContext identifierContext)
        {
            // The request cover name is only known when the context carries a request cover
            // accessor; the response accessor is not used here.
            if (identifierContext.HasContextObject<IOpcUaConsumerRequestCoverBlockInfoAccessor>())
            {
                // The value comes from the accessor GetName and is passed with the NoOverwrite
                // flag.
                return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaConsumerRequestCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
        }

        /// <summary>
        ///     Gets the name of the ua consumer response cover.
        /// </summary>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="identifierContext"> The identifier context. </param>
        /// <returns></returns>
        /// <exception cref="FunctionalSignatureException"> Missing opcua cover information at parameter resolution</exception>
        private static Tuple<string, bool> GetOpcUaConsumerResponseCoverName(Parameter parameter, IIdentifierContext identifierContext)
        {
            // The response cover name needs its own response accessor in the context; a request
            // accessor alone causes the exception below.
            if (identifierContext.HasContextObject<IOpcUaConsumerResponseCoverBlockInfoAccessor>())
            {
                return new Tuple<string, bool>(identifierContext.GetContextObject<IOpcUaConsumerResponseCoverBlockInfoAccessor>().GetName(), ParameterResolver.NoOverwrite);
            }

            throw new FunctionalSignatureException("Missing opcua cover information at parameter resolution");
        }
    }
}
