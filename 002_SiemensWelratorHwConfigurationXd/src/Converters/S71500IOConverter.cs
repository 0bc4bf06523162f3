/*
 * Converts S7-1500 I/O device items during project conversion, choosing the work by the converter
 * name in the context. Convert resolves the config object through the HwcnBasicsFacade DLC, which
 * needs the working context that Attach stores, so Attach must run first. Failsafe-capable items
 * are never changed. The "UpdateIOTypeConverter" pass rewrites IoType from the subtype,
 * QualityInformation and PnSubmoduleIdentNumber. The "ParameterFromTemplateModifier" pass rewrites
 * or creates the ParameterFromTemplate arrays, sized from channel counts parsed out of the subtype
 * text, and then sets every "parameterisable" flag to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// Dlc class for Converters targeting S71500IO conversions
    /// </summary>
    [DLC]
    internal class S71500IOConverter : IConverter
    {
        /// <summary>
        /// Workingcontext of Dlc
        /// </summary>
        private Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

        #region IConverter Members

        /// <summary>
        /// performs the actual conversion
        /// </summary>
        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // A null objectToConvert gives a null config here, and that null is handed on to the
            // helpers below.
            IConfigBase config = GetConfigObject(objectToConvert);
            Subtype SubType = Subtype.Get(config);
            // This check runs before the converter name is looked at, so a failsafe-capable item
            // skips both converters and still counts as converted.
            if (config != null && DeviceItemFeature.IsFailsafeCapable(config))
            {
                return true;
            }
            else if (context != null && context.ConverterName.Equals("UpdateIOTypeConverter"))
            {
                UpdateIOType(config);
                return true;
            }
            else if (context != null && context.ConverterName.Equals("ParameterFromTemplateModifier"))
            {
                // Only a subtype whose text contains both "AI" and "AO" takes the two-array path;
                // every other subtype, including pure AI, goes to the single ParameterFromTemplate
                // path.
                if (SubType != null && SubType.SubType.Contains("AI") && SubType.SubType.Contains("AO"))
                    UpdateParameterFromTemplateAQAttribute(config);
                else
                    UpdateParameterFromTemplateAttribute(config);
                // Runs after either template branch, so the parameterisable flags are set
                // whichever template path was taken.
                UpdateParameterisableAttribute(config);
                return true;
            }
            else
                return true;
        }
        /// <summary>
        /// updates complete ET 200 IO Type
        /// </summary>
        /// <param name="convertConfigObject">Object to convert.</param>
        internal void UpdateIOType(IConfigBase convertConfigObject)
        {
            int ioType = 0;
            int pnSubmoduleIdentNumber = 0;

            // The subtype is read before the null check, so Subtype.Get receives the config even
            // when it is null.
            Subtype SubType = Subtype.Get(convertConfigObject);

            if (convertConfigObject != null)
            {
                bool squ = convertConfigObject.AttributeAccess.GetAnyAttribute<bool>("QualityInformation", new AttributeAccessCode(), false);
                ioType = convertConfigObject.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
                pnSubmoduleIdentNumber = convertConfigObject.AttributeAccess.GetAnyAttribute<int>("PnSubmoduleIdentNumber", new AttributeAccessCode(), 0);

                // Trace for a "DO" subtype: quality on with IoType 1 and ident 9 gives 1; with
                // ident 5 it gives 3; IoType already 3 stays 3; quality off always gives 2.
                if (SubType != null && (SubType.SubType.Contains("DO")))
                {
                    if (squ)
                    {
                        if (ioType != 3)
                        {
                            if (pnSubmoduleIdentNumber != 9)
                                ioType = 3;
                            else
                                ioType = 1;
                        }
                    }
                    else
                    {
                        ioType = 2;
                    }
                }
                else if (pnSubmoduleIdentNumber == 11 || pnSubmoduleIdentNumber == 10)
                {
                    ioType = 3;
                }
                else
                {
                    ioType = 1;
                }

                // IoType is written on every call with a non-null config, even when the computed
                // value equals the one read.
                convertConfigObject.AttributeAccess.SetAnyAttribute<int>("IoType", ioType);
            }
        }

        /// <summary>
        /// Updates the Parameter From Template AQ Attribute's
        /// </summary>
        /// <param name="convertConfigObject">Object to convert.</param>
        internal void UpdateParameterFromTemplateAQAttribute(IConfigBase convertConfigObject)
        {
            if (convertConfigObject != null)
            {
                //If ParameterFromTemplateAQ and ParameterFromTemplate not found , then Create
                bool aqUpdated = UpdateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplateAQ");
                // Both updates run before the result is checked, so an existing AI array is
                // rewritten even when the AQ array is missing.
                bool aiUpdated = UpdateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplate");
                // UpdateParameterFromTemplateArray returns false when the array is absent and also
                // when writing it back fails, so either case leads to the creation step below.
                if (aqUpdated && aiUpdated)
                {
                }
                else
                {
                    // If either array is missing, only the missing array is created.
                    var getsubtype = GetChannelLengthFromSubType(Subtype.Get(convertConfigObject).ToString());
                    foreach (var sub in getsubtype)
                    {
                        // Keys must equal "AI" or "AO" exactly; any other parsed key creates
                        // nothing.
                        switch (sub.Key)
                        {
                            case "AI":
                                if (!aiUpdated)
                                    CreateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplate", sub);
                                break;
                            case "AO":
                                if (!aqUpdated)
                                    CreateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplateAQ", sub);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Parameter From Template
        /// </summary>
        /// <param name="convertConfigObject">Attributes of the object to convert.</param>
        /// <param name="attributeName">Name of the Attribute <see cref="ModuleConstants"/>.</param>
        /// <returns>bool</returns>
        internal bool UpdateParameterFromTemplateArray(IConfigBase convertConfigObject, string attributeName)
        {
            bool result = false;
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // A null result means the attribute does not exist on this object, and the method then
            // returns false without writing anything.
            var paramfromtemplate = convertConfigObject.AttributeAccess.GetArrayAttribute<uint>(attributeName, accessCode, null);

            if (paramfromtemplate != null)
            {
                // Each element is read with TryGetValue and stored back at the same index, and the
                // whole array is then written back with SetArrayAttribute.
                for (int i = 0; i < paramfromtemplate.Length; i++)
                {
                    uint ParamFromTempVal = 0;
                    paramfromtemplate.TryGetValue(i, out ParamFromTempVal);
                    paramfromtemplate.SetValue(i, ParamFromTempVal);
                }
                result = convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromtemplate).IsOkay;
            }
            return result;
        }
        /// <summary>
        /// Method to decide whether to create the attribute "ParameterfromTemplate/ParameterfromTemplateAQ" or not 
        /// </summary>
        /// <param name="convertConfigObject">Attributes of the object to convert.</param>
        /// <param name="attributeName">Name of the Attribute <see cref="ModuleConstants"/>.</param>
        /// <param name="subType">Used to pass the input values (Subtype, channel length)</param>
        internal void CreateParameterFromTemplateArray(IConfigBase convertConfigObject, string attributeName, KeyValuePair<string, int> subType)
        {
            // The type name is read with an empty default, so an object without
            // ConfigObjectTypeName takes the else branch.
            if (convertConfigObject.AttributeAccess.GetAnyAttribute<string>(
                            "ConfigObjectTypeName", new AttributeAccessCode(), "").Contains("MDD_6ES7531-7PF00-0AB0-8AI-Sub_V1.0"))
            {
                // For example, a parsed channel count of 8 gives an array of length 9 on this
                // module type and length 8 in the else branch.
                IArrayAccess<uint> paramfromtemplate = convertConfigObject.AttributeAccess.CreateEmptyArray<uint>(subType.Value + 1); //Additional parameter for - 8AI Energymeter - "Objects Attribute"
                uint ParamFromTempVal = 99;

                // The attribute must be added before it can be set and read back; the array read
                // back is the one whose elements are rewritten and written again.
                convertConfigObject.AttributeAccess.AddArrayAttribute<uint>(attributeName, paramfromtemplate, false, true);
                AttributeAccessCode accessCode = convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromtemplate);


                var paramfromAddAttr = convertConfigObject.AttributeAccess.GetArrayAttribute<uint>(attributeName, accessCode, null);
                // When the write fails or the read-back is null, the loop is skipped but the write
                // below still runs with paramfromAddAttr as it was read.
                if (accessCode.IsOkay && paramfromAddAttr != null)
                {
                    for (int i = 0; i < paramfromtemplate.Length; i++)
                    {
                        paramfromAddAttr.TryGetValue(i, out ParamFromTempVal);
                        paramfromAddAttr.SetValue(i, ParamFromTempVal);
                    }
                }
                convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromAddAttr);
            }
            else
            {
                IArrayAccess<uint> paramfromtemplate = convertConfigObject.AttributeAccess.CreateEmptyArray<uint>(subType.Value);
                uint ParamFromTempVal = 99;

                convertConfigObject.AttributeAccess.AddArrayAttribute<uint>(attributeName, paramfromtemplate, false, true);
                AttributeAccessCode accessCode = convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromtemplate);


                var paramfromAddAttr = convertConfigObject.AttributeAccess.GetArrayAttribute<uint>(attributeName, accessCode, null);
                if (accessCode.IsOkay && paramfromAddAttr != null)
                {
                    for (int i = 0; i < paramfromtemplate.Length; i++)
                    {
                        paramfromAddAttr.TryGetValue(i, out ParamFromTempVal);
                        paramfromAddAttr.SetValue(i, ParamFromTempVal);
                    }
                }
                convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromAddAttr);
            }
        }

        /// <summary>
        /// Updates the Parameter From Template Attribute
        /// </summary>
        /// <param name="convertConfigObject">Object to convert.</param>
        internal void UpdateParameterFromTemplateAttribute(IConfigBase convertConfigObject)
        {
            if (convertConfigObject != null)
            {
                //Parameter Template
                if (!UpdateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplate"))
                {
                    // Creation happens only when the parent's MSIConfig reads 0; a parent without
                    // that attribute yields the default 99, so no array is created.
                    if (((IConfigObject)NavigationUtilities.GetParent(convertConfigObject)).AttributeAccess.GetAnyAttribute<uint>("MSIConfig", new AttributeAccessCode(), 99) == 0)
                    {
                        var getsubtype = GetChannelLengthFromSubType(Subtype.Get(convertConfigObject).ToString());
                        // Only the first dictionary entry is used; an empty parse result makes
                        // ElementAt(0) throw ArgumentOutOfRangeException.
                        CreateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplate", getsubtype.ElementAt(0));
                    }
                }
            }
        }
        /// <summary>
        /// Updates the parameterisable Array Attribute.
        /// </summary>
        /// <param name="convertConfigObject">Object to convert.</param>
        internal void UpdateParameterisableAttribute(IConfigBase convertConfigObject)
        {
            if (convertConfigObject != null)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // A missing "parameterisable" array leaves the object unchanged.
                var parameterisable = convertConfigObject.AttributeAccess.GetArrayAttribute<bool>("parameterisable", accessCode, null);

                if (parameterisable != null)
                {
                    for (int i = 0; i < parameterisable.Length; i++)
                    {
                        // Every flag is forced to true whatever it held before.
                        parameterisable.SetValue(i, true);
                    }
                    convertConfigObject.AttributeAccess.SetArrayAttribute<bool>("parameterisable", parameterisable);
                }
            }
        }
        /// <summary>
        /// Returns the Configuration Object using WorkingContext for a Coreobject
        /// </summary>
        /// <param name="coreObject">WFL Object</param>
        /// <returns>IConfigObject</returns>
        internal IConfigBase GetConfigObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }
            // The facade DLC is loaded by name on each call; m_WorkingContext is null until Attach
            // runs, and a loaded object that is not an IHwcnBasicsFacade becomes null through the
            // as cast.
            return (m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade).GetConfigObject(coreObject);
        }

        /// <summary>
        /// Returns the Channel Length from the subtype name.
        /// </summary>
        /// <param name="subType">Subtype name from the object to convert.</param>
        /// <returns>Channel Length</returns>
        /// <remarks>The type name would be MDD_6ES7531-7KF00-0AB0_AI-16_V1.2 AI 16x U/R/RI</remarks>
        internal Dictionary<string, int> GetChannelLengthFromSubType(string subType)
        {
            Dictionary<string, int> subtypeValue = new Dictionary<string, int>();

            // Only the text after the last '.' is parsed; text without a '.' is parsed whole, and
            // empty text gives an empty dictionary.
            string[] txt = subType.Split('.');
            int no_of_words = txt.Length;
            string st = txt[no_of_words - 1];
            for (int iter = 0; iter < st.Length; iter++)
            {
                //  Check if the stream contains a number.
                char num = st[iter];
                string text = string.Empty;
                // Each digit is one channel count, and the characters up to the next digit or the
                // end form its key, so a count can only be 0 through 9.
                if (Char.IsDigit(num))
                {
                    for (int nxtIter = iter + 1; nxtIter < st.Length; nxtIter++)
                    {
                        //  Check if next stream also contains a number bypass it .
                        char isInt = st[nxtIter];
                        if (Char.IsDigit(isInt))
                        {
                            // Setting iter to nxtIter - 1 lets the outer loop's increment land on
                            // the next digit. Trace for "2AI2AO": '2' collects "AI" and stops at
                            // index 3, then '2' collects "AO", giving {"AI": 2, "AO": 2}.
                            iter = nxtIter - 1;
                            break;
                        }
                        text += isInt;
                    }
                    // Dictionary.Add throws ArgumentException when a key repeats, for example
                    // "2AI2AI"; two adjacent digits add an empty key for the first digit.
                    subtypeValue.Add(text, System.Convert.ToInt32(num.ToString()));
                }
            }

            return subtypeValue;
        }


        /// <summary>
        /// Stores the working context.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            // Convert depends on this stored context through GetConfigObject, so the DLC must be
            // attached before any conversion runs.
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public PreDetachResults CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        /// <summary>
        /// returns class name
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// returns null.
        /// </summary>
        /// <param name="workingContext">the requested working context</param>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // No copy is made for another working context; callers receive null.
            return null;
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// does nothing currently
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// The working context.
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        #endregion
    }
}
