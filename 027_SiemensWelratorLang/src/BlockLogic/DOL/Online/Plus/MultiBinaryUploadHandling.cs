/*
 * Reads an uploaded block's binaries from an SPL data mapper object when the object is built, then
 * answers queries about them. The constructor first copies three common attributes, then opens the
 * body description and, for Plc, Simulated and VPlc in that order, pulls four byte arrays through
 * GetBinaryArtifacts. That method also sorts each type: one with a family key but no MC7+ data in
 * the description becomes the single active type, and one with MC7+ data there takes one of two
 * passive slots. After construction the state is only read, through HasBinary, GetBinaryArtifact
 * and the getters.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    using PlusBinaryType = Siemens.Welrator.PlcLanguages.BlockLogic.PlusBinaryType;
    using System.Linq;

    public class MultiBinaryUploadHandling : IMultiBinaryTransformHandling
    {
        /// <summary>
        /// Set at most once, by SetActiveBinaryType, while the constructor runs; it stays at its
        /// initial value if no type qualifies as active.
        /// </summary>
        private PlusBinaryType m_ActiveBinaryType;
        /// <summary>
        /// Two slots, each starting at the enum's default value; SetPassiveBinaryType treats a slot
        /// holding None as free and fills the slots in order.
        /// </summary>
        private PlusBinaryType[] m_PassiveBinaryTypes = new PlusBinaryType[2];
        private readonly BinaryArtifacts m_PlcBinaryArtifacts;
        private readonly BinaryArtifacts m_SimBinaryArtifacts;
        private readonly BinaryArtifacts m_VPlcBinaryArtifacts;
        /// <summary>
        /// Filled by the private GetCommonBinaryArtifacts overload before anything else in the
        /// constructor.
        /// </summary>
        private CommonBinaryArtifacts m_CommonBinaryArtifacts;

        /// <summary>
        /// Throws ArgumentNullException on a null mapper, and InvalidOperationException from the
        /// set helpers if two types both look active or all three look passive.
        /// </summary>
        internal MultiBinaryUploadHandling(SPLOMSPlus.IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
            {
                throw new ArgumentNullException(nameof(splAsObject));
            }

            // Runs before the body description is read, so the common artifacts are filled even
            // when the early return below leaves the per-type artifacts unset.
            this.GetCommonBinaryArtifacts(splAsObject);

            Error error = splAsObject.GetAttribute(AsAttribKeys.PlusBodyDescription, out Value valueOfBodyDescription);

            /*
             * If we cannot read the attribute AsAttribKeys.PlusBodyDescription (2533), this means that we are downloading before 
             * SPL5.0. In this case, the MultiBinaryUploadHandling properties return null, allowing UploadManager::DownloadBlocks 
             * to call MACRO PULverizeMODULE4PLUS.
             */

            using (valueOfBodyDescription)
            {
                if (error.Failed)
                {
                    return;
                }

                // The order of these three calls decides slot order: if Simulated and VPlc are
                // both passive, GetPassiveBinaryTypes returns them as [Simulated, VPlc].
                this.m_PlcBinaryArtifacts = this.GetBinaryArtifacts(
                    familyKey: 0x80000001u,
                    mc7PlusDataKey: 0x80000002u,
                    optimizationInfoDataKey: 0x80000003u,
                    closedImmediateDataKey: 0x80000004u,
                    binaryType: PlusBinaryType.Plc,
                    bodyDescriptionValue: valueOfBodyDescription,
                    splAsObject: splAsObject
                    );

                this.m_SimBinaryArtifacts = this.GetBinaryArtifacts(
                    familyKey: 0x80000011u,
                    mc7PlusDataKey: 0x80000012u,
                    optimizationInfoDataKey: 0x80000013u,
                    closedImmediateDataKey: 0x80000014u,
                    binaryType: PlusBinaryType.Simulated,
                    bodyDescriptionValue: valueOfBodyDescription,
                    splAsObject: splAsObject
                    );

                this.m_VPlcBinaryArtifacts = this.GetBinaryArtifacts(
                    familyKey: 0x80000021u,
                    mc7PlusDataKey: 0x80000022u,
                    optimizationInfoDataKey: 0x80000023u,
                    closedImmediateDataKey: 0x80000024u,
                    binaryType: PlusBinaryType.VPlc,
                    bodyDescriptionValue: valueOfBodyDescription,
                    splAsObject: splAsObject
                    );
            }
        }

        public bool HasBinary(PlusBinaryType binaryType)
        {
            // Platform Security Driver (PSD) block has Plc binary only. When interface of PSD is to be updated, Impl of PSD uploaded 
            // from connected device is not downloaded to the device because current binary of PSD coming from connected device is not
            // up to date yet. PlcBinaryType is passed here to return the Plc binary. As described above, other binary types(Sim, VPlc) 
            // does not exist for PSD. HasBinary flag will be true for Plc binary type as the uploaded Impls are available in PlcBinary.
            if (binaryType == PlusBinaryType.Plc)
            {
                return true;
            }

            // Simulated and VPlc count only when recorded as passive; if one of them was made the
            // active type, this method returns false for it.
            if (binaryType == PlusBinaryType.Simulated && this.m_PassiveBinaryTypes.Contains(PlusBinaryType.Simulated))
            {
                return true;
            }

            if (binaryType == PlusBinaryType.VPlc && this.m_PassiveBinaryTypes.Contains(PlusBinaryType.VPlc))
            {
                return true;
            }

            return false;
        }

        public PlusBinaryType GetActiveBinaryType()
        {
            return this.m_ActiveBinaryType;
        }

        /// <summary>
        /// Returns the field's own array, so a caller that writes into it changes what HasBinary
        /// reports.
        /// </summary>
        public PlusBinaryType[] GetPassiveBinaryTypes()
        {
            return this.m_PassiveBinaryTypes;
        }

        /// <summary>
        /// Picks the artifact set by binary type, then the byte array by artifact kind; None for
        /// either argument yields null, and any other unknown value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public byte[] GetBinaryArtifact(PlusBinaryType binaryType, PlusBinaryArtifacts binaryArtifacts)
        {
            switch (binaryType)
            {
                case PlusBinaryType.Plc:
                    switch (binaryArtifacts)
                    {
                        case PlusBinaryArtifacts.None: break;
                        case PlusBinaryArtifacts.FamilyKey: return this.m_PlcBinaryArtifacts.FamilyKey;
                        case PlusBinaryArtifacts.Mc7PlusData: return this.m_PlcBinaryArtifacts.Mc7PlusData;
                        case PlusBinaryArtifacts.OptimizationInfoData: return this.m_PlcBinaryArtifacts.OptimizationInfoData;
                        case PlusBinaryArtifacts.ClosedImmediateData: return this.m_PlcBinaryArtifacts.ClosedImmediateData;
                        default: throw new ArgumentOutOfRangeException(nameof(binaryArtifacts), binaryArtifacts, null);
                    }

                    break;
                case PlusBinaryType.Simulated:
                    switch (binaryArtifacts)
                    {
                        case PlusBinaryArtifacts.None: break;
                        case PlusBinaryArtifacts.FamilyKey: return this.m_SimBinaryArtifacts.FamilyKey;
                        case PlusBinaryArtifacts.Mc7PlusData: return this.m_SimBinaryArtifacts.Mc7PlusData;
                        case PlusBinaryArtifacts.OptimizationInfoData: return this.m_SimBinaryArtifacts.OptimizationInfoData;
                        case PlusBinaryArtifacts.ClosedImmediateData: return this.m_SimBinaryArtifacts.ClosedImmediateData;
                        default: throw new ArgumentOutOfRangeException(nameof(binaryArtifacts), binaryArtifacts, null);
                    }

                    break;
                case PlusBinaryType.VPlc:
                    switch (binaryArtifacts)
                    {
                        case PlusBinaryArtifacts.None: break;
                        case PlusBinaryArtifacts.FamilyKey: return this.m_VPlcBinaryArtifacts.FamilyKey;
                        case PlusBinaryArtifacts.Mc7PlusData: return this.m_VPlcBinaryArtifacts.Mc7PlusData;
                        case PlusBinaryArtifacts.OptimizationInfoData: return this.m_VPlcBinaryArtifacts.OptimizationInfoData;
                        case PlusBinaryArtifacts.ClosedImmediateData: return this.m_VPlcBinaryArtifacts.ClosedImmediateData;
                        default: throw new ArgumentOutOfRangeException(nameof(binaryArtifacts), binaryArtifacts, null);
                    }

                    break;
                // A None binary type falls through to the null result below, like a None artifact
                // kind.
                case PlusBinaryType.None: break;
                default: throw new ArgumentOutOfRangeException(nameof(binaryType), binaryType, null);
            }

            return null;
        }

        public CommonBinaryArtifacts GetCommonBinaryArtifacts()
        {
            return this.m_CommonBinaryArtifacts;
        }

        public BinaryArtifacts GetPlcBinaryArtifacts()
        {
            return this.m_PlcBinaryArtifacts;
        }

        public BinaryArtifacts GetSimBinaryArtifacts()
        {
            return this.m_SimBinaryArtifacts;
        }

        public BinaryArtifacts GetVPlcBinaryArtifacts()
        {
            return this.m_VPlcBinaryArtifacts;
        }

        /// <summary>
        /// The check refuses a second call once the active type has left None, and also refuses a
        /// call that passes the value already held.
        /// </summary>
        private void SetActiveBinaryType(PlusBinaryType binaryType)
        {
            if (this.m_ActiveBinaryType == binaryType || this.m_ActiveBinaryType != PlusBinaryType.None)
            {
                throw new InvalidOperationException("The active binary type is already set.");
            }

            this.m_ActiveBinaryType = binaryType;
        }

        /// <summary>
        /// Refuses a type that is already stored and refuses any call when no slot holds None, so a
        /// third passive type throws.
        /// </summary>
        private void SetPassiveBinaryType(PlusBinaryType binaryType)
        {
            if (this.m_PassiveBinaryTypes.Contains(binaryType) || !this.m_PassiveBinaryTypes.Contains(PlusBinaryType.None))
            {
                throw new InvalidOperationException("Two passive binary types are already set.");
            }

            // Writes the type into the first slot that still holds None.
            this.m_PassiveBinaryTypes.SetValue(binaryType, this.m_PassiveBinaryTypes.IndexOf(PlusBinaryType.None));
        }

        /// <summary>
        /// Decides a type's role from two body description entries and builds its artifact set.
        /// Example: family key present and MC7+ data absent makes the type active; MC7+ data
        /// present makes it passive whether or not the family key is found.
        /// </summary>
        private BinaryArtifacts GetBinaryArtifacts(
            uint familyKey,
            uint mc7PlusDataKey,
            uint optimizationInfoDataKey,
            uint closedImmediateDataKey,
            PlusBinaryType binaryType,
            Value bodyDescriptionValue,
            SPLOMSPlus.IAsDataMapper splAsObject
            )
        {
            byte[] familyKeyByteArray = GetBinaryArtifactFromIfr(bodyDescriptionValue, familyKey);
            byte[] mc7PlusDataByteArray = GetBinaryArtifactFromIfr(bodyDescriptionValue, mc7PlusDataKey);

            // An active type's MC7+, optimization info and closed immediate data are not taken
            // from the body description; they are read from fixed attributes on the mapper object
            // itself.
            if (mc7PlusDataByteArray == null && familyKeyByteArray != null)
            {
                this.SetActiveBinaryType(binaryType);

                // Only Item2 of each TryGetData result is used, as the data for the artifact set.
                var getData = splAsObject.TryGetData<byte[]>(2580u);
                var getDataOptimizationInfoData = splAsObject.TryGetData<byte[]>(2537u);
                var getDataClosedImmediateData = splAsObject.TryGetData<byte[]>(8190u);

                return new BinaryArtifacts
                {
                    FamilyKey = familyKeyByteArray,
                    Mc7PlusData = getData.Item2,
                    OptimizationInfoData = getDataOptimizationInfoData.Item2,
                    ClosedImmediateData = getDataClosedImmediateData.Item2
                };
            }

            // For a passive type all four arrays come from the body description, and any entry
            // that cannot be read stays null in the result.
            if (mc7PlusDataByteArray != null)
            {
                this.SetPassiveBinaryType(binaryType);

                byte[] optimizationInfoDataByteArray = GetBinaryArtifactFromIfr(bodyDescriptionValue, optimizationInfoDataKey);
                byte[] closedImmediateDataByteArray = GetBinaryArtifactFromIfr(bodyDescriptionValue, closedImmediateDataKey);

                return new BinaryArtifacts
                {
                    FamilyKey = familyKeyByteArray,
                    Mc7PlusData = mc7PlusDataByteArray,
                    OptimizationInfoData = optimizationInfoDataByteArray,
                    ClosedImmediateData = closedImmediateDataByteArray
                };
            }

            // Without MC7+ data and a family key the type gets neither role, and its field holds
            // the default value.
            return default;
        }

        /// <summary>
        /// Reads three fixed attributes straight from the mapper object, keeping only Item2 of each
        /// result.
        /// </summary>
        private void GetCommonBinaryArtifacts(SPLOMSPlus.IAsDataMapper splAsObject)
        {
            m_CommonBinaryArtifacts.ImmediateLongTable = splAsObject.TryGetData<byte[]>(2591u).Item2;
            m_CommonBinaryArtifacts.OwnSignature       = splAsObject.TryGetData<byte[]>(2587u).Item2;
            m_CommonBinaryArtifacts.CalleeList         = splAsObject.TryGetData<byte[]>(2586u).Item2;
        }

        /// <summary>
        /// Looks the key up in the body description and converts the found entry to a byte array,
        /// returning null if either step fails.
        /// </summary>
        private static byte[] GetBinaryArtifactFromIfr(Value bodyDescriptionValue, uint key)
        {
            byte[] byteArray = null;
            Value valueOfKey = null;

            Error error = bodyDescriptionValue.GetValue(key, ref valueOfKey);
            // The entry value is disposed on every path, including both early returns, while the
            // converted byte array is kept and returned.
            using (valueOfKey)
            {
                if (error.Failed)
                {
                    return null;
                }

                error = valueOfKey.GetValue(ref byteArray);
                if (error.Failed)
                {
                    return null;
                }
            }

            return byteArray;
        }
    }
}
