using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration
{/// <summary>
 /// Data required for adapting shadowschema and user visible schema
 /// </summary>
    internal interface ICoverRegenerationData
    {
        /// <summary>
        /// All F-Module which have a COVER channel assigned.
        /// </summary>
        IEnumerable<ICoverModule> CoverModules { get; }
        /// <summary>
        /// IF-Code blocks for the  with channels assigned F-Modules.
        /// </summary>
        IDictionary<string, IFCodeBlock> PeripheryCodeBlocks { get; }
        /// <summary>
        /// The user-relevant instance data blocks of the with channels assigned F-Modules as Dictionary. The key is the base address of 
        /// the periphery address space.
        /// </summary>
        IDictionary<string, IFInstanceDataBlock> PeripheryUserRelevantInstanceBlocksByStartAddress { get; }
        /// <summary>
        /// The shadow instance data blocks of the with channels assigned F-Modules as Dictionary. The key is the base address of 
        /// the periphery address space.
        /// </summary>
        IDictionary<string, IFInstanceDataBlock> PeripheryShadowInstanceBlocksByStartAddress { get; }

        /// <summary>
        /// Returns whether the flag Automatic Number is set on given channel. Default is true.
        /// </summary>
        bool GetHwcnAttributeAutomaticNumberFor(ICoverModule coverModule);

        /// <summary>
        /// Returns the channels which are relevant to shadowschema
        /// </summary>
        IEnumerable<ICoverChannel> GetChannelsRelevantForShadowSchema(ICoverModule coverModule);
        /// <summary>
        /// Returns the channels which are relevant to user-relevant schema
        /// </summary>
        IEnumerable<ICoverChannel> GetChannelsRelevantForUserRelevantSchema(ICoverModule coverModule);
        /// <summary>
        /// Returns the multiinstances of the code block
        /// </summary>
        IDictionary<string, IFDataMember> GetMultiinstanceMembers(IFCodeBlock coverSchema);
        /// <summary>
        /// Returns an instancedatablock for the given name
        /// </summary>
        bool TryGetInstanceDataBlockByName(string name, out IFInstanceDataBlock block);
    }
}
