/*
 * Answers fail-safe compare queries for an offline CPU and runs full compares of CPUs, blocks,
 * UDTs and NVT documents. The three Get...Result methods share PerformQuickCompare. It resolves
 * the online service and the compare factory, runs a quick compare set against the CPU's online
 * counterpart and hands back the set so each method can read one field of it. FullCompare picks a
 * comparer by the exact type argument and writes the outcome back into the caller's compare
 * information. Every collaborator comes from Resolve, and the registrations in OnPostAttach supply
 * the types these calls look up.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService
{
    using global::Siemens.Welrator.Safety.Interface;
    using global::Siemens.Welrator.Safety.Interface.Utilities;
    using global::System;
    using global::System.Collections.Generic;

    /// <summary>
    /// Service for compare operations of all failsafe elements (CPU or other compare elements)
    /// </summary>
    internal class FailsafeCompareService : AbstractDlc, Interface.FailsafeCompareService.IFailsafeCompareService
    {
        /// <summary>
        /// Do not allow default-construct this instance
        /// </summary>
        private FailsafeCompareService()
        {
        }

        /// <summary>
        /// Determines the general CPU compare result for the specified offline CPU against its online pair.
        /// </summary>
        /// <param name="offlineCpu">The offline card</param>
        /// <returns>The compare result as a value of FailsafeGeneralLeafComparisonResult</returns>
        public FailsafeGeneralLeafComparisonResult GetGeneralComparisonResult(Interface.FOM.IFCpu offlineCpu)
        {
            // When the associated PLC is not online no compare runs, the option is empty and
            // ValueOrDefault supplies the fallback instead of a General value.
            return
                PerformQuickCompare(offlineCpu)
                .Map(qC => qC.General)
                .ValueOrDefault();
        }

        /// <summary>
        /// Determines the password compare result for the specified offline card.
        /// </summary>
        /// <param name="offlineCpu">The card to compare with.</param>
        /// <returns>The compare result as an value of FailsafeProtectionLeafComparisonResult</returns>
        public FailsafeProtectionLeafComparisonResult GetPasswordComparisonResult(Interface.FOM.IFCpu offlineCpu)
        {
            // Same path as the general result but reads Password, so it also compares only while
            // the PLC is online.
            return
                PerformQuickCompare(offlineCpu)
                .Map(qC => qC.Password)
                .ValueOrDefault();
        }

        /// <summary>
        /// Determines the safety program compare state. Unlike the other two queries it takes the
        /// extreme quick path, which runs without checking whether the associated PLC is online,
        /// and reads the Program value of the returned set.
        /// </summary>
        public Automation.DomainModel.OnlineCompareState GetSafetyProgramComparisonResult(Interface.FOM.IFCpu offlineCpu)
        {
            return
                PerformQuickCompare(offlineCpu, true)
                .Map(qC => qC.Program)
                .ValueOrDefault();
        }


        /// <summary>
        /// Gets compare-result information.
        /// </summary>
        /// <typeparam name="TCompare">The type of the object to compare</typeparam>
        /// <param name="compareInformation">The compare information</param>
        /// <exception cref="ArgumentNullException">Is thrown when argument <var>compareInformation</var> is null</exception>
        /// <exception cref="ArgumentException">Is thrown when type of type argument <paramref name="TCompare"/> is not supported</exception>
        public void FullCompare<TCompare>(
            Interface.FailsafeCompareService.ICompareInformation<TCompare> compareInformation)
        {
            if (compareInformation == null)
            {
                throw new ArgumentNullException(nameof(compareInformation));
            }

            // The comparer is built anew on each call, and its result carries both the details
            // text and the equality flag written back below.
            var result =
                CreateFullCompare<TCompare>()
                .Compare(compareInformation.LeftObject, compareInformation.RightObject);

            // If the comparer produced no details text, the caller's standard details text is
            // stored as the safety details text instead.
            compareInformation.SafetyDetailstext =  string.IsNullOrEmpty(result.Details.ToString()) ? compareInformation.StandardDetailstext : result.Details;
            compareInformation.Status = result.AreEqual;
        }

        /// <summary>
        /// Maps the type argument to a factory method. Lookup is by exact type, so a type argument
        /// that only derives from or implements one of the keys, such as a more specific CPU
        /// interface, is not found and ends in the ArgumentException.
        /// </summary>
        private FullComparison.IFullCompare<TCompare> CreateFullCompare<TCompare>()
        {
            var compareSets =
                new Dictionary<Type, Func<ICompareFactory, object>>()
                {
                    {
                        typeof(Interface.FOM.ICpuBase),
                        (factory) =>
                            factory.CreateProgramBlocksCompare()
                    },
                    {
                        typeof(Interface.FOM.IOfflineBlockBase),
                        (factory) =>
                            factory.CreateBlockCompare()
                    },
                    {
                        typeof(Interface.FOM.IUdtInterfaceSignatureSupplement),
                        (factory) =>
                            factory.CreateUdtCompare()
                    },
                    {
                        typeof(Interface.SignatureService.INvtDocumentInterfaceSignatureSupplement),
                        (factory) =>
                            factory.CreateNvtDocumentCompare()
                    }
            };

            var compareFactory = Resolve<ICompareFactory>();

            if (compareSets.TryGetValue(typeof(TCompare), out var compareProvider))
            {
                // The factory returns an untyped object, so it is cast with as to the comparer
                // interface for TCompare.
                return (compareProvider(compareFactory) as FullComparison.IFullCompare<TCompare>);
            }

            throw new ArgumentException("Unsupported type: " + typeof(TCompare).Name);
        }

        /// <summary>
        /// Returns the quick compare set after it has run. The option is empty only when the
        /// extreme path was not requested and the PLC is not online.
        /// </summary>
        private Option<QuickComparison.IQuickCompare> PerformQuickCompare(Interface.FOM.IFCpu offlineCpu, bool extremeQuickButUnsafe = false)
        {
            // The online service is looked up for the offline CPU even on the extreme path, but
            // only its online flag is read, and only on the normal path.
            var service = Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(offlineCpu);
            var compareFactory = Resolve<ICompareFactory>();

            // The extreme path skips the online check and uses a separate compare set from the
            // factory. Both paths compare offlineCpu against offlineCpu.OnlineCpu with an empty
            // multilanguage details text.
            if (extremeQuickButUnsafe)
            {
                var extremeQuickButUnsafeInformation = Resolve<Interface.FailsafeCompareService.ICompareInformationFactory>()
                    .CreateQuickCompareInformation(
                        offlineCpu,
                        offlineCpu.OnlineCpu,
                        new Automation.Basics.MultiLanguageString(string.Empty));

                var extremeQuickButUnsafeCompareSet = compareFactory.CreateExtremQuickButUnsafeCompareSet(offlineCpu);

                extremeQuickButUnsafeCompareSet.Compare(extremeQuickButUnsafeInformation);
                return Option.Some(extremeQuickButUnsafeCompareSet);
            }

            if (service.IsAssociatedPlcOnline)
            {
                var quickCompareInformation = Resolve<Interface.FailsafeCompareService.ICompareInformationFactory>()
                    .CreateQuickCompareInformation(
                        offlineCpu,
                        offlineCpu.OnlineCpu,
                        new Automation.Basics.MultiLanguageString(string.Empty));

                var quickCompareSet = compareFactory.CreateQuickCompareSet(offlineCpu);

                // Compare fills the set's results in place, and that same set is returned so
                // callers can read General, Password or Program from it.
                quickCompareSet.Compare(quickCompareInformation);
                return Option.Some(quickCompareSet);

            }

            return Option.None<QuickComparison.IQuickCompare>();
        }

        /// <summary>
        /// Called after this instance is attached
        /// </summary>
        protected override void OnPostAttach()
        {
            // These registrations supply IFOnlineDlc, ICompareFactory and
            // ICompareInformationFactory to the Resolve calls in the compare methods. The online
            // DLC is registered with a given value, and the other two are registered by
            // implementation type.
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<ICompareFactory, CompareFactory>();
            Register<Interface.FailsafeCompareService.ICompareInformationFactory, Siemens.Welrator.Safety.Tia.Compare.CompareInformationFactory>();
        }
    }
}
