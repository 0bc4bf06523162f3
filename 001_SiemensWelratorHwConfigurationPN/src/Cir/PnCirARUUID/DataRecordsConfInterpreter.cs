/*
 * Builds the byte data of a device by collecting, for each submodule of each lean module, the
 * bytes produced by a port interpreter or a not-modifiable interpreter. Interpret keeps only lean
 * modules. For each element it either dispatches on the AS_TypeName attribute, if the element is a
 * submodule, or else adds an IO submodule's records unless the AR type and CiR flag exclude it.
 * Blocks are kept in visiting order and turned into one array through ToByteArray. The config id
 * and the discriminator both use these same bytes.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    public class DataRecordsConfInterpreter : IAsomInterpreter
    {
        /// <summary>
        /// AR type value compared in Interpret; when it is combined with CiR support, IO submodules
        /// are left out.
        /// </summary>
        private const int c_ArTypeRedundantAr = 32;
        private const string c_Port = "Port";
        private const string c_InterfaceSubmdule = "PROFINET interface";

        private readonly IAdapterObject m_AoDevice;
        private readonly int m_ArType;
        private readonly bool m_CirSupported;

        private List<byte[]> m_AsomBlockList;

        public DataRecordsConfInterpreter(IAdapterObject aoDevice, int arType, bool cirSupported)
        {
            m_AoDevice = aoDevice ?? throw new ArgumentNullException(nameof(aoDevice));
            m_ArType = arType;
            m_CirSupported = cirSupported;
            m_AsomBlockList = new List<byte[]>();
        }

        public byte[] GetBytes()
        {
            // The list is rebuilt on every call; clearing it first stops repeated calls from
            // appending to the previous blocks.
            m_AsomBlockList.Clear();
            Interpret();
            return m_AsomBlockList.ToByteArray();
        }

        public byte[] GetConfigIdBytes()
        {
            return GetBytes();
        }

        public byte[] GetDiscriminatorBytes()
        {
            return GetBytes();
        }

        private void Interpret()
        {
            foreach (var module in m_AoDevice.Elements)
            {
                if (module.IsModuleLean)
                {
                    foreach (var submodule in module.Elements)
                    {
                        if (submodule.IsSubmodule)
                        {
                            string asTypeName = submodule.GetAdapterAttributeString("AS_TypeName");
                            // Only Port gets its own interpreter. The interface case and any other
                            // type name both use NotModifiableDataRecordsConfInterpreter, so they
                            // produce their bytes the same way.
                            switch (asTypeName)
                            {
                                case c_Port:
                                    PortDataRecordsConfInterpreter portDataRecordsInterpreter = new PortDataRecordsConfInterpreter(submodule);
                                    m_AsomBlockList.Add(portDataRecordsInterpreter.GetBytes());
                                    // continue skips the IsIOSubmodule test below, so an element
                                    // that is a submodule is never added a second time, even if it
                                    // also counts as an IO submodule.
                                    continue;
                                case c_InterfaceSubmdule:
                                    NotModifiableDataRecordsConfInterpreter interfaceDataRecordsInterpreter = new NotModifiableDataRecordsConfInterpreter(submodule);
                                    m_AsomBlockList.Add(interfaceDataRecordsInterpreter.GetBytes());
                                    continue;
                                default:
                                    NotModifiableDataRecordsConfInterpreter notModifiableDataRecordsInterpreter = new NotModifiableDataRecordsConfInterpreter(submodule);
                                    m_AsomBlockList.Add(notModifiableDataRecordsInterpreter.GetBytes());
                                    continue;
                            }
                        }

                        if (submodule.IsIOSubmodule)
                        {
                            // Example: arType 32 with cirSupported true leaves every IO submodule
                            // out, while arType 32 without CiR, or any other arType, keeps them.
                            if (m_ArType == c_ArTypeRedundantAr && m_CirSupported)
                            {
                                continue;
                            }

                            NotModifiableDataRecordsConfInterpreter notModifiableDataRecordsInterpreter = new NotModifiableDataRecordsConfInterpreter(submodule);
                            m_AsomBlockList.Add(notModifiableDataRecordsInterpreter.GetBytes());
                        }
                    }
                }
            }
        }
    }
}
