/*
 * Runs a password element and a program element against one offline/online CPU pair, stores their
 * results in Password and General, and derives a single online compare state from the two. Compare
 * checks the object types, then runs the password element first and the program element second.
 * Program is computed on every read from the current values, so it reflects default values until
 * Compare has run.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison
{
    using global::Siemens.Automation.DomainModel;
    using FCompareService = Interface.FailsafeCompareService;
    using global::Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements;
    using global::Siemens.Welrator.Safety.Interface;
    using global::System;

    internal class QuickCompare : IQuickCompare
    {
        public FailsafeGeneralLeafComparisonResult General { get; private set; }
        public FailsafeProtectionLeafComparisonResult Password { get; private set; }
        /// <summary>
        /// The checks run in order and the first match wins, so program-level results outrank
        /// password results. For example, General AreEqual with Password NoPasswordOnline gives
        /// UnknownComparison. General AreEqual with PasswordOfflineNotAvailable matches no branch
        /// and also ends as UnknownComparison.
        /// </summary>
        public OnlineCompareState Program
        {
            get
            {
                if (General == FailsafeGeneralLeafComparisonResult.NoFCpu)
                {
                    return OnlineCompareState.NoOfflineProgram;
                }
                if (General == FailsafeGeneralLeafComparisonResult.NoOnlineFCpu)
                {
                    return OnlineCompareState.NoOnlineProgram;
                }
                if (General == FailsafeGeneralLeafComparisonResult.Discrepancy)
                {
                    return OnlineCompareState.AreDifferent;
                }
                // Equal signatures do not make the programs equal when the passwords differ.
                if (General == FailsafeGeneralLeafComparisonResult.AreEqual &&
                    Password == FailsafeProtectionLeafComparisonResult.Discrepancy)
                {
                    return OnlineCompareState.AreDifferent;
                }
                if (General == FailsafeGeneralLeafComparisonResult.ConsistentInconsistent ||
                    General == FailsafeGeneralLeafComparisonResult.ConsistentNoOverallSignatureCalculated ||
                    Password == FailsafeProtectionLeafComparisonResult.NoPasswordOffline_AD ||
                    Password == FailsafeProtectionLeafComparisonResult.NoPasswordOnline)
                {
                    return OnlineCompareState.UnknownComparison;
                }
                // AreEqual needs equal signatures plus either identical passwords or no password
                // on either side with UMAC protection active.
                if (General == FailsafeGeneralLeafComparisonResult.AreEqual &&
                  (Password == FailsafeProtectionLeafComparisonResult.PasswordIdentical ||
                   Password == FailsafeProtectionLeafComparisonResult.PasswordOfflineNotAvailableUmacActive))
                {
                    return OnlineCompareState.AreEqual;
                }

                return OnlineCompareState.UnknownComparison;
            }
        }

        private readonly IQuickCompareElement m_Program;
        private readonly IQuickCompareElement m_Password;

        public QuickCompare(
            IQuickCompareElement password,
            IQuickCompareElement program)
        {
            m_Password = password ?? throw new ArgumentNullException(nameof(password));
            m_Program = program ?? throw new ArgumentNullException(nameof(program));
        }

        public void Compare(FCompareService.ICompareInformation<Interface.FOM.ICpuBase> compareInformation)
        {
            // The element base accepts any ICpuBase on the left, but this method requires an F-CPU
            // offline and an online CPU on the right and throws ArgumentException otherwise.
            if (!(compareInformation.LeftObject is Interface.FOM.IFCpu))
            {
                throw new ArgumentException("no offline cpu");
            }
            if (!(compareInformation.RightObject is Interface.FOM.IUnspecificOnlineCpu))
            {
                throw new ArgumentException("no online cpu");
            }

            m_Password.Compare(compareInformation.LeftObject, compareInformation.RightObject);
            Password = m_Password.Result.PasswordResult;

            m_Program.Compare(compareInformation.LeftObject, compareInformation.RightObject);
            General = m_Program.Result.ConsistencyResult;
        }
    }
}
