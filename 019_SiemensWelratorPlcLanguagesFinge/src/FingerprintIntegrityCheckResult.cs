namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction;

    /// <summary>
    /// Holds the information of the validity of an artifact for which a fingerprint shall be returned.
    /// </summary>
    internal struct FingerprintIntegrityCheckResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FingerprintIntegrityCheckResult"/> struct with the specified values.
        /// </summary>
        /// <param name="dataVersionOuter">Outer data version of integrity check.</param>
        /// <param name="dataVersionInner">Inner data version of integrity check.</param>
        /// <param name="dataValidState">Validity state of the stored data for which the integrity was checked.</param>
        /// <param name="isDeleted">Has the object been marked as deleted?</param>
        public FingerprintIntegrityCheckResult(long dataVersionOuter, long dataVersionInner, byte dataValidState = 0, bool isDeleted = false)
            : this()
        {
            // Both versions are stored unchanged, so HasIntegrityError compares exactly what the
            // caller passed, for example 7 and 7 gives no error, 7 and 6 gives one.
            this.DataVersionOuter = dataVersionOuter;
            this.DataVersionInner = dataVersionInner;
            this.DataValidState = dataValidState;
            this.IsDeleted = isDeleted;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FingerprintIntegrityCheckResult"/> struct using an instance of <see cref="IDataBaseAbstractionLayer"/>.
        /// </summary>
        /// <param name="dataBaseAbstraction"><see cref="IDataBaseAbstractionLayer"/> which stores the DataVersionOuter and the DataValidState.</param>
        /// <param name="dataVersionInner">Inner data version of integrity check.</param>
        public FingerprintIntegrityCheckResult(IDataBaseAbstractionLayer dataBaseAbstraction, long dataVersionInner)
            : this()
        {
            // The store supplies three of the four values, so a null store cannot produce a
            // partial result and is rejected up front.
            if (dataBaseAbstraction == null)
            {
                throw new ArgumentNullException(nameof(dataBaseAbstraction), "The parameter must not be NULL!");
            }

            // Outer version and valid state come from the store's metadata record, while the inner
            // version comes from the caller, which is what makes a mismatch detectable.
            this.DataVersionOuter = dataBaseAbstraction.DataVersion;
            this.DataValidState = dataBaseAbstraction.ValidState;
            this.DataVersionInner = dataVersionInner;
            // Reads through DataBaseObject, so the store must already have its database object
            // attached when this constructor runs.
            this.IsDeleted = dataBaseAbstraction.DataBaseObject.IsDeleted;
        }

        /// <summary>
        /// Gets the outer data version.
        /// A difference between this one and the <see cref="DataVersionInner"/> means, that the data is not corresponding to the meta-data record!
        /// </summary>
        public long DataVersionOuter { get; }

        /// <summary>
        /// Gets the inner data version.
        /// A difference between this one and the <see cref="DataVersionOuter"/> means, that the data is not corresponding to the meta-data record!
        /// </summary>
        public long DataVersionInner { get; }

        /// <summary>
        /// Gets a value indicating whether the object has been marked as deleted.
        /// </summary>
        public bool IsDeleted { get; }

        /// <summary>
        /// Gets a value indicating whether a difference between <see cref="DataVersionOuter"/> and <see cref="DataVersionInner"/> exists,
        /// which means, that the data is not corresponding to the meta-data record!
        /// </summary>
        public bool HasIntegrityError => this.DataVersionInner != this.DataVersionOuter;

        /// <summary>
        /// Gets the data validity information.
        /// </summary>
        public byte DataValidState { get; }
    }
}
