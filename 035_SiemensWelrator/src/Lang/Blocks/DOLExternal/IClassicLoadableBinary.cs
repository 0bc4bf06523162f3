using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// LBIN (Loadable Binary) for Classic Cpus
    /// </summary>
    [PublicUse]
    public interface IClassicLoadableBinary : IBaseLoadableBinary
    {
        /// <summary>
        /// Gets the binary.
        /// </summary>
        /// <value>The binary.</value>
        byte[] Binary { get; }

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        byte[] Header { get; }

        /// <summary>
        /// Gets the MC7 code.
        /// </summary>
        /// <value>The MC7.</value>
        byte[] MC7 { get; }

        /// <summary>
        /// Gets the AsSSB data.
        /// </summary>
        /// <value>The AsSSB.</value>
        byte[] ASSSB { get; }

        /// <summary>
        /// Gets additional informations.
        /// </summary>
        /// <value>The adds.</value>
        byte[] AddInfo { get; }
        
        /// <summary>
        /// Gets the length of the total.
        /// </summary>
        /// <value>The length of the total.</value>
        int TotalLength { get; }
        
        /// <summary>
        /// Gets the length of the MC7 code segment  
        /// </summary>
        /// <value>The length of the MC7.</value>
        int MC7Length { get; }
        
        /// <summary>
        /// Gets the length of the  AsSSB data segment 
        /// </summary>
        /// <value>The length of the AsSSB.</value>
        int AsSSBLength { get; }
        
        /// <summary>
        /// Gets the length of the additional information segment  
        /// </summary>
        /// <value>The length of the production.</value>
        int AddInfoLength { get; }

        /// <summary>
        /// Gets the checksum.
        /// </summary>
        /// <value>The checksum.</value>
        string Checksum { get; }

        /// <summary>
        /// Gets the memory length of the code block
        /// </summary>
        /// <value>The length of the total memory.</value>
        int LoadMemoryLength { get; }

        /// <summary>
        /// Gets the work memory length the code block needs
        /// </summary>
        /// <value>The length of the work memory.</value>
        int WorkMemoryLength { get; }

        /// <summary>
        /// Gets the local stack length.
        /// </summary>
        /// <value>The length of the local stack.</value>
        ushort LocalDataLength { get; }

        /// <summary>
        /// Gets or sets the length of Classic Local data.
        /// </summary>
        /// <value>length of Classic Local data</value>
        int LocalClassicDataLength { get; set; }

        /// <summary>
        /// Gets or sets the block debug information version.
        /// </summary>
        /// <value>The block debug information version.</value>
        Version BlockDebugInformationVersion { get; set; }

        /// <summary>
        /// Gets or sets the block debug information data.
        /// </summary>
        /// <value>The block debug information.</value>
        CoreXmlBlob BlockDebugInformation { get; set; }

        /// <summary>
        /// Sets the binary data from the specified code array.
        /// </summary>
        /// <param name="mc7">The MC7 code.</param>
        /// <param name="addInfo">The additional information.</param>
        /// <param name="asSSB">The AsSSB.</param>
        /// <returns>True if data has been set successfully, otherwise false.</returns>
        bool SetBinaryData(byte[] mc7, byte[] addInfo, byte[] asSSB);

        /// <summary>
        /// Sets the binary data from the specified code array.
        /// </summary>
        /// <param name="header">Header of the LBIN.</param>
        /// <param name="mc7">The MC7 code.</param>
        /// <param name="addInfo">The additional information.</param>
        /// <param name="asSSB">The AsSSB.</param>
        /// <returns>True if data has been set successfully, otherwise false.</returns>
        bool SetBinaryData(byte[] header, byte[] mc7, byte[] addInfo, byte[] asSSB);

        /// <summary>
        /// Sets the binary.
        /// </summary>
        /// <param name="loadableBinary">The code block binary.</param>
        /// <returns>True if data has been set successfully, otherwise false.</returns>
        bool SetBinaryData(byte[] loadableBinary);

        /// <summary>
        /// Recalculates the checksum by re-reading MC7 code, additional info and Asssb segment data and calculating XOR-checksum.
        /// 
        /// The implementations stores them as updated header and/or data.
        /// </summary>
        /// <param name="updateChecksum">if set to <c>true</c> update header and code segments AND store the code in the data bag.</param>
        /// <returns>calculated checksum.</returns>
        short RecalculateChecksum(bool updateChecksum);
    }
}
