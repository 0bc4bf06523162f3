using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Failsafe block info interface<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IFailsafeBlockInfo : IFObject
    {
        /// <summary>
        /// Gets the block object
        /// </summary>
        IOfflineBlockBase Block { get; }

        /// <summary>
        /// Gets failsafe block version signatures
        /// </summary>
        IEnumerable<IFModuleSignature> Signatures { get; }

        /// <summary>Gets or sets the global safety IDB signature of the block.</summary>
        string StartvalSignature { get; set; }

        /// <summary>
        /// Gets the callee parameter print data
        /// </summary>
        ArrayOfFCalleeParameterPrintDataElements FCalleeParameterPrintData { get; }

        /// <summary>
        /// Add data for Print<br/>
        /// Legacy for export and ist for failsafe documentation
        /// </summary>
        /// <param name="calleeParameterPrintDataElement"></param>
        void Add(FCalleeParameterPrintDataElement calleeParameterPrintDataElement);

        /// <summary>
        /// Clear Data for printing
        /// </summary>
        void ClearPrintData();

        /// <summary>
        /// Gets the Failsafe Print Parameter collection
        /// </summary>
        IEnumerable<IFailsafePrintParameterData> PrintParameter { get; }

        /// <summary>
        /// Get the MC7 representation of the failsafe block signature
        /// </summary>
        ushort BlockMC7Signature { get; set; }

        /// <summary>
        /// Gets or sets the name of the classic symbolic.
        /// </summary>
        /// <value>The name of the classic symbolic.</value>
        string ClassicSymbolicName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has an F attribut
        /// </summary>
        /// <value><c>true</c> if this instance has an F attribut; otherwise, <c>false</c>.</value>
        bool FAttribut { get; set; }

        /// <summary>
        /// Gets or sets the family.
        /// </summary>
        /// <value>The family.</value>
        string Family { get; set; }

        /// <summary>
        /// Gets or sets the headername.<br/>
        /// </summary>
        /// <value>The headername.</value>
        string HeaderName { get; set; }

        /// <summary>
        /// Gets or sets the block interface's configured or actual programming language.
        /// </summary>
        /// <value>The language.</value>
        short BlockLanguage { get; set; }

        /// <summary>
        /// Gets or sets the number of the block
        /// </summary>
        uint BlockNumber { get; set; }

        /// <summary>
        /// Gets or sets the type of the block
        /// </summary>
        short BlockType { get; set; }

        /// <summary>
        /// Gets or sets the version of the block
        /// </summary>
        string BlockVersion { get; set; }

        /// <summary>
        /// Gets or sets the interface timestamp.
        /// </summary>
        /// <value>The interface timestamp.</value>
        DateTime InterfaceTimestamp { get; set; }

        /// <summary>
        /// Checks if the interface timestamp is set.
        /// </summary>
        bool HasInterfaceTimestamp { get; }

        /// <summary>
        /// Gets or sets the runtimegroup where this instruction is used.
        /// </summary>
        /// <value>The used runtimegroup version.</value>
        string UsedInRuntimegroup { get; set; }

        /// <summary>
        /// Gets or sets the name (@ symbol) of the block
        /// </summary>
        string OriginalBlockName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the persited is to be used or not.
        ///
        /// The use case is for ET200 and BTags not sending all necessary information to the CPU
        /// for the calculating the B-Signature.
        /// So the B signature is taken from the persisted signature. Sporadically on the CPU it is computed
        /// and the check for the persisted signature is ignored
        /// </summary>
        bool UsePersistedBSignatureDescriptor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden from the user.
        /// </summary>
        /// <value><c>true</c> if this instance is hidden from the user; otherwise, <c>false</c>.</value>
        bool IsHiddenFromUser { get; set; }

        /// <summary>
        /// A text about the aMisc instruction of the safety block
        /// </summary>
        string LibraryBlockComment { get; set; }

        /// <summary>
        /// Gets or sets the buffer length for crc calculation.
        /// </summary>
        /// <value>The buffer length for crc calculation.</value>
        /// <remarks>Internal use only !!! Do not use it</remarks>
        int BufferLenForCrcCalculation { get; set; }

        /// <summary>
        /// Gets or sets the global access and call tree storage.
        /// </summary>
        /// <value>The global access and call tree storage.</value>
        /// <remarks>
        /// The storage is only valid for instance and udt idb. Otherwise the value is empty
        /// </remarks>
        CoreXmlBlob GlobalAndCallTreeStorage { get; set; }

        /// <summary>
        /// Gets or sets the old block name lookup table.
        /// </summary>
        /// <value>The old block name lookup table.</value>
        /// <remarks>
        /// The storage is only valid for instance and udt idb. Otherwise the value is empty
        /// </remarks>
        CoreXmlBlob OldBlockNameLookupTable { get; set; }

        /// <summary>
        /// Gets or sets the old original block name lookup table.
        /// </summary>
        /// <value>The old original block name lookup table.</value>
        /// <remarks>
        /// The storage is only valid for isntance and udt idb. Otherwise the value is empty
        /// </remarks>
        CoreXmlBlob OldOriginalBlockNameLookupTable { get; set; }

        /// <summary>
        /// Gets or sets the interface checksum
        /// </summary>
        uint InterfaceChecksum { get; set; }

        /// <summary>
        /// Adding a new signature to a failsafe block overriding if the same name already exists.
        /// </summary>
        /// <param name="name">The name of the signature.</param>
        /// <param name="value">The signature value.</param>
        /// <param name="syntaxCheck"> Used by property plugin to see if the signature start val is valid </param>
        void CreateSignature(string name, string value, ISyntaxCheck syntaxCheck);
    }
}
