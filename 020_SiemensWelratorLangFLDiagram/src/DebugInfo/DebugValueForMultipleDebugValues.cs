/*
 * Combines several attached debug values into one, as used for outputs and output parameters. It
 * counts as valid as soon as any attached value is valid. Its output string joins the output
 * strings of the valid attached values, unless their ages differ, in which case a fixed marker
 * string replaces the join. Age and age source come from the first valid attached value. The list
 * of possible formats is the union of the attached values' lists and is cached in the base class.
 * Setting a format passes it on to each attached value that supports that format.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// In this implementation we just fill the DebugValue.Outputstring with multi debug value infos
    /// Is used for output and outputparameters.
    /// </summary>
    internal class DebugValueForMultipleDebugValues : DebugValueForRecalculation
    {
        #region private members

        /// <summary>
        /// Filled only when attached ages differ, and then used as the whole output in place of the
        /// joined strings; Reset clears it.
        /// </summary>
        private string m_OutputString;
        /// <summary>
        /// Null until set; the JobFlags getter then returns the enum's zero value.
        /// </summary>
        private DebugValueJobFlags? m_JobFlags;

        /// <summary>
        /// List of all attached debug values
        /// </summary>
        private List<IDebugValue> m_AttachedDebugValues = new List<IDebugValue>();

        #endregion

        /// <summary>
        /// The UId is passed straight on to the base class.
        /// </summary>
        public DebugValueForMultipleDebugValues(IDebugValueDependencyResolver dependencyResolver, int UId) : base(dependencyResolver, UId)
        { }

        /// <summary>
        /// Aggregates a debug value into this debug value
        /// </summary>
        /// <param name="debugValue">the debug value to aggregate</param>
        public void AddDebugValue(IDebugValue debugValue)
        {
            // Null values are ignored silently; the same value added twice is kept twice.
            if (debugValue != null) m_AttachedDebugValues.Add(debugValue);
        }

        #region IDebugValueFLD implementation
        protected override bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
        {
            bool success = false;
            outputString = null;
            outputFormatValid = false;

            // m_OutputString is filled only inside GetAgeAndAgeSource, so the age is read before
            // that field is checked.
            int age = this.Age; // force update of the internal state

            // The different-ages marker takes priority over joining the attached outputs.
            if (m_OutputString != null)
            {
                outputString = m_OutputString;
                outputFormatValid = true;
                success = true;
            }
            else if (m_AttachedDebugValues != null && m_AttachedDebugValues.Count > 0)
            {
                StringBuilder outputStringBuilder = new StringBuilder();

                // Only valid attached values contribute: with outputs "1", "x" and "3" where the
                // second is invalid, the result is "1, 3". If none is valid, the result is an
                // empty string and still counts as success.
                for (int i = 0; i < m_AttachedDebugValues.Count; ++i)
                {
                    IDebugValue debugValueToAdd = m_AttachedDebugValues[i];
                    if (debugValueToAdd.StatusValid)
                    {
                        if (outputStringBuilder.Length > 0)
                        {
                            outputStringBuilder.Append(", ");
                        }
                        outputStringBuilder.Append(debugValueToAdd.OutputString);
                        if (debugValueToAdd.OutputFormatValid)
                        {
                            // The combined format counts as valid if any contributing value's
                            // format is valid.
                            outputFormatValid = true;
                        }
                    }
                }
                outputString = outputStringBuilder.ToString();

                success = true;
            }

            return success;
        }

        #endregion

        /// <summary>
        /// Both cached fields are cleared before the base reset, so the next age read can fill the
        /// marker again.
        /// </summary>
        internal override void Reset()
        {
            this.m_OutputString = null;
            this.m_JobFlags = null;
            base.Reset();
        }

        #region IDebugValue-Implementierungen
        public override bool StatusValid
        {
            get
            {
                // Without attachments the value is never valid.
                if (m_AttachedDebugValues == null || m_AttachedDebugValues.Count < 1)
                {
                    return false;
                }
                else
                {
                    // for this.Age, this.DataAddress, this.Success, this.JobFlags, this.ErrorOccured 
                    // we need only one of the attached debug values
                    // one valid debug value delivers a nice total information and is used.

                    bool statusValid = false;
                    foreach (IDebugValue debugValue in m_AttachedDebugValues)
                    {
                        if (debugValue.StatusValid)
                        {
                            statusValid = true;
                            break;
                        }
                    }
                    return statusValid;
                }
            }
        }

        public override DebugValueJobFlags JobFlags
        {
            get
            {
                return m_JobFlags.GetValueOrDefault();
            }
            set
            {
                m_JobFlags = value;
            }
        }

        public override IDebugDataAddress DataAddress
        {
            // Always null, since several attached values have no single address.
            get { return null; }
        }

        public override System.Collections.Generic.IList<Format> PossibleFormatList
        {
            get
            {
                // A non-null base list is taken as cached; otherwise the union is built once and
                // stored in the base class.
                System.Collections.Generic.IList<Format> result = base.PossibleFormatList;

                if (result == null && m_AttachedDebugValues != null && m_AttachedDebugValues.Count > 0)
                {
                    System.Collections.Generic.List<Format> possibleList = new System.Collections.Generic.List<Format>();
                    foreach (IDebugValue itData in m_AttachedDebugValues)
                    {
                        IDebugValueFLD debugValueFLD = itData as IDebugValueFLD;
                        if (debugValueFLD != null && debugValueFLD.PossibleFormatList != null)
                        {
                            foreach (Format itPossibleFormat in debugValueFLD.PossibleFormatList)
                            {
                                // Contains removes duplicates, so each format appears once, in
                                // order of first appearance; when no attached value offers
                                // formats, an empty list is stored and returned from then on.
                                if (itPossibleFormat is Format && !possibleList.Contains((Format)itPossibleFormat))
                                {
                                    possibleList.Add((Format)itPossibleFormat);
                                }
                            }
                        }
                    }

                    base.PossibleFormatList = possibleList;
                    result = possibleList;
                }

                return result;
            }
        }
        
        public override Format OutputFormat
        {
            get { return base.OutputFormat; }
            set
            {
                // The base class receives the format first; attached values whose lists lack it
                // keep their current format.
                base.OutputFormat = value;

                // during set the sub debug values with a possible outputFormat getting the new value.
                foreach (IDebugValue itData in m_AttachedDebugValues)
                {
                    if (itData is IDebugValueFLD && ((IDebugValueFLD)itData).PossibleFormatList != null)
                    {
                        bool valueInList = false;
                        foreach (Format itAttachedDebugValueFormat in ((IDebugValueFLD)itData).PossibleFormatList)
                        {
                            if (itAttachedDebugValueFormat is Format && (Format)itAttachedDebugValueFormat == value)
                            {
                                valueInList = true;
                                break;
                            }
                        }

                        if(valueInList)
                            itData.OutputFormat = value;
                    }
                }
            }
        }
        #endregion

        #region IDebugValue (DebugValue) Methoden die für Lokalisierung benötigt werden
        /// <summary>
        /// Ermittelt aus den DebugValues der Operanden das Alter für diesen Wert.
        /// </summary>
        /// <returns>Alter dieses Wertes oder -1.</returns>
        protected override void GetAgeAndAgeSource(out int age, out DebugValueForRecalculationDataSource ageSource)
        {
            // With no valid attached value, the source stays None and the age ends as -1.
            ageSource = DebugValueForRecalculationDataSource.None;
            int? theAge = null;

            foreach (IDebugValue itData in m_AttachedDebugValues)
            {
                // get age only by statusValid debugValues!
                if (itData.StatusValid)
                {
                    if (theAge == null)
                    {
                        // erstes gültiges
                        theAge = itData.Age;

                        // Recalculated values pass on their own age source, and any other kind
                        // counts as PLC data.
                        if (itData is DebugValueForRecalculation)
                        {
                            ageSource = ((DebugValueForRecalculation)itData).AgeSource;
                        }
                        else
                        {
                            ageSource = DebugValueForRecalculationDataSource.PLC;
                        }
                    }
                    else if (theAge != itData.Age)
                    {
                        // unterschiedliches Alter
                        theAge = 0;  // setze alter auf frisch
                        m_OutputString = DebugValueForRecalculation.DIFFERENT_AGES_IN_DEBUG_VALUE;
                        JobFlags = DebugValueJobFlags.None;
                        ageSource = DebugValueForRecalculationDataSource.Calculated;

                        break;  // solange sollte gesucht werden
                    }
                }
            }

            // A null age means no attached value was valid, which becomes -1.
            age = theAge.GetValueOrDefault(-1);
        }

        /// <summary>
        /// setter für den age wird nicht benötigt.
        /// </summary>
        /// <param name="age">Das zu setzende neue Alter.</param>
        protected override void SetAge(int age)
        {
            // The age is always derived from the attached values, so setting it directly throws.
            throw new DebugInformationException("Setting the Age is not possible for this instance.");
        }
        #endregion
    }
}
