/*
 * Declares a factory for functional objects. It exposes one type changer and builds library and
 * data block views: two from functional block data, and one from an offline block together with an
 * additionals factory.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
	using Additionals;

	using Functional.Cores;

	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    internal interface IFomFunctionalObjectsBlFactory
    {
        IFunctionalTypeChanger FunctionalTypeChanger { get; }

        IFLibraryBlock CreateFLibraryBlock(FunctionalBlockData functionalBlockData);

        ILibraryBlockInternal CreateLibraryBlock(IOfflineBlockBase offlineBlockBase, IAdditionalsFactory additionalsFactory);

        IFHasDataBlock CreateFHasDataBlock(FunctionalBlockData functionalBlockData);
    }
}
