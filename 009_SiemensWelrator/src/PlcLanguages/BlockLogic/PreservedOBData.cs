using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB;
using Siemens.Welrator.Lang.DOLInternal;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.PlcLanguages.Infrastructure;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Information about the OB to be preserved during a OBType change
    /// </summary>
    internal sealed class PreservedOBData : IPreservedOBData
    {
        /// <summary>
        /// Creates a new instance of <see cref="PreservedOBData"/>
        /// </summary>
        /// <param name="plusCodeBlock">Instance of PlusCodeBlock</param>
        public static IPreservedOBData Create(IPlusCodeBlock plusCodeBlock)
        {
            // A null block gives a null name, which fails the subtype check below and returns
            // null.
            String obTypeName = plusCodeBlock == null ? null : plusCodeBlock.Subtype;

            if (!StringDefs.OBSubtypes.Equals(obTypeName))
            {
                return null;
            }

            // Substring(3) drops the first three characters of the subtype. It needs at least
            // three characters, or it throws.
            PreservedOBData result = new PreservedOBData()
            {
                OBTypeName = obTypeName.Substring(3),

                //PIP's are retained for all the OB's. While creating the new OB with the expected
                //OB type name, these will be assigned to the new OB.
                PIP = plusCodeBlock.OBData.PIP
            };

            IOBEventManager currentEventManager =
                InternalUtilities.GetLanguageService<IOBEventManager>(plusCodeBlock);

            ICoreObject[] currentEvents = currentEventManager.GetEvents(plusCodeBlock);
            // Events are kept only when the first one's parent is this block. Otherwise the result
            // carries just the type name and PIP, and EventManager stays null.
            if (currentEvents.Length >= 1 && currentEvents[0].GetParent() == plusCodeBlock.CoreObject)
            {
                OBEventInfo eventInfo = OBEventInfo.GetOBEventInfo(plusCodeBlock.CoreObject);
                result.RelationId = eventInfo.RelationId;
                result.EventManager = currentEventManager;
                result.StoredEvents = currentEvents;

                // Unlinks the events from the old block while StoredEvents still holds them. They
                // can then be relinked to the new block or deleted later.
                plusCodeBlock.CoreObject.RemoveLinks(eventInfo.RelationId);
            }

            return result;
        }

        /// <summary>
        /// Creates a new instance of <see cref="PreservedOBData"/>
        /// </summary>
        private PreservedOBData()
        {
        }

        /// <summary>
        /// Applies the stored values to the new OB
        /// </summary>
        /// <param name="createdOB">The OB created with the expected OBType name</param>
        public void ApplyExistingDataToNewPlusOB(IPlusCodeBlock createdOB)
        {
            // A null createdOB skips reassignment entirely, so any stored events fall through to
            // deletion below.
            if (createdOB != null)
            {
                //Assigning back the PIP
                createdOB.OBData.PIP = PIP;

                //Assign the constant tags
                InternalUtilities.GetLanguageService<IOBConstantManger>(createdOB)?.CreateConstantTag(createdOB);

                // Assign the events
                if (EventManager != null && EventManager.GetEvents(createdOB).Length == 0)
                {
                    // The events are relinked only when the new block has none of its own and a
                    // valid relation was captured. Otherwise they are deleted below.
                    if (RelationId != RelationId.InvalidId)
                    {
                        createdOB.CoreObject.AddLinks(RelationId, StoredEvents);
                        createdOB.CoreObject.AddLinks(ControllerEventHandlerData.HandledEvent, StoredEvents);
                        // Clearing the array marks the events as taken over, so the deletion step
                        // below leaves them alone.
                        StoredEvents = null;
                    }
                }
            }

            // Any events not handed to the new block are deleted. StoredEvents is only set from a
            // non-empty array, so index 0 exists. Nulling it makes a second call do nothing.
            if (StoredEvents != null)
            {
                StoredEvents[0].Context.DeleteObjects(StoredEvents);
                StoredEvents = null;
            }
        }

        /// <summary>
        /// Stored events
        /// </summary>
        private ICoreObject[] StoredEvents { get; set; }

        /// <summary>
        /// The event manager
        /// </summary>
        private IOBEventManager EventManager { get; set; }

        /// <summary>
        /// The relation Id 
        /// </summary>
        private RelationId RelationId { get; set; }

        /// <summary>
        /// The Program invocation 
        /// </summary>
        private UInt32 PIP { get; set; }

        /// <summary>
        /// OB type name
        /// </summary>
        public string OBTypeName { get; set; }
    }
}
