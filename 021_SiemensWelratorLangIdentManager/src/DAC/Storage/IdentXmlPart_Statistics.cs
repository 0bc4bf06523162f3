/*
 * Wraps a required dictionary from integer keys to long sizes in bytes behind a get-only property,
 * with one shared instance whose dictionary starts empty.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class IdentXmlPart_Statistics : IIdentXmlPart_Statistics
    {
        public IdentXmlPart_Statistics(IDictionary<int, long> identXmlPartSizes_InBytes)
        {
            // Rejecting null here means the property is never null.
            if (identXmlPartSizes_InBytes == null)
            {
                throw new ArgumentNullException("identXmlPartSizes_InBytes");
            }

            // The reference is stored as passed, so later changes made through it show through the
            // property.
            this.IdentXmlPartSizes_InBytes = identXmlPartSizes_InBytes;
        }

        public IDictionary<int, long> IdentXmlPartSizes_InBytes { get; }

        /// <summary>
        /// Every use of Empty gets this one instance.
        /// </summary>
        public static readonly IdentXmlPart_Statistics Empty =
            new IdentXmlPart_Statistics(new Dictionary<int, long>());
    }
}
