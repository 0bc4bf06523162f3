using System;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.Attributes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary> 
    /// Interface for a service provider of OB events and handler management.
    /// </summary>
    public interface IOBEventManager
    {
        /// <summary>
        /// Adds an event handler to an OB, if it's not already set
        /// </summary>
        /// <param name="handlerOB">The instance of the handler OB</param>
        /// <returns>This method returns true, if the event handler is added, otherwise false.</returns>
        bool AddEventHandler(ICoreObject handlerOB);

        /// <summary>
        /// Removes an event handler from an OB, if it exists
        /// </summary>
        /// <param name="handlerOB">The instance of the handler OB</param>
        /// <returns>This method returns true, if the event handler is removed, otherwise false.</returns>
        bool RemoveEventHandler(ICoreObject handlerOB);

        /// <summary>
        /// Gets all associated event handler of an event.
        /// </summary>
        /// <param name="eventInstance">The instance of the event.</param>
        /// <returns>
        /// A non-empty <c>CoreObjectCollection</c> that contains all handler instances associated with the
        /// event.
        /// </returns>
        /// <exception cref="Siemens.Automation.CommonServices.InvalidObjectException">The event is not valid.</exception>
        ICoreObjectCollection GetEventHandler(ICoreObject eventInstance);

        /// <summary>
        /// Gets the associated events of an specific eventParent and an event type.
        /// </summary>
        /// <param name="eventParent">An instance of an <see cref="ICoreObject"/> representing the event parent. </param>
        ///  <param name="eventTypeName">The fully qualified name of the event</param>
        /// <returns> An <c>CoreObject()</c> that contains all event instances associated with the parent.</returns>
        ICoreObject[] GetEvents(ICoreObject eventParent, string eventTypeName);

        /// <summary>
        /// Gets the associated events of an specific eventParent. 
        /// </summary>
        /// <param name="obInstance">An instance of an <see cref="ICoreObject"/> representing for which obInstance the events should be returned. </param> 
        /// <returns> An <c>ICoreObjectCollection</c> that contains all event instances associated with the parent </returns>
        ICoreObjectCollection GetEvents(ICoreObject obInstance);

        /// <summary>
        /// Gets the associated events of an specific eventParent. 
        /// </summary>
        /// <param name="obInstance">An instance of an <see cref="IPlusCodeBlock"/> representing for which obInstance the events should be returned. </param> 
        /// <returns> An <c>ICoreObjectCollection</c> that contains all event instances associated with the parent </returns>
        ICoreObject[] GetEvents(IPlusCodeBlock obInstance);

        /// <summary>
        /// Gets the data attribute set of an object of IPlusCodeBlock
        /// </summary>
        /// <typeparam name="TEventData"> An type that represents an event data, which should be returned</typeparam>
        /// <param name="ob"> An type that represents the block, which events needs to be returned </param>
        /// <param name="fullEventName"> The full qualified name of the event </param>
        /// <returns> An instance of an TEventData event </returns>
        TEventData GetEventData<TEventData>(IPlusCodeBlock ob, string fullEventName) where TEventData : class, IAttributeSet;

        /// <summary>
        /// Determines whether an <c>ICoreObject </c>contains events of the specified name.
        /// </summary>
        /// <param name="obCoreObj">An instance of an <c>ICoreObject</c>.</param>
        /// <param name="fullEventNames">Full qualified name of event object.</param>
        /// <returns>
        /// This method returns <c>true</c> if an event of type is associated with the event tbParent, otherwise
        /// <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">fullEventName is null.</exception>
        /// <exception cref="InvalidObjectException">eventParent is not valid.</exception>
        /// <exception cref="ArgumentException">The event name argument is an empty string.</exception>
        bool ContainsEventOfType(ICoreObject obCoreObj, params string[] fullEventNames);

        /// <summary>
        /// Returns the event class dependent to the ob
        /// </summary>
        /// <param name="obInstance">Instance of an ob</param>
        /// <returns>EventClass for this ob, if no class is found it returns null</returns>
        string GetEventClass(ICoreObject obInstance);

        /// <summary>
        /// Sets a new order number to handler ob's
        /// </summary>
        /// <param name="orderNumber">The new interrupt service routine value for the the handler OB</param>
        /// <returns>False if the new interrupt service routine value insn't valid, otherwise true</returns>
        bool SetOrderNumber(int orderNumber, ICoreObject eventInstance, ICoreObject eventHandler);

        /// <summary>
        /// Adapt the event instance to the CPU memory configuration
        /// </summary>
        void AdaptEventInstanceToTarget(ICoreObject eventInstance, IPlusCodeBlock eventParent, bool doReset = true, bool setOBAttr = false);

        /// <summary>
        /// This method does some basic checks on OB instancefer for invalid nested parameter and wrong overhead attribute and has the ability to repair them.
        /// </summary>
        /// <param name="ob">The OB instance to test</param>
        /// <param name="withinCompile">true if the check is done within a compile</param>
        /// <returns>false if the OB has to have more attributes in plc blocks editor</returns>
        bool CheckAndAdaptOBInstance(IPlusCodeBlock ob, bool withinCompile);

        /// <summary>
        /// This method sets the cyclic time or repeat time.
        /// </summary>
        /// <param name="eventObject">Event instance of type TimeBasedIrt or TimeErrorEvent.</param>
        /// <param name="time">Cyclic time.</param>
        /// <param name="unit">Time unit for the cyclic time.</param>
        void SetCyclicTime(ICoreObject eventObject, double time, TimeUnit unit);

        /// <summary>
        /// This method sets the phase shift.
        /// </summary>
        /// <param name="eventObject">Event instance of type TimeBasedIrt or TimeErrorEvent.</param>
        /// <param name="time">Phase shift.</param>
        /// <param name="unit">Time unit for the cyclic time.</param>
        void SetPhaseShift(ICoreObject eventObject, double time, TimeUnit unit);

        /// <summary>
        /// This method tries to link interrupt OB to the RID of hardware firing interrupt
        /// as per the available RID and the interrupt OB's supported RID
        /// </summary>
        /// <param name="rids">ist of avilable RID</param>
        /// <param name="handlerOB">interrupt OB that needs to bind to RID</param>
        bool LinkHandlerOBToHWEvents(uint[] rids, IPlusCodeBlock handlerOB);
    }
}
