/*
 * Holds a fixed set of input limits for a property value: a compatible type, minimum and maximum
 * values and a decimal-place count, all set in the constructor and returned unchanged through the
 * IUserInputConstraints members. CompatibleType returns the type and also passes both bounds out
 * through its out parameters. The advanced-constraint check accepts every edit and leaves the user
 * message null.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    class PulseUserInputConstraints : IUserInputConstraints
    {
        private readonly Type compatibleType = null;
        private readonly object minValue = null;
        private readonly object maxValue = null;
        private readonly int decimalPlaces = 1;

        public PulseUserInputConstraints(Type compatibleType, object minValue, object maxValue, int decimalPlaces)
        {
            this.compatibleType = compatibleType;
            this.minValue = minValue;
            this.maxValue = maxValue;

            this.decimalPlaces = decimalPlaces;
        }

        #region IUserInputConstraints Members

        char[] IUserInputConstraints.DeadCharacters
        {
            get { return null; }
        }

        int IUserInputConstraints.MaxLength
        {
            get
            {
                return 0;
            }
        }

        int IUserInputConstraints.DecimalPlaces
        {
            get { return decimalPlaces; }
        }

        /// <summary>
        /// Declared public virtual rather than as an explicit interface member, so a derived class
        /// may override it.
        /// </summary>
        public virtual bool SuppressThousandsSeparator => true;

        Type IUserInputConstraints.CompatibleType(out object minValue, out object maxValue)
        {
            minValue = this.minValue;
            maxValue = this.maxValue;
            return compatibleType;
        }

        bool IUserInputConstraints.MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
        {
            userMessage = null;
            return true;
        }

        #endregion
    }
}
