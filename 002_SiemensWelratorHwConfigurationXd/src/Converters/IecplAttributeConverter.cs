/*
 * Reads two hex-word bit masks from a controller's type metadata and turns them into a list of
 * supported data type IDs for that controller. The framework calls Attach first, which stores the
 * working context. Convert then uses that context to load the meta service and the type property
 * service by name. Convert finds the object's type info and controller target, and
 * CalulateDataTypeIds expands each mask into IDs. The first mask gives IDs starting at 0 and the
 * hardware mask gives IDs starting at 128. The combined list goes to the controller target in one
 * call.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    internal class IecplAttributeConverter : IConverter, IDlc
    {
        /// <summary>
        /// Set only by Attach, and Convert dereferences it immediately, so Attach must run before
        /// any Convert call.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Returns true on every path, including when the config data, type info or controller
        /// target is missing. Its only side effect is the final SetSupportedDataTypeIds call.
        /// </summary>
        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            IHwcnMetaService metaService = (IHwcnMetaService)m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Meta.HwcnMetaService", true);
            IConfigBaseData configBaseData = (IConfigBaseData)objectToConvert.GetAttributeSet(typeof(IConfigBaseData));
            if (configBaseData == null)
            {
                return true;
            }

            // The type info is looked up by the object's config type name at the fixed version
            // string passed here. A null result skips the conversion.
            IConfigObjectTypeInfo typeInfo = metaService.GetConfigObjectTypeInfo(configBaseData.ConfigObjectTypeName, NameVersion.CreateVersionFromString("14.0.0.0"));
            if (typeInfo == null)
            {
                return true;
            }

            IBLControllerTarget controllerTarget = ((IServiceProvider)objectToConvert).GetService(typeof(IBLControllerTarget)) as IBLControllerTarget;
            if (controllerTarget == null)
            {
                return true;
            }

            ITypePropertyService typePropertyService = (ITypePropertyService)m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Meta.TypePropertyService", true);
            string hardwareDataTypesMask;
            string dataTypes;
            // Both properties must exist. If either is missing, the controller target is left
            // unchanged.
            if (typePropertyService.TryGetProperty<string>(typeInfo, "IecplHardwareDataTypesMask", out hardwareDataTypesMask)
                && typePropertyService.TryGetProperty<string>(typeInfo, "IecplDataTypes", out dataTypes))
            {
                // The plain data types fill IDs from 0 upward, and the hardware mask is shifted by
                // 128. For example, "0x00000001" in both properties yields IDs 0 and 128.
                List<int> dataTypeIds = new List<int>();
                CalulateDataTypeIds(dataTypes, 0, dataTypeIds);
                CalulateDataTypeIds(hardwareDataTypesMask, 128, dataTypeIds);
                // An empty list, meaning no bits set in either mask, leaves the target's current
                // IDs untouched.
                if (dataTypeIds.Count > 0)
                {
                    controllerTarget.SetSupportedDataTypeIds(dataTypeIds.ToArray());
                }
            }

            return true;
        }

        /// <summary>
        /// Splits the string on ';' into 32-bit words. Each set bit becomes ID 32*wordIndex +
        /// bitIndex + idOffset. For example, "0x00000005;0x00000001" with offset 0 adds 0, 2 and
        /// 32, in that order.
        /// </summary>
        private static void CalulateDataTypeIds(string dataTypes, int idOffset, List<int> dataTypeIds)
        {
            string[] hexWords = dataTypes.Split(';');
            if (hexWords.Length == 0)
            {
                return;
            }

            uint[] bitMasks = new uint[hexWords.Length];
            for (int wordIndex = 0; wordIndex < hexWords.Length; wordIndex++)
            {
                // Drops the first two characters of each word, such as an "0x" prefix, and parses
                // the rest as hex. A value above 32 bits makes Convert.ToUInt32 throw
                // OverflowException.
                bitMasks[wordIndex] = System.Convert.ToUInt32(hexWords[wordIndex].Substring(2), 16);
            }

            for (int wordIndex = 0; wordIndex < bitMasks.Length; wordIndex++)
            {
                uint bits = bitMasks[wordIndex];
                for (int bitIndex = 0; bitIndex < 32; bitIndex++)
                {
                    // Tests the lowest bit and then shifts right, so IDs within a word are added
                    // in ascending order.
                    if ((bits & 1u) != 0u)
                    {
                        dataTypeIds.Add(32 * wordIndex + bitIndex + idOffset);
                    }
                    bits >>= 1;
                }
            }
        }

        #region IDlc implementation

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Perform; }
        }

        public string ClassName
        {
            // Returns the short type name without the namespace.
            get { return GetType().Name; }
        }

        /// <summary>
        /// Returns null rather than a copy.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public void Detach()
        {
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion
    }
}
