using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Common.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Services
{
    class MethodService : IMethodService
    {
        /// <summary>
        /// Returns the methods of the class block at a given index.
        /// The methods of the class block refers to both the internal and external methods.
        /// Internal methods are those stored within the class block, whereas external methods are
        /// those stored in variable tables.
        /// </summary>
        /// <param name="classBlock">The class block to search.</param>
        /// <param name="index">The index to search for.</param>
        /// <returns>The method block at the given index.</returns>
        public IMethodBlock FindMethodByIndex(IClassBlock classBlock, int index)
        {
            // Only the upper bound is checked; a negative index reaches the indexer, which throws
            // there.
            if (classBlock.MethodBlocks.Count <= index)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return classBlock.MethodBlocks[index];
        }

        /// <summary>
        /// Gets the index from the method list.
        /// </summary>
        /// <param name="methodCoreObject">The method core object.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <returns>The index from the method list of the class block.</returns>
        public int GetIndexFromMethodList(ICoreObject methodCoreObject, ushort blockNumber)
        {
            if (methodCoreObject == null)
            {
                throw new ArgumentNullException("methodCoreObject");
            }

            // The method's parent core object is taken to be the class block that owns its method
            // list.
            ICoreObject parentCoreObject = methodCoreObject.GetParent();
            IClassBlock classBlock = parentCoreObject.GetBusinessLogic<IClassBlock>("PlcLanguages.BlockLogic.BlockService");
            int index = -1;
            // The first method with a matching number wins, so duplicate numbers always resolve to
            // the lowest index.
            for (int i = 0; i < classBlock.MethodBlocks.Count; i++)
            {
                if (classBlock.MethodBlocks[i].Number == blockNumber)
                {
                    index = i;
                    break;
                }
            }

            // A block number absent from the list throws rather than returning -1.
            if (index < 0)
            {
                throw new InvalidOperationException("Could not match any method");
            }

            return index;
        }

        /// <summary>
        /// Updates the method list on the class block. The methods of the class block refers to both the internal and external methods.
        /// Internal methods are those stored within the class block, whereas external methods are those
        /// stored in variable tables.
        /// </summary>
        /// <param name="classCoreObject">The class core object.</param>
        public void UpdateMethodList(ICoreObject classCoreObject)
        {
            if (classCoreObject == null)
            {
                throw new ArgumentNullException("classCoreObject");
            }

            IClassBlock classBlock = classCoreObject.GetBusinessLogic<IClassBlock>("PlcLanguages.BlockLogic.BlockService");

            // Every method is recorded as External, with its position in MethodBlocks as the
            // index.
            IList<MethodData> methodDataList = new List<MethodData>(classBlock.MethodBlocks.Count);
            for (int i = 0; i < classBlock.MethodBlocks.Count; i++)
            {
                int blockNumber = classBlock.MethodBlocks[i].Number;
                methodDataList.Add(new MethodData(blockNumber, MethodPlacement.External, i));
            }

            CoreBlob coreBlob = new CoreBlob();

            // Version		4 bytes
            // For each Method:
            // Reserved		2 bytes
            // Block number 2 bytes
            using (BinaryWriter bw = new BinaryWriter(coreBlob.GetStream(BlobMode.Write)))
            {
                // Written big-endian as the four bytes 0F 00 00 00 at the start of the blob.
                const uint version = 0xF000000;
                bw.Write(ToBigEndian(BitConverter.GetBytes(version)));

                // Each entry takes 4 bytes, so n methods give a blob of 4 + 4n bytes; with 3
                // methods that is 16 bytes.
                for (int i = 0; i < classBlock.MethodBlocks.Count; i++)
                {
                    // Reserved
                    bw.Write((byte) 0);
                    // Two zero bytes fill the reserved field ahead of each block number.
                    bw.Write((byte) 0);

                    // Block number
                    UInt16 blockNumber = (ushort) classBlock.MethodBlocks[i].Number;
                    // The number is cast to 16 bits, so numbers above 65535 keep only their low 16
                    // bits. 300 becomes the bytes 01 2C.
                    bw.Write(ToBigEndian(BitConverter.GetBytes(blockNumber)));
                }

                // Flushed before the writer is disposed so all bytes reach the blob stream before
                // it is assigned.
                bw.Flush();
            }

            // The new blob replaces the whole method list; no earlier entries are kept.
            classBlock.MethodList = coreBlob;
        }

        private byte[] ToBigEndian(byte[] bytes)
        {
            // BitConverter follows machine byte order, so the bytes are reversed only on
            // little-endian hosts to give a fixed big-endian layout.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes); // Convert little endian to big endian
            }

            return bytes;
        }


        private sealed class MethodData
        {
            private readonly int m_BlockNumber;
            private readonly MethodPlacement m_Placement;
            private readonly int m_Index;

            public MethodData(int blockNumber, MethodPlacement placement, int index)
            {
                if (placement == MethodPlacement.Undefined)
                {
                    throw new ArgumentNullException("placement");
                }

                if (index < 0)
                {
                    throw new ArgumentNullException("index");
                }

                m_BlockNumber = blockNumber;
                m_Placement = placement;
                m_Index = index;
            }
        }
    }
}
