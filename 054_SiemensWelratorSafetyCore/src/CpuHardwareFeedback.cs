using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Core
{    
    /// <summary>
    /// The ICpuHardwareFeedback implementation.
    /// </summary>   
    public class CpuHardwareFeedback : ICpuHardwareFeedback
    {
        private IHardwareFeedbackFactory HardwareFeedbackFactory { get; }
        /// <summary>
        /// Keyed by module ObjectId; a module gets an entry here only after its first AddEntry
        /// call.
        /// </summary>
        private Dictionary<ObjectId, IModuleHardwareFeedback> ModuleFeedbackList { get; }
        private ICommandProcessor CommandProcessor { get; }

        /// <summary>
        /// Constructor of CpuHardwareFeedback.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>        
        internal CpuHardwareFeedback(ICommandProcessor commandProcessor)
        {
            CommandProcessor = commandProcessor;
            HardwareFeedbackFactory = new HardwareFeedbackFactory();
            ModuleFeedbackList = new Dictionary<ObjectId, IModuleHardwareFeedback>();
        }            

        #region ICpuHardwareFeedback implementation        

        #region Methods to create HardwareFeedbackEntry

        /// <summary>
        /// Creates a hardware feedback entry object with the provided parameter.
        /// </summary>
        /// <param name="objectId">The corresponding objectId where the feedback entry appear.</param>
        /// <param name="serviceId">The service id.</param>
        /// <param name="messageId">The message id.</param>
        /// <returns>A hardware feedback entry instance of IHardwareFeedbackEntry.</returns>
        public IHardwareFeedbackEntry CreateEntry(ObjectId objectId, string serviceId, string messageId)
        {                     
            var entry = HardwareFeedbackFactory.CreateHardwareFeedbackEntry();
            entry.ObjectId = objectId;
            entry.ServiceId = serviceId;
            entry.MessageId = messageId;            
            return entry;
        }       
        
        /// <summary>
        /// Creates a hardware feedback entry object with the provided parameters.
        /// </summary>
        /// <param name="objectId">The corresponding objectId where the feedback entry appear.</param>        
        /// <param name="serviceId">The service id.</param>
        /// <param name="messageId">The message id.</param>
        /// <param name="failsafeLeaf">The corresponding failsafe leaf where the feedback entry appear.</param>
        /// <param name="locationObject">The object where the navigation should perform.</param>
        /// <param name="locationText">The location text which should be display in hardware feedback.</param>
        /// <returns>A hardware feedback entry instance of IHardwareFeedbackEntry.</returns>
        public IHardwareFeedbackEntry CreateNavigationEntry(ObjectId objectId, string serviceId, string messageId, object failsafeLeaf, object locationObject, string locationText)
        {                        
            IHardwareFeedbackEntry entry = HardwareFeedbackFactory.CreateHardwareFeedbackEntry();
            entry.ObjectId = objectId;
            entry.ServiceId = serviceId;
            entry.MessageId = messageId;
            entry.FailsafeLeaf = failsafeLeaf;
            entry.LocationObject = locationObject;
            entry.LocationText = locationText;
            // Must run after LocationObject, FailsafeLeaf and LocationText are set, because the
            // navigator and the command read them from the entry.
            entry.LocationNavigator = CreateHardwareCommandLocationNavigator(entry);
            return entry;
        }

        /// <summary>
        /// Creates ILocationNavigator instance to open file at the specific failsafe leaf.
        /// </summary>
        /// <param name="entry">The hardware feedback entry.</param>
        /// <returns>instance of type ILocationNavigator.</returns>
        private ILocationNavigator CreateHardwareCommandLocationNavigator(IHardwareFeedbackEntry entry)
        {            
            // Combines an open-editor command, which may be null, with a navigator that supplies
            // the text and the CanGoto check.
            return new Siemens.Automation.Basics.Goto.CommandLocationNavigator(CreateLocationNavigatorCommand(entry), CreateHardwareFeedbackLocationNavigator(entry));           
        }

        /// <summary>
        /// Creates Command instance for LocationNavigator (Go to Objects).
        /// </summary>
        /// <param name="entry">The hardware feedback entry.</param>
        /// <returns>The command instance of type ICommand.</returns>
        private ICommand CreateLocationNavigatorCommand(IHardwareFeedbackEntry entry)
        { 
            ICommand locationNavigatorCmd = null;            
            
            // Without a command processor, or if the command cannot be created, null is returned
            // and only the fallback navigator is left.
            if (CommandProcessor != null)
            {
                locationNavigatorCmd = CommandProcessor.CreateCommand("S7FP.OpenSAE");
                if (locationNavigatorCmd != null)
                {
                    // Set the needed properties
                    ICoreObject cObj = (ICoreObject)entry.LocationObject;
                    locationNavigatorCmd.CommandObjects = new System.Collections.ArrayList() { cObj };
                    locationNavigatorCmd.ContextObject = cObj;
                    locationNavigatorCmd.WorkingContext = null;

                    // Set the specific fail safe logic leaf to be shown
                    locationNavigatorCmd.Arguments.Add("FailsafeLeaf", entry.FailsafeLeaf);
                }
            }           
            return locationNavigatorCmd;
        } 
       
        /// <summary>
        /// Creates LocationNavigator instance (ILocationNavigator).
        /// </summary>
        /// <param name="entry">The hardware feedback entry.</param>
        /// <returns>The ILocationNavigator instance which should perform the go to target operation.</returns>
        private ILocationNavigator CreateHardwareFeedbackLocationNavigator(IHardwareFeedbackEntry entry)
        {
            // The "as" cast yields null for non-core objects, and then CanGoto returns false.
            return new HardwareFeedbackLocationNavigator(entry.LocationObject as ICoreObject, entry.LocationText);            
        }

        #endregion Methods to create HardwareFeedbackEntry

        /// <summary>
        /// Method to add an entry of type IHardwareFeedbackEntry based on the provided parameter.
        /// </summary>
        /// <param name="entry">The hardware feedback entry.</param>
        public void AddEntry(IHardwareFeedbackEntry entry)
        {          
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }                      
            
            // Entries for a module share one ModuleHardwareFeedback, which is created on the first
            // entry for that module.
            if (!ModuleFeedbackList.ContainsKey(entry.ObjectId))
            {
                ModuleFeedbackList.Add(entry.ObjectId, HardwareFeedbackFactory.CreateModuleHardwareFeedback());
            }
            ModuleFeedbackList[entry.ObjectId].AddEntry(entry);
        }        

        /// <summary>
        /// Method to add an entry based on the provided parameter list.
        /// </summary>
        /// <param name="objectId">The corresponding objectId where the feedback entry appear.</param>
        /// <param name="serviceId">The Service Id.</param>
        /// <param name="messageId">The MessageId used in producing this entry.</param>
        /// <param name="messageParameterMapping">The parameters supported in the message.</param>
        public void AddEntry(ObjectId objectId, string serviceId, string messageId, params string[] messageParameterMapping)
        {          
            IHardwareFeedbackEntry entry = CreateEntry(objectId, serviceId, messageId);
            entry.MessageParameterMapping = messageParameterMapping;
            AddEntry(entry);         
        }

        /// <summary>
        /// Method to clear all hardware feedback drawer entries. This will clear the entries
        /// on all modules.
        /// </summary>
        public void Clear()
        {
            // Only the entries are cleared; module keys stay, so HasHardwareFeedbackEntries keeps
            // returning true for modules that had entries before.
            foreach (var moduleHardwareFeedback in ModuleFeedbackList.Values)
            {
                if (moduleHardwareFeedback != null)
                {
                    moduleHardwareFeedback.Clear();
                }
            }            
        }

        /// <summary>
        /// Gets IModuleHardwareFeedback for the given ObjectId.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <returns>The IModuleHardwareFeedback.</returns>
        public IModuleHardwareFeedback GetModuleHardwareFeedback(ObjectId objectId)
        {           
            // Returns null for modules that never received an entry.
            if (ModuleFeedbackList.ContainsKey(objectId))
            {
                return ModuleFeedbackList[objectId];
            }            
            return null;
        }     
   
        /// <summary>
        /// Has ModuleHardwareFeedback entries for the provided ObjectId.
        /// </summary>
        /// <param name="objectId">The module's id.</param>
        /// <returns>true if it has, otherwise false.</returns>
        public bool HasHardwareFeedbackEntries(ObjectId objectId)
        {            
            // This checks only that the key exists, not that the module still holds entries; after
            // Clear it can be true while the module is empty.
            return ModuleFeedbackList.ContainsKey(objectId);
        }

        #endregion ICpuHardwareFeedback implementation

    }
}
