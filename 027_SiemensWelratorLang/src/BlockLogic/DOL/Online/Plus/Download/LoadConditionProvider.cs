/*
 * Implements the load conditions offered during download. SetCondition validates its arguments and
 * dispatches on the condition name to one handler per condition. Each handler either adds a load
 * message with an evaluation delegate and an initial ReadyForLoad state, or reports that no
 * message is needed. The data-format handlers read both versions from an IPlusLoadContext expected
 * as the first value in args and pass them to LoadConditionDifferentDataFormatService. The culture
 * handler defers to the context's culture provider. DoAction accepts no condition, and an unknown
 * name in SetCondition yields UnknownCondition.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class LoadConditionProvider : DlcBase, ILoadCondition
    {
        // Adding condition names that are supposed to be available as load conditions
        public const string DifferentCulture = "DifferentCulture";
        public const string DifferentDataFormat = "DifferentDataFormat";
        public const string DifferentDataFormatUpgrade = "DifferentDataFormatUpgrade";
        public const string DBReinitialization = "DBReinitialization";
        /// <summary>
        /// The switch matches these values exactly and case-sensitively; note that this value is
        /// "DB_KeepValues", not the field name.
        /// </summary>
        public const string DBKeepValues = "DB_KeepValues";

        // ILoadCondition Members

        DoActionStatus ILoadCondition.DoAction(string conditionName, Automation.DomainServices.ILoadConnection loadConnection, NameObjectCollection args)
        {
            if (conditionName == null)
            {
                throw new ArgumentNullException(nameof(conditionName));
            }

            if ((object)loadConnection == null)
            {
                throw new ArgumentNullException(nameof(loadConnection));
            }

            // After validation every name, known or not, gets Unsupported, and args is not read.
            return DoActionStatus.Unsupported; // no action is supported
        }


        SetConditionStatus ILoadCondition.SetCondition(string conditionName, Automation.DomainServices.ILoadConnection loadConnection, ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            if (conditionName == null)
            {
                throw new ArgumentNullException(nameof(conditionName));
            }

            if ((object)loadConnection == null)
            {
                throw new ArgumentNullException(nameof(loadConnection));
            }
            if ((object)loadConditionHelper == null)
            {
                throw new ArgumentNullException(nameof(loadConditionHelper));
            }

            // Setting (= checking the set condition) and , if needed, to add information for user, if not
            switch (conditionName)
            {
                // A name that is not one of the five constants falls through to UnknownCondition
                // without touching the helper.
                case DifferentCulture:
                    return SetConditionDifferentCulture(loadConditionHelper, args);
                case DifferentDataFormat:
                    return SetConditionDifferentDataFormat(loadConditionHelper, args);
                case DifferentDataFormatUpgrade:
                    return SetConditionDifferentDataFormatUpgrade(loadConditionHelper, args);
                case DBReinitialization:
                    return SetConditionDBReinitialization(loadConditionHelper, args);
                case DBKeepValues:
                    return SetConditionDBKeepValues(loadConditionHelper, args);
                default:
                    return SetConditionStatus.UnknownCondition;
            }
        }

        void ILoadCondition.Dispose()
        {
            // Do nothing here 
        }

        #region Implementation

        /// <summary>
        /// Condition DBReinitialization
        /// </summary>
        private SetConditionStatus SetConditionDBReinitialization(ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            // The message starts at AskUser, so the dialog is shown. In the combo box, item 0 then
            // marks the message ready and item 1 keeps asking.
            ILoadMessage loadMessage = loadConditionHelper.AddMessage(EvaluateLoadConditionComboBox);
            if (loadMessage == null)
            {
                return SetConditionStatus.InternalError;
            }

            loadMessage.ReadyForLoad = LoadMessageStatus.AskUser; // Dialog always needed

            return SetConditionStatus.ConditionSet;
        }
        
        /// <summary>
        /// Condition DBKeepValues
        /// </summary>
        private SetConditionStatus SetConditionDBKeepValues(ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            // The opposite default to DBReinitialization: the message starts ready, and only combo
            // item 0 turns it back to AskUser.
            ILoadMessage loadMessage = loadConditionHelper.AddMessage(EvaluateLoadConditionKeepValueComboBox);

            if (loadMessage == null)
            {
                return SetConditionStatus.InternalError;
            }

            loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad; // Default is no dialog 

            return SetConditionStatus.ConditionSet;
        }
        
        /// <summary>
        /// Condition DifferentCulture
        /// </summary>
        private SetConditionStatus SetConditionDifferentCulture(ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            // The context must be the first value in args; any other type, or a null value, ends
            // in InternalError.
            IPlusLoadContext configurationContext = args.AllValues.GetValue(0) as IPlusLoadContext;
            if (configurationContext == null)
            {
                return SetConditionStatus.InternalError;
            }

            string[] arguments;
            // A message is added only when the provider returns ConditionSet, and the provider's
            // arguments become its placeholders. Any other provider status is passed back
            // unchanged.
            SetConditionStatus cultureConditionStatus = configurationContext.LoadContextData.CultureDownloadProvider.EvaluateDownloadCondition(out arguments); 
            if (cultureConditionStatus == SetConditionStatus.ConditionSet)
            {
                ILoadMessage loadMessage = loadConditionHelper.AddMessage(arguments, EvaluateLoadConditionCheckBox);

                if (loadMessage == null)
                {
                    return SetConditionStatus.InternalError;
                }

                return SetConditionStatus.ConditionSet;
            }
            return cultureConditionStatus;
        }
      
        /// <summary>
        /// Condition DifferentDataFormat
        /// </summary>
        private SetConditionStatus SetConditionDifferentDataFormat(ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            IPlusLoadContext configurationContext = args.AllValues.GetValue(0) as IPlusLoadContext;
            if (configurationContext == null)
            {
                return SetConditionStatus.InternalError;
            }

            Version offlineVersion = configurationContext.DownloadVersionsProvider.GetOfflineVersion;
            Version onlineVersion = configurationContext.DownloadVersionsProvider.GetOnlineVersion;

            string [] arguments;
            // CheckConditionStatus throws ArgumentNullException if the provider hands back a null
            // version.
            DataFormatConditionStatus conditionStatus = LoadConditionDifferentDataFormatService.CheckConditionStatus(offlineVersion, onlineVersion, out arguments);
            // Only SetCompleteDownloadCondition adds a message here; a warning result, such as
            // offline 18.0.0 over online 17.0.0, is reported as ConditionSetNoAction.
            if (conditionStatus == DataFormatConditionStatus.SetCompleteDownloadCondition)
            {
                ILoadMessage loadMessage = loadConditionHelper.AddMessage(arguments, EvaluateLoadConditionCheckBox);

                if (loadMessage == null)
                {
                    return SetConditionStatus.InternalError;
                }

                return SetConditionStatus.ConditionSet;
            }
            return SetConditionStatus.ConditionSetNoAction;
        }

        
        /// <summary>
        /// Condition DifferentDataFormatUpgrade
        /// Analog to 'DifferentDataFormat', but raises do not raise setCompleteDownload if the CPU is up2date.
        /// </summary>
        private SetConditionStatus SetConditionDifferentDataFormatUpgrade(ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            IPlusLoadContext configurationContext = args.AllValues.GetValue(0) as IPlusLoadContext;
            if (configurationContext == null)
            {
                return SetConditionStatus.InternalError;
            }

            // When the software is up to date, the version comparison is skipped entirely.
            if (configurationContext.LoadContextData.IsSwUp2Date)
            {
                return SetConditionStatus.ConditionSetNoAction; // SW version and exchange version are the same, thus we do not get a dialogue
            }

            Version offlineVersion = configurationContext.DownloadVersionsProvider.GetOfflineVersion;
            Version onlineVersion = configurationContext.DownloadVersionsProvider.GetOnlineVersion;

            string [] arguments;
            DataFormatConditionStatus conditionStatus = LoadConditionDifferentDataFormatService.CheckConditionStatus(offlineVersion, onlineVersion, out arguments);
            // Only the first entry equal to "V18 SP1" is rewritten, and the check runs before the
            // status test, so the change only matters when a message is added.
            if(arguments.Contains("V18 SP1"))
            {
                arguments[Array.IndexOf(arguments, "V18 SP1")] = "V18";
            }
            // This is the mirror of DifferentDataFormat: only the warning (offline newer than
            // online) adds a message, while downgrades and online majors 1 to 13 give
            // ConditionSetNoAction.
            if (conditionStatus == DataFormatConditionStatus.SetWarningCondition)
            {
                ILoadMessage loadMessage = loadConditionHelper.AddMessage(arguments, 
                                                                          EvaluateLoadConditionCheckBox);
                if (loadMessage == null)
                {
                    return SetConditionStatus.InternalError;
                }

                return SetConditionStatus.ConditionSet;
            }
            return SetConditionStatus.ConditionSetNoAction;
        }

        /// <summary>
        /// Delegate for generic 'checkbox' condition evaluation.
        /// Checked checkbox means that the action will take place.
        /// </summary>
        static private bool EvaluateLoadConditionCheckBox(ILoadMessage loadMessage)
        {
            // Each call flips the state: a status at or above AskUser becomes ReadyForLoad, and
            // one below AskUser becomes AskUser.
            if (loadMessage.ReadyForLoad >= LoadMessageStatus.AskUser)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad;
                return true;
            }

            if (loadMessage.ReadyForLoad < LoadMessageStatus.AskUser)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.AskUser;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegate for generic combobox condition evaluation.
        /// Selecting an item means that the corresponding action will take place.
        /// </summary>
        static private bool EvaluateLoadConditionComboBox(ILoadMessage loadMessage)
        {
            // The selection is read from the parent message, so a message without a parent throws
            // a BlockLogicException instead of returning false.
            if (loadMessage.Parent == null)
            {
                throw new PlcLanguages.BlockLogic.BlockLogicException("loadMessage.Parent is null!");
            }

            // Item 0 marks the message ready and item 1 asks the user. Any other index returns
            // false and leaves ReadyForLoad unchanged.
            if (loadMessage.Parent.SelectedComboBoxItem == 0)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad;
                return true;
            }

            if (loadMessage.Parent.SelectedComboBoxItem == 1)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.AskUser;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegate for generic combobox condition evaluation for keep value condition dialog.
        /// Selecting an item means that the corresponding action will take place.
        /// </summary>
        static private bool EvaluateLoadConditionKeepValueComboBox(ILoadMessage loadMessage)
        {
            if (loadMessage.Parent == null)
            {
                throw new PlcLanguages.BlockLogic.BlockLogicException("loadMessage.Parent is null!");
            }

            // The mapping is reversed compared with EvaluateLoadConditionComboBox: item 0 asks the
            // user, items 1 and 2 both mark the message ready, and any other index returns false.
            if (loadMessage.Parent.SelectedComboBoxItem == 0)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.AskUser;
                return true;
            }

            if (loadMessage.Parent.SelectedComboBoxItem == 1)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad;
                return true;
            }
            if (loadMessage.Parent.SelectedComboBoxItem == 2)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad;
                return true;
            }
            return false;
        }

        #endregion
    }
}
