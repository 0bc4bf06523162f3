/*
 * Groups three settable values into one object: a root block, its block references and a flag for
 * treating invalid references as null.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlocknameLookupDeserialisationInfo
    {
        public IFBlock RootBlock
        {
            get; set;
        }

        public IFBlockReferences BlockReferences
        {
            get; set;
        }

        public bool WithInvalidReferencesAsNull
        {
            get; set;
        }
    }
}
