using System;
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
    /// Dlc class for Converters targeting ET200AL conversions
    /// </summary>
    [DLC]
    internal class ET200ALConverter : IConverter
    {
        /// <summary>
        /// Workingcontext of Dlc
        /// </summary>
        private Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

        /// <summary>
        /// performs the actual conversion
        /// </summary>
        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // Unknown converter names fall to the default branch and report success without
            // touching the object.
            switch (context.ConverterName)
            {
                case "AddressManagerRelationRemover":
                    {
                        return RelationRemover(objectToConvert);
                    }
                case "UpdateParameterFromTemplate":
                    {
                        return UpdateParamTemplate(objectToConvert);
                    }
                case "UpdateET200ALIOTypeConverter":
                    {
                        return UpdateIOType(objectToConvert);
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// updates complete ET 200AL IO Type
        /// </summary>
        /// <param name="objectToConvert">Object to convert.</param>
        /// <returns>bool</returns> 
        private bool UpdateIOType(ICoreObject objectToConvert)
        {
            // Both values start at 0, so a module with no config object is left unchanged and
            // still reports success.
            int ioType = 0;
            int inAddressRange = 0;

            IConfigBase convertConfigObject = GetConfigObject(objectToConvert);
            if (convertConfigObject != null)
            {
                bool squ = convertConfigObject.AttributeAccess.GetAnyAttribute<bool>("QualityInformation", new AttributeAccessCode(), false);
                ioType = convertConfigObject.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
                inAddressRange = convertConfigObject.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);

                // The subtype is taken from the parent object, not from the config object being
                // converted.
                var SubType = Subtype.Get(objectToConvert.GetParent());
                if (SubType != null)
                {
                    // Only output subtypes (AQ or DQ) are adjusted; for other modules the values
                    // read above are written back unchanged.
                    if (SubType.SubType.Contains("AQ") || SubType.SubType.Contains("DQ"))
                    {
                        if (squ)
                        {
                            // When the IO type is already 3, the stored InAddressRange is kept; it
                            // is forced to 1 only when switching to 3.
                            if (ioType != 3)
                            {
                                ioType = 3;
                                inAddressRange = 1;
                            }
                        }
                        else
                        {
                            // Without quality information the IO type becomes 2 and InAddressRange
                            // keeps its stored value.
                            ioType = 2;
                        }
                    }
                }

                // Both attributes are written for every module, even ones the subtype check
                // skipped; absent attributes are then written with their default of 0.
                convertConfigObject.AttributeAccess.SetAnyAttribute<int>("IoType", ioType);
                convertConfigObject.AttributeAccess.SetAnyAttribute<int>("InAddressRange", inAddressRange);
            }

            return true;
        }

        /// <summary>
        /// Removes Inbound Addressmanager Object Link
        /// </summary>
        /// <param name="objectToConvert">Object to convert.</param>
        /// <returns>bool</returns>
        private bool RelationRemover(ICoreObject objectToConvert)
        {
            // RoleInversion yields the address managers that link to this object. The collection
            // is copied with ToArray before removal, because it is disposed when the using block
            // ends.
            using (var addressmanagerList = objectToConvert.GetLinkedObjects(DeviceItemBaseData.AddressManagers, GetLinkedObjectsFlags.RoleInversion))
            {
                objectToConvert.RemoveLinks(DeviceItemBaseData.AddressManagers, addressmanagerList.ToArray());
            }
            return true;
        }

        /// <summary>
        /// Updates Template Values
        /// </summary>
        /// <param name="objectToConvert">Object to convert.</param>
        /// <returns>bool</returns>
        private bool UpdateParamTemplate(ICoreObject objectToConvert)
        {
            IConfigBase convertConfigObject = GetConfigObject(objectToConvert);

            if (convertConfigObject != null)
            {
                // Only AI subtypes get a parameter template array; every other module returns true
                // without changes.
                if (Subtype.Get(convertConfigObject).SubType.Contains("AI"))
                {
                    AttributeAccessCode accessCode = new AttributeAccessCode();

                    // An existing array is rewritten in place; a missing one is created with one
                    // element per channel.
                    if (convertConfigObject.AttributeAccess.GetArrayAttribute<uint>("ParameterFromTemplate", accessCode, null) != null)
                    {
                        return UpdateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplate");
                    }
                    else
                    {
                        string typeName = convertConfigObject.AttributeAccess.GetAnyAttribute<string>("InvariantTypeName", new AttributeAccessCode(), string.Empty);
                        // if conversion was not successful and ET200AL AI is stil used in the project
                        int channelLength = GetChannelLengthFromTypeName(typeName);
                        CreateParameterFromTemplateArray(convertConfigObject, "ParameterFromTemplate", channelLength);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Updates the Parameter From Template
        /// </summary>
        /// <param name="convertConfigObject">Attributes of the object to convert.</param>
        /// <param name="attributeName">Name of the Attribute <see cref="ModuleConstants"/>.</param>
        /// <returns>bool</returns>
        internal bool UpdateParameterFromTemplateArray(IConfigBase convertConfigObject, string attributeName)
        {
            // Returns false when the attribute is absent, and callers treat false as the signal to
            // create it.
            bool result = false;
            AttributeAccessCode accessCode = new AttributeAccessCode();

            var paramfromtemplate = convertConfigObject.AttributeAccess.GetArrayAttribute<uint>(attributeName, accessCode, null);

            if (paramfromtemplate != null)
            {
                for (int i = 0; i < paramfromtemplate.Length; i++)
                {
                    uint ParamFromTempVal = 0;
                    // Every element is read and written back with the same value, so the stored
                    // array takes the current array shape; an element that cannot be read is
                    // written as 0.
                    paramfromtemplate.TryGetValue(i, out ParamFromTempVal);
                    paramfromtemplate.SetValue(i, ParamFromTempVal);
                }
                result = convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromtemplate).IsOkay;
            }
            return result;
        }
        /// <summary>
        /// Method to decide whether to create the attribute "ParameterfromTemplate" or not 
        /// </summary>
        /// <param name="convertConfigObject">Attributes of the object to convert.</param>
        /// <param name="attributeName">Name of the Attribute <see cref="ModuleConstants"/>.</param>
        /// <param name="numberOfChannels">Number of channels</param>
        internal void CreateParameterFromTemplateArray(IConfigBase convertConfigObject, string attributeName, int numberOfChannels)
        {
            // The array length equals the channel count, so one template entry per channel.
            IArrayAccess<uint> paramfromtemplate = convertConfigObject.AttributeAccess.CreateEmptyArray<uint>(numberOfChannels);
            // The 99 is overwritten by each TryGetValue before it is written.
            uint ParamFromTempVal = 99;

            // The attribute is added first, because the following Set and Get calls work only on
            // an existing attribute.
            convertConfigObject.AttributeAccess.AddArrayAttribute<uint>(attributeName, paramfromtemplate, false, true);

            AttributeAccessCode accessCode = convertConfigObject.AttributeAccess.SetArrayAttribute<uint>(attributeName, paramfromtemplate);

            var paramfromAddAttr = convertConfigObject.AttributeAccess.GetArrayAttribute<uint>(attributeName, accessCode, null);
            // The copy-back loop runs only when the Set succeeded and the attribute could be read
            // back; the final Set runs in every case.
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
            // Needs Attach to have stored the working context first; otherwise m_WorkingContext is
            // null here.
            return (m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade).GetConfigObject(coreObject);
        }
        /// <summary>
        /// Returns the Channel Length from the subtype name.
        /// </summary>
        /// <param name="typeName">Type name from the object to convert.</param>
        /// <returns>Channel Length</returns>
        /// <remarks>The type name would be MDD_6ES7132-6BH00-0BA0_AI_V1.0 AI 2x U</remarks>
        internal int GetChannelLengthFromTypeName(string typeName)
        {
            // Takes the third space-separated token and the text before its first 'x'. A name
            // with fewer than two spaces raises IndexOutOfRangeException, and a non-numeric token raises
            // FormatException.
            return System.Convert.ToInt32(typeName.Split(' ')[2].Split('x')[0]);
        }

        #region IDlc Members

        /// <summary>
        /// Stores the working context.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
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
