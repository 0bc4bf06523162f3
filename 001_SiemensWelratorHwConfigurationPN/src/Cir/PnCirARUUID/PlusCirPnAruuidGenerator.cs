/*
 * Recomputes the PnIoArUuid blob of a device interface submodule from hashes of its configuration.
 * The blob is handled as 16 bytes. The first 6 come from a hash over a zero byte, the controller
 * and interface GUIDs and the collector's discriminator bytes. The next 8 come from a hash over
 * the collector's bytes. The last 2 are kept unless the AR type is 32. The constructor takes the
 * adapter model and both GUIDs from the method arguments, and CalculatePnArUuid writes the result
 * back and returns it.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    class PlusCirPnAruuidGenerator
    {
        private Basics.Basics.Actions.IMethodData m_MethodData;
        private Basics.Basics.IConfigObject m_DeviceInterfaceSubmodule;
        private Guid m_InterfaceGuid;
        private Guid m_ControllerGuid;
        private AsomInterpreterCollector m_AsomInterpreterCollector;

        internal PlusCirPnAruuidGenerator(Basics.Basics.Actions.IMethodData methodData)
        {
            m_MethodData = methodData ?? throw new ArgumentNullException(nameof(methodData), "Method data cannot be null.");
            m_DeviceInterfaceSubmodule = methodData.ConfigObject.ConfigObject ?? throw new ArgumentNullException(nameof(methodData), "ConfigObject cannot be null.");
            // The casts throw if an argument holds a value of a different type.
            IAdapterObject device = (IAdapterObject)methodData.Arguments["DeviceAdapterModel"];
            m_AsomInterpreterCollector = new AsomInterpreterCollector(device);
            m_InterfaceGuid = (Guid)methodData.Arguments["InterfaceGuid"];
            m_ControllerGuid = (Guid)methodData.Arguments["ControllerGuid"];
        }

        internal byte[] CalculatePnArUuid()
        {
            var accessCode = new Basics.Basics.AttributeAccessCode();
            byte[] currentByteArray = m_MethodData.ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", accessCode, null).ReadToArray();
            byte[] discriminatorPart = new byte[6];
            byte[] configIdPart = new byte[8];
            byte[] randomPart = new byte[2];
            // The blob must be at least 16 bytes long (6 + 8 + 2), or these copies throw.
            Array.Copy(currentByteArray, 0, discriminatorPart, 0, 6);
            Array.Copy(currentByteArray, 6, configIdPart, 0, 8);
            Array.Copy(currentByteArray, 14, randomPart, 0, 2);

            byte[] discriminator = GenerateDiscriminator();
            // Copying only on a mismatch yields the same bytes as always copying; any part that
            // matches stays as it was read.
            if (!discriminator.SequenceEqual(discriminatorPart))
            {
                Array.Copy(discriminator, currentByteArray, 6);
            }

            byte[] configId = GenerateConfigId();
            if (!configId.SequenceEqual(configIdPart))
            {
                Array.Copy(configId, 0, currentByteArray, 6, 8);
            }

            // For AR type 32 the last two bytes become 0 and 16; for any other type they keep
            // their stored values.
            if (m_AsomInterpreterCollector.ArType == 32)
            {
                currentByteArray[14] = 0;
                currentByteArray[15] = 16;
            }

            m_DeviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<CoreBlob>("PnIoArUuid", new CoreBlob(currentByteArray));
            return currentByteArray;
        }

        private byte[] GenerateDiscriminator()
        {
            byte value = 0;
            // Guid.ToByteArray gives 16 bytes each, so the input is 1 + 16 + 16 = 33 bytes
            // followed by the collector's discriminator bytes. A change to either GUID or to any
            // interpreted record changes the result.
            byte[] dataBytes = new byte[][]
            {
            new byte[] { value },
            m_ControllerGuid.ToByteArray(),
            m_InterfaceGuid.ToByteArray(),
            m_AsomInterpreterCollector.GetDiscriminatorBytes()
            }.ToByteArray();
            return CreateByteHash(dataBytes, 6);
        }

        private byte[] GenerateConfigId()
        {
            byte[] dataBytes = m_AsomInterpreterCollector.GetBytes();
            return CreateByteHash(dataBytes, 8);
        }

        /// <summary>
        /// Returns the first byteLength bytes of the SHA-256 digest of dataBytes; byteLength must
        /// not exceed the 32-byte digest length.
        /// </summary>
        private byte[] CreateByteHash(byte[] dataBytes, int byteLength)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                int blockSize = 1024;
                // Feeding the data in 1024-byte chunks gives the same digest as a single pass; for
                // 2500 bytes the chunks are 1024, 1024 and 452. Empty input skips the loop and
                // yields the digest of no data.
                for (int i = 0; i < dataBytes.Length; i += blockSize)
                {
                    int currentBlockSize = Math.Min(blockSize, dataBytes.Length - i);
                    sha256.TransformBlock(dataBytes, i, currentBlockSize, null, 0);
                }

                // The zero-length final block completes the hash so that Hash can be read.
                sha256.TransformFinalBlock(dataBytes, 0, 0);
                byte[] hash = sha256.Hash;
                byte[] bytesForAttribute = new byte[byteLength];
                Array.Copy(hash, bytesForAttribute, byteLength);
                return bytesForAttribute;
            }
        }
    }
}
