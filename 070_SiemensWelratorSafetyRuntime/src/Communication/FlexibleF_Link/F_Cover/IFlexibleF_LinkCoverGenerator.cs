/*
 * Cover generator for flexible F-link communications. On top of user interface generation, it
 * creates a cover schema, fetches the existing one unlocked, unlocks a given schema and generates
 * that schema's system and coded interface.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Runtime.Cover;
using ICommunicationCoverSchema = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.ICommunicationCoverSchema;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover
{
    internal interface IFlexibleF_LinkCoverGenerator : ICoverGenerator
    {
        ICommunicationCoverSchema CreateCoverSchema();
        ICommunicationCoverSchema GetUnlockedCoverSchema();
        void GenerateSystemAndCodedInterface(ICommunicationCoverSchema coverSchema);
        void UnLock(ICommunicationCoverSchema coverSchema);
    }
}
