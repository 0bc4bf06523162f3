using System;
using System.Security.Permissions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold the informations about an unused optional parameter.
    /// </summary>
    internal class OptionalParameterStorage : IOptionalParameterStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="OptionalParameterStorage"/> class.
        /// </summary>
        /// <param name="parameterType">Defines the type of the parameter.</param>
        /// <param name="identRefId">Defines the Ident Ref ID of the reference.</param>
        /// <param name="defaultValue">Defines the default value of the parameter.</param>
        /// <param name="networkIdOfUsage">Defines the network ID of the call</param>
        /// <param name="xRefNetIdOfCall">Defines the network ID of the declaration of the block, which defines the parameter.</param>
        /// <param name="xRefUIdOfCall">Defines the UID that the block, which defines the parameter.</param>
        public OptionalParameterStorage(OptionalParameterType parameterType, int identRefId, string defaultValue, 
            int networkIdOfUsage, int xRefNetIdOfCall, int xRefUIdOfCall)
        {
            // defaultValue is stored unchecked. Equals calls DefaultValue.Equals on this
            // instance's value, and GetHashCode hashes it, so a non-null string is required.
            ParameterType = parameterType;
            IdentRefId = identRefId;
            DefaultValue = defaultValue;
            NetworkIdOfUsage = networkIdOfUsage;
            XRefNetIdOfCall = xRefNetIdOfCall;
            XRefUIdOfCall = xRefUIdOfCall;
        }

        /// <summary>
        /// Gets the parameter type.
        /// </summary>
        public OptionalParameterType ParameterType { get; }

        /// <summary>
        /// Gets the ident ref ID of the reference.
        /// </summary>
        public int IdentRefId { get; }

        /// <summary>
        /// Gets the default value of the optional parameter.
        /// </summary>
        public string DefaultValue { get; }

        /// <summary>
        /// Gets the network ID of the call, that doesn't use the optional parameter.
        /// </summary>
        public int NetworkIdOfUsage { get; }

        /// <summary>
        /// Gets the network ID of the definition of the block with the optional parameter.
        /// </summary>
        public int XRefNetIdOfCall { get; }

        /// <summary>
        /// Gets the UID of the definition of the block, that has the optional parameter.
        /// </summary>
        public int XRefUIdOfCall { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IOptionalParameterStorage other)
        {
            if (other != null)
            {
                // Each field is read from this instance and compared against the other, and the
                // checks stop at the first mismatch.
                if (ParameterType.Equals(other.ParameterType))
                {
                    // The default value is compared with string.Equals, which is ordinal and
                    // case-sensitive, so "FALSE" and "false" differ.
                    if (IdentRefId.Equals(other.IdentRefId) && DefaultValue.Equals(other.DefaultValue))
                    {
                        if (XRefNetIdOfCall.Equals(other.XRefNetIdOfCall))
                        {
                            if (XRefUIdOfCall.Equals(other.XRefUIdOfCall))
                            {
                                // The network of the usage is part of equality. The same unused
                                // parameter of the same block is recorded once per calling
                                // network.
                                return NetworkIdOfUsage.Equals(other.NetworkIdOfUsage);
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="obj">Specifies an object to compare.</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // The cast yields null for objects that are not an IOptionalParameterStorage, which
            // makes the result false.
            return Equals(obj as IOptionalParameterStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // The hash covers the same six fields as Equals, so equal records always hash alike.
            return ParameterType.GetHashCode() ^ IdentRefId.GetHashCode() ^ DefaultValue.GetHashCode() ^ NetworkIdOfUsage.GetHashCode()
                ^ XRefNetIdOfCall.GetHashCode() ^ XRefUIdOfCall.GetHashCode();
        }
    }
}
