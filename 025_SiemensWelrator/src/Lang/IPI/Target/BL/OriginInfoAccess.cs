/*
 * Reads the origin info stored in an object's expando attributes and exposes it through
 * IOriginInfo. An object without an originator id, or with Guid.Empty, counts as user generated.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.ClientApi;

namespace Siemens.Welrator.Lang.IPI.Target.BL {
    internal sealed class OriginInfoAccess : IOriginInfo {
        /// <summary>
        /// These keys match the ones IpiInstanceBuilder writes into the expando attributes.
        /// </summary>
        public const string OriginatorIdExpandoAttributeName = "ClientAPI.OriginInfo.OriginatorId";
        public const string DetailsIdExpandoAttributeName = "ClientAPI.OriginInfo.DetailsId";

        private readonly Guid m_OriginatorId;

        public static IOriginInfo CreateInstance(ICoreObject coreObject) {
            var attributes = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
            var originatorId = attributes.GetAttribute(OriginatorIdExpandoAttributeName);

            // The stored value must be a boxed Guid, or the cast throws. A missing attribute gives
            // Guid.Empty.
            return new OriginInfoAccess(originatorId != null ? (Guid)originatorId : Guid.Empty);
        }

        private OriginInfoAccess(Guid originatorId) {
            m_OriginatorId = originatorId;
        }

        #region IOriginInfo members
        Guid IOriginInfo.OriginatorId {
            get {
                return m_OriginatorId;
            }
        }

        bool IOriginInfo.IsUserGenerated {
            get {
                return m_OriginatorId == Guid.Empty;
            }
        }
        #endregion
    }
}
