/*
 * Handles the commands that create, paste, delete and edit fail-safe communications by switching
 * on the command ID and passing each one to a private handler. Every handler works through the
 * flexible F-link service, which OnPostAttach registers and the FlexibleFLinkService property
 * resolves on each access. IsResponsible, Execute and GetDescription switch over the same nine
 * IDs. Any other ID gives an Unknown result and an empty description. Creating, pasting and
 * changing a UDT all go through UpdateUdt, which links a UDT only when it is found under the CPU
 * and is fail-safe compliant, and otherwise just stores the UDT name on the communication.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.CommandTarget
{
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class FCommunicationCommandTarget : CommandTargetBase, ICommandTarget
    {
        // Fields
        private static ResourceManager resourceMan;
        /// <summary>
        /// Stays null unless Culture is set, and ResourceManager.GetString then uses the current UI
        /// culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        // Methods
        protected override void OnPostAttach() => 
            base.Register<IFlexibleF_LinkService>(Dlcs.FlexibleF_LinkService);

        /// <summary>
        /// No macro text is produced for any of these commands.
        /// </summary>
        public string CreateMacro(ICommand command) => 
            null;

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            // Stays Unknown for any ID the switch does not list, which matches IsResponsible
            // returning false for it.
            var returnObject = new CommandResult(CommandReturnCodes.Unknown);
            string str = command.CommandID;
            switch (str)
            {
                case "S7FP.CreateCommunication":
                    returnObject = CreateCommunication(command);               
                    break;

                case "S7FP.PasteMultipleCommunications":
                    returnObject = PasteMultipleFCommunications(command);                
                    break;

                case "S7FP.DeleteCommunication":
                    returnObject = DeleteCommunication(command);                
                    break;
                // These six IDs share one handler, and ChangeCommunication checks CommandID again
                // to choose the single change it makes.
                case "S7FP.Communication.CreateNewGuid":
                case "S7FP.Communication.ChangeTimeout":
                case "S7FP.Communication.ChangeName":
                case "S7FP.Communication.ChangeGuid":
                case "S7FP.Communication.ChangeDirection":
                case "S7FP.Communication.ChangeUdt":
                    returnObject = ChangeCommunication(command); 
                    break;
            }            
            return returnObject;            
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescr, out MultiLanguageString detailedDescr, out MultiLanguageString tooltipTxt)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            string str = command.CommandID;
            switch (str)
            {
                case "S7FP.CreateCommunication":
                    // A single resource key fills the short description, the detailed description
                    // and the tooltip.
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgCreateCommunication", typeof(FCommunicationCommandTarget));
                    return;

                case "S7FP.PasteMultipleCommunications":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgInsertCommunication", typeof(FCommunicationCommandTarget));
                    return;

                case "S7FP.DeleteCommunication":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgDeleteCommunication", typeof(FCommunicationCommandTarget));
                    return;
                case "S7FP.Communication.ChangeName":
                    // The change message is filled with the MsgName text, which the static
                    // property looks up right away with resourceCulture.
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgChangeCommunication", typeof(FCommunicationCommandTarget), new object[] { new MultiLanguageString(MsgName) });
                    return;
                case "S7FP.Communication.CreateNewGuid":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgChangeCommunication", typeof(FCommunicationCommandTarget), new object[] { new MultiLanguageString(MsgCreateNewGuid) });
                    return;
                case "S7FP.Communication.ChangeGuid":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgChangeCommunication", typeof(FCommunicationCommandTarget), new object[] { new MultiLanguageString(MsgGuid) });
                    return;
                case "S7FP.Communication.ChangeTimeout":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgChangeCommunication", typeof(FCommunicationCommandTarget), new object[] { new MultiLanguageString(MsgTimeout) });
                    return;
                case "S7FP.Communication.ChangeDirection":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgChangeCommunication", typeof(FCommunicationCommandTarget), new object[] { new MultiLanguageString(MsgDirection) });
                    return;
                case "S7FP.Communication.ChangeUdt":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString("MsgChangeCommunication", typeof(FCommunicationCommandTarget), new object[] { new MultiLanguageString(MsgUdt) });
                    return;
            }
            // Fallback for IDs outside the switch. It relies on MultiLanguageString converting
            // from a string, so every out value gets an empty text.
            detailedDescr = simpleDescr = tooltipTxt = (MultiLanguageString)string.Empty;
        }

        /// <summary>
        /// Every command this target handles is reported as undoable.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command) => 
            TargetUndoBehavior.Undoable;

        /// <summary>
        /// The ID list here must match the switch cases in Execute and GetDescription. A new
        /// command added to only one of them is either never routed here or returns Unknown.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            string str = command.CommandID;
            switch (str)
            {
                case "S7FP.CreateCommunication":
                case "S7FP.DeleteCommunication":
                case "S7FP.PasteMultipleCommunications":
                case "S7FP.Communication.CreateNewGuid":
                case "S7FP.Communication.ChangeTimeout":
                case "S7FP.Communication.ChangeName":
                case "S7FP.Communication.ChangeGuid":
                case "S7FP.Communication.ChangeDirection":
                case "S7FP.Communication.ChangeUdt":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returning false leaves the command UI as it is.
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => 
            false;

        // Properties
        private IFlexibleF_LinkService FlexibleFLinkService =>Resolve<IFlexibleF_LinkService>();

        // Methods
        private CommandResult CreateCommunication(ICommand command)
        {
            // The arguments are read by fixed keys and cast directly, so a value of the wrong type
            // throws InvalidCastException.
            var fCpu = (IFCpu)command.Arguments["FCpu"];
            var fComm = CreateCommunicationObject(command, fCpu);
            // The communication is created first. A compliant UDT with that name is then linked
            // with Add, and otherwise only the name is stored on it.
            UpdateUdt((string)command.Arguments["CommunicationUdtName"], fComm, t => 
                FlexibleFLinkService.Add(fComm, t));
            return new CommandResult(CommandReturnCodes.Ok, fComm);
        }

        private bool TryGetUdt(string udtName, IFCpu fCpu, out IUdt udt)
        {
            // SingleOrDefault searches all nested UDT folders and throws if two UDTs share the
            // name. Equals is case-sensitive, and a null udtName matches nothing.
            udt = fCpu.UserDataTypeFolder.UdtsDeep.SingleOrDefault(t => t.Name.Equals(udtName));
            return udt != null;
        }

        private CommandResult PasteMultipleFCommunications(ICommand command)
        {
            // Each tuple holds the CPU, name, timeout, direction, GUID and UDT name, in the order
            // that CreateFCommunication takes them. Items are created one at a time, so an
            // exception midway leaves the earlier ones created.
            foreach (Tuple<IFCpu, string, int, Direction, Guid, string> communication in (IEnumerable<Tuple<IFCpu,string, int, Direction, Guid, string>>)command.Arguments["PasteCommunications"])
            {
                var fcomm = FlexibleFLinkService.CreateFCommunication(communication.Item1, communication.Item2, communication.Item3, communication.Item4, communication.Item5);
                // A null UDT name skips UpdateUdt entirely, while CreateCommunication always calls
                // it.
                if (communication.Item6 != null)
                    UpdateUdt(communication.Item6, fcomm, t =>
                        FlexibleFLinkService.Add(fcomm, t));
            }
            // Unlike CreateCommunication, no created object is returned.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        private CommandResult DeleteCommunication(ICommand command)
        {
            FlexibleFLinkService.Remove((IFCommunication)command.Arguments["Communication"]);
            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// Reads the same argument keys that a single create command must supply.
        /// </summary>
        private IFCommunication CreateCommunicationObject(ICommand command, IFCpu fCpu) =>
            FlexibleFLinkService.CreateFCommunication(
                fCpu,
                (string)command.Arguments["CommunicationName"], 
                (int)command.Arguments["CommunicationTimeout"],
                (Direction)command.Arguments["CommunicationDirection"],
                (Guid)command.Arguments["CommunicationGuid"]);

        /// <summary>
        /// Only one of the ID checks below can match, because CommandID holds a single value.
        /// </summary>
        private CommandResult ChangeCommunication(ICommand command)
        {
            var comm = (IFCommunication)command.Arguments["Communication"];
            if (command.CommandID == "S7FP.Communication.ChangeName")
                Resolve<IFlexibleF_LinkService>().UpdateCommunicationName(comm, (string)command.Arguments["CommunicationName"]);

            if (command.CommandID == "S7FP.Communication.CreateNewGuid")
                FlexibleFLinkService.CreateNewCommunicationGuid(comm);

            if (command.CommandID == "S7FP.Communication.ChangeGuid")
            {
                var guid = (Guid)command.Arguments["CommunicationGuid"];
                FlexibleFLinkService.ChangeCommunicationGuid(comm, guid);
            }

            // The timeout is assigned directly on the object rather than through the service.
            if (command.CommandID == "S7FP.Communication.ChangeTimeout")
                comm.Timeout = (int)command.Arguments["CommunicationTimeout"];

            if (command.CommandID == "S7FP.Communication.ChangeDirection")
                FlexibleFLinkService.ChangeCommunicationDiretion(comm, (Direction)command.Arguments["CommunicationDirection"]);

            // A compliant UDT that is found goes through ChangeCommunicationUdt. A missing or
            // non-compliant one only changes UdtName.
            if (command.CommandID == "S7FP.Communication.ChangeUdt")
            {
                UpdateUdt((string)command.Arguments["CommunicationUdtName"], comm, u =>
                {
                    FlexibleFLinkService.ChangeCommunicationUdt(comm, u);
                });
            }

            // The result is Ok whichever branch ran. Failures surface only as exceptions from the
            // service or the casts.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// The lookup uses the communication's own CPU. For example, with "A" present and
        /// compliant, action runs. With "A" present but not compliant, or absent, UdtName becomes
        /// "A".
        /// </summary>
        private void UpdateUdt(string udtName, IFCommunication fCommunication, Action<IUdt> action)
        {
            if (TryGetUdt(udtName, fCommunication.FCpu, out IUdt udt) && udt.IsFailsafeCompliant)
                action(udt);
            else
                fCommunication.UdtName = udtName;
        }    

        private FCommunicationCommandTarget()
        {
        }

        // Properties
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built lazily for the named resource set in this assembly.
                if (resourceMan == null)
                {
                    var manager = new ResourceManager("Siemens.Welrator.Safety.Core.CommandTarget.FCommunicationCommandTarget", typeof(FCommunicationCommandTarget).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get =>resourceCulture;
            // Setting a value changes the lookup culture for every Msg property.
            set =>resourceCulture = value;
        }

        internal static string MsgChangeCommunication =>ResourceManager.GetString("MsgChangeCommunication", resourceCulture);

        internal static string MsgCreateCommunication =>ResourceManager.GetString("MsgCreateCommunication", resourceCulture);

        internal static string MsgCreateNewGuid => ResourceManager.GetString("MsgCreateNewGuid", resourceCulture);

        internal static string MsgDeleteCommunication =>ResourceManager.GetString("MsgDeleteCommunication", resourceCulture);

        internal static string MsgDirection => ResourceManager.GetString("MsgDirection", resourceCulture);

        internal static string MsgGuid => ResourceManager.GetString("MsgGuid", resourceCulture);

        internal static string MsgInsertCommunication =>ResourceManager.GetString("MsgInsertCommunication", resourceCulture);

        internal static string MsgModifyCommunication =>ResourceManager.GetString("MsgModifyCommunication", resourceCulture);

        internal static string MsgName => ResourceManager.GetString("MsgName", resourceCulture);

        internal static string MsgTimeout => ResourceManager.GetString("MsgTimeout", resourceCulture);

        internal static string MsgUdt => ResourceManager.GetString("MsgUdt", resourceCulture);
    }
}
