using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// Static helpers for ET200AL station layout: they keep extension rack numbers and module
    /// position numbers contiguous when ET connectors or head modules are linked and unlinked.
    /// </summary>
    internal static class ET200AlHelper
    {
        #region Constants

        /// <summary>
        /// Number of ET connector rack in ET200AL.
        /// </summary>
        internal const int c_EtConRackCount = 2;

        /// <summary>
        /// The first ET200AL position number
        /// </summary>
        internal const int c_FirstEtConPositionNumber = 1;

        /// <summary>
        /// The Second ET200AL position number.
        /// </summary>
        internal const int c_SecondEtConPositionNumber = 18;

        /// <summary>
        /// The Rack number of ET200AL
        /// </summary>
        internal const int c_RackNumberOfET200ALinterfaceModule = 0;

        /// <summary>
        /// Name of the subtype of ET200AL rack.
        /// </summary>
        internal const string c_Et200AlRackCotName = @"ET200SP\IM\ALRack\MDD_6ES714x-xxxxx-0AA0_ETCon_Rack_1.0";

        /// <summary>
        /// The ET200AL rack position number
        /// </summary>
        internal const int c_AlRackPositionNumber = 1;

        ///<summary>
        ///Name of the ET200AL Rack attribute for storing the start position number attribute.
        ///</summary>>
        internal const string c_ET200ALRackStartPositionNumber = "ET200ALRackStartPositionNumber";

        ///<summary>
        ///name of the ET200AL rack attribute to indicate connection with head module.
        ///</summary>>
        internal const string c_IsConnectedWithMainRack = "IsConnectedWithMainRack";

        /// <summary>
        /// The first et connector rack default position number
        /// </summary>
        internal const int c_FirstEtConRackDefaultPositionNumber = 1;

        /// <summary>
        /// The second et connector rack default position number
        /// </summary>
        internal const int c_SecondEtConRackDefaultPositionNumber = 2;

        /// <summary>
        /// Number of rack in a ET200AL device station.
        /// </summary>
        internal const int c_NumberOfRacksInET200AL_Device = 3;


        #endregion Constants
        /// <summary>
        /// Creates the position number mapping string with disconnected order.
        /// </summary>
        /// <param name="avaliablePositionNumbers">The available position numbers.</param>
        /// <returns>position number mapping string.</returns>
        internal static string GetDisconnectedPositionNumberMapping(IList<int> avaliablePositionNumbers)
        {
            StringBuilder positionMappingValue = new StringBuilder();

            foreach (int positionNumber in avaliablePositionNumbers)
            {
                // Each entry maps one position to "?", meaning unassigned; 3,4,5 yields
                // "3;?|4;?|5;?". An empty list yields an empty string.
                positionMappingValue.Append(positionNumber.ToString() + ";?|");
            }

            // Only the trailing separator is removed, so entries stay separated by single bars.
            return positionMappingValue.ToString().TrimEnd('|');
        }

        /// <summary>
        /// Re-assigns rack position number to be always contiguous on both sides of a ET connector rack.
        /// </summary>
        /// <param name="etConSenderModule"> ET connector sender module.</param>
        /// <param name="extensionRack">ET extension rack.</param>
        internal static void ReAssignRackPositionNumber(IConfigBase etConSenderModule, IConfigObject extensionRack)
        {
            if (etConSenderModule == null || extensionRack == null)
            {
                return;
            }

            int etConPositionNumber = etConSenderModule.GetPositionNumber();
            int mainRackNumber = etConSenderModule.GetContainer().GetPositionNumber();
            int extensionRackNumber = extensionRack.GetPositionNumber();
            IConfigBase device = extensionRack.GetDevice();

            // The extension racks on the two connectors take the two numbers right after the main
            // rack: a main rack numbered 0 gives 1 for the first connector and 2 for the second.
            int firstConnectorPositionNumber = mainRackNumber + 1;
            int secondConnectorPositionNumber = mainRackNumber + 2;

            if (etConPositionNumber == c_FirstEtConPositionNumber)
            {
                // If another rack already holds the number the first connector needs, the two
                // racks exchange numbers, so no number is duplicated and none is lost.
                if (extensionRackNumber != firstConnectorPositionNumber)
                {
                    //swap rack numbers
                    IConfigObject rackWithReqdPosNumber = device.GetElementByPositionNumber(firstConnectorPositionNumber);
                    extensionRack.AttributeAccess.SetAnyAttribute<int>(AttributeNames.PositionNumber, firstConnectorPositionNumber);
                    rackWithReqdPosNumber.AttributeAccess.SetAnyAttribute<int>(AttributeNames.PositionNumber, extensionRackNumber);
                }
            }
            else if (etConPositionNumber == c_SecondEtConPositionNumber && extensionRackNumber == firstConnectorPositionNumber)
            {
                //swap rack numbers
                IConfigObject rackWithReqdPosNumber = device.GetElementByPositionNumber(secondConnectorPositionNumber);
                extensionRack.AttributeAccess.SetAnyAttribute<int>(AttributeNames.PositionNumber, secondConnectorPositionNumber);
                rackWithReqdPosNumber.AttributeAccess.SetAnyAttribute<int>(AttributeNames.PositionNumber, extensionRackNumber);
            }
        }

        /// <summary>
        /// Creates the hardware object.
        /// </summary>
        /// <param name="name">name of the object</param>
        /// <param name="parent">parent of the object</param>
        /// <param name="positionNumber">The position number.</param>
        /// <param name="cotName">Name of the cot.</param>
        /// <returns>create object</returns>
        internal static IConfigObject CreateHardwareObject(string name, IConfigObject parent, int positionNumber, string cotName)
        {
            IHwcnBasicsFacade hwcnBasicsFacade = parent.ConfigObject.HwcnBasicsFacade;
            IConfigObjectTypeInfo typeInfo = hwcnBasicsFacade.GetCompatibleConfigObjectType(cotName);

            // No compatible type for the given name means no object; callers must handle null.
            if (typeInfo == null)
            {
                return null;
            }

            NameObjectCollection allAttributes = new NameObjectCollection();
            allAttributes[AttributeNames.Name] = name;
            allAttributes[AttributeNames.Container] = parent;
            allAttributes[AttributeNames.PositionNumber] = positionNumber;

            // Creation is attempted only after the facade confirms it is allowed, so a refused
            // request returns null instead of throwing.
            if (hwcnBasicsFacade.CanCreateObject(typeInfo, parent, "Project", allAttributes, hwcnBasicsFacade.FeedbackService.DefaultContext))
            {
                return hwcnBasicsFacade.CreateObject(typeInfo, parent, "Project", allAttributes, hwcnBasicsFacade.FeedbackService.DefaultContext);
            }

            return null;
        }

        /// <summary>
        /// Gets the temporary available position number.
        /// </summary>
        /// <param name="rack">rack on which temp. position number should be retrieved.</param>
        /// <returns>available position numbers.</returns>
        internal static string GetTemporaryAvailablePositionNumber(IConfigBase rack)
        {
            // temp available position number: 2-x
            Subtype subtype = Subtype.Get(rack.GetDevice());
            // ET200SP and PC devices get a wider temporary range than all other devices.
            if (subtype.ET200SP || subtype.PC)
            {
                return "2-82";
            }
            else
            {
                return "2-34";
            }
        }

        /// <summary>
        /// Gets the config object of the core object given.
        /// </summary>
        /// <param name="coreObject">core object</param>
        /// <returns>config object</returns>
        internal static IConfigBase GetConfigObject(ICoreObject coreObject)
        {
            if(coreObject == null)
            {
                return null;
            }
            // The facade is loaded by name from the working context of the core object, so it
            // resolves to the facade of that object's own project context.
            return ((coreObject.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider).WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade)
            .GetConfigObject(coreObject);
        }

        /// <summary>
        /// Gets the partner rack.
        /// </summary>
        /// <param name="subSender">sub sender</param>
        /// <returns>rack</returns>
        internal static IConfigBase GetPartnerRack(IConfigObject subSender)
        {
            IAcfImPort acf = subSender.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
            // A port without an IM port ACF or without a linked partner has no partner rack.
            if (acf == null || acf.PartnerImPort == null)
            {
                return null;
            }
            return (((((acf.PartnerImPort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort).ImPortOwner).GetRack())));
        }

        /// <summary>
        /// Moves the modules to the right from given start position number
        /// common function to move the ET200AL modules.
        /// </summary>
        /// <param name="rack">rack on which modules should be moved</param>
        /// <param name="startPositionNumber">the start position number in the rack to move from</param>
        internal static void MoveModules(IConfigBase rack, int startPositionNumber)
        {
            int positionNumber = startPositionNumber;
            IList<IConfigBase> sortedModules = GetSortedModules(rack);

            // An empty rack has no anchor slot to shift from, so its available range is left
            // untouched.
            if (sortedModules.Count == 0)
            {
                return;
            }            

            int firstRackModuleNumber = sortedModules[0].GetPositionNumber();
            // The new range length is taken from the available numbers before they are widened, so
            // the final range "start-(start+count-1)" keeps the rack's original slot count.
            int numberOfModules = AttributeUtilities.GetAvailablePositionNumbers(rack).Count - 1;
            // The range is widened to a temporary span first so that the shifted position numbers
            // are accepted while they are being written; the final range is set only after every
            // module has moved.
            rack.AttributeAccess.SetAnyAttribute<string>(AttributeNames.AvailablePositionNumbers, GetTemporaryAvailablePositionNumber(rack));

            foreach (IConfigBase module in sortedModules)
            {
                // Each module keeps its offset from the lowest occupied slot, so gaps survive the
                // shift: modules at 3,4,6 with start 5 land on 5,6,8.
                positionNumber = startPositionNumber + (module.GetPositionNumber() - firstRackModuleNumber);
                module.AttributeAccess.SetAnyAttribute<int>(AttributeNames.PositionNumber, positionNumber);
            }

            rack.AttributeAccess.SetAnyAttribute<string>(AttributeNames.AvailablePositionNumbers, startPositionNumber + "-" + (startPositionNumber + numberOfModules));
        }

        /// <summary>
        /// Used during connection event.
        /// </summary>
        /// <param name="imPort">Im port of either head module/ coupler module</param>
        internal static void SetPositionNumberMappingOnConnect(IAcfImPort imPort)
        {
            if (imPort.PartnerImPort == null)
            {
                return;
            }

            IAcfImPort neighborAcf = (((imPort.PartnerImPort).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))) as IAcfImPort);
            IConfigBase rack = null;
            // The rack that moves is always the one on the receiver side, and the start number is
            // read from the opposite module; which side this port sits on decides which is which.
            if (neighborAcf.IsImReceiver)
            {
                rack = neighborAcf.ImPortOwner.GetRack();
                MoveModules(rack, GetET200ALRackStartPositionNumber(imPort.ImPortOwner));
            }
            else
            {
                rack = imPort.ImPortOwner.GetRack();
                MoveModules(rack, GetET200ALRackStartPositionNumber(neighborAcf.ImPortOwner));
            }

            // While connected the rack carries an empty mapping; a disconnect replaces it with the
            // "?" mapping built from its available numbers.
            rack.AttributeAccess.SetAnyAttribute<string>(AttributeNames.PositionNumberMapping, string.Empty);
            rack.AttributeAccess.SetAnyAttribute<bool>(c_IsConnectedWithMainRack, true);
        }

        /// <summary>
        /// Used during disconnection event.
        /// </summary>
        /// <param name="partnerImPort">Coupler module</param>
        internal static void SetPositionNumberMappingOnDisconnect(IConfigBase partnerImPort)
        {
            if (partnerImPort == null)
            {
                return;
            }
            IConfigBase couplerRack = (((partnerImPort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))) as IAcfImPort).ImPortOwner).GetRack();

            if (couplerRack == null)
            {
                return;
            }

            // On disconnect every available position of the coupler rack is marked as unassigned.
            IList<int> availablePositions = AttributeUtilities.GetAvailablePositionNumbers(couplerRack);

            string positionMapping = GetDisconnectedPositionNumberMapping(availablePositions);

            couplerRack.AttributeAccess.SetAnyAttribute<string>(AttributeNames.PositionNumberMapping, positionMapping);
            couplerRack.AttributeAccess.SetAnyAttribute<bool>(c_IsConnectedWithMainRack, false);
        }

        /// <summary>
        /// Gets the sorted modules. here sorted means the modules with position numbers
        /// (ex: 1,2,4,5 are not contiguous so they cannot be directly moved to right).
        /// So use those modules ignoring the gap (ex: 1,2,4,5 -- > 1,2,3,4. (just to make use of existing move module code by translate operation)
        /// </summary>
        /// <param name="rack">rack</param>
        /// <returns>sorted modules</returns>
        private static IList<IConfigBase> GetSortedModules(IConfigBase rack)
        {
            SortedList<int, IConfigBase> sortedList = new SortedList<int, IConfigBase>();

            foreach (IConfigBase module in rack.GetElements())
            {
                // SortedList rejects duplicate keys, so two modules sharing a position number make
                // this throw.
                sortedList.Add(module.GetPositionNumber(), module);
            }

            return sortedList.Values;
        }

        /// <summary>
        /// Gets the start position number by reading the attribute value directly.
        /// </summary>
        /// <param name="imModule">CA01/interface Module</param>
        /// <returns>start position number</returns>
        internal static int GetET200ALRackStartPositionNumber(IConfigBase imModule)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // If the attribute is unset, -99 is returned; callers compare against or move to it
            // directly.
            return imModule.AttributeAccess.GetAnyAttribute<int>(c_ET200ALRackStartPositionNumber, attributeAccessCode, -99);
        }
    }
}
