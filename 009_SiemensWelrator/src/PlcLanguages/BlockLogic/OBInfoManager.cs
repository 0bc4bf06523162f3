/*
 * Keeps the controller events of organization blocks (OBs) in the object model: it links handler
 * blocks to event objects, creating an event on demand, and sets the event's default attributes
 * for the block's PLC scope. Event objects are found or created through the block's relation info,
 * adapted to the target, stamped with a modification time and then read or changed through
 * attribute sets. Export and import turn the same data into XML elements, namely common event
 * attributes, subtype-specific event data, scheduled handler order, PIP values and the block's
 * constant tag. Constant-tag edits run inside a helper that restores the controller's
 * load-relevant timestamp for constants afterwards, so renaming or relinking a constant does not
 * count as a load-relevant change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Blocks.DOL.FC;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB;
using Siemens.Welrator.Lang.Fingerprints.Discovery;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Symbols.Internal.EntityTypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Impl;
using Siemens.Welrator.PlcLanguages.DataTypes;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.Load;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Exceptions;
using Siemens.Welrator.PlcLanguages.SplTagService;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.TargetSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.TimestampHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Implements event handling, import support, XML export/import and constant-tag management for
	/// OBs over one working context. Most methods take the OB's core object or its business-logic
	/// wrapper, and both forms reach the same event objects through the HandledEvent relation.
	/// </summary>
	internal sealed class OBInfoManager : IOBEventManager, IOBEventManagerImportSupport, IOBExportImport, IOBConstantManger
	{
		/// <summary>
		/// Maps an event type's full name to the byte written into EventClassNumber by
		/// AdaptEventInstanceToTarget. Each event type that can reach that method needs an entry
		/// here, because the value is read with the indexer and not with a lookup that can fail
		/// quietly.
		/// </summary>
		private static readonly PEDictionary<string, byte> s_evClassNumbers = new PEDictionary<string, byte>
		{
			{ ProgramCycleEventData.FullName, (byte)1 },
			{ TimeOfDayEventData.FullName, (byte)10 },
			{ TimeDelayEventData.FullName, (byte)20 },
			{ CyclicInterruptEventData.FullName, (byte)30 },
			{ StatusEventData.FullName, (byte)55 },
			{ UpdateEventData.FullName, (byte)56 },
			{ ProfileEventData.FullName, (byte)57 },
			{ SynchronousCycleEventData.FullName, (byte)61 },
			{ TimeErrorEventData.FullName, (byte)80 },
			{ DiagnosticErrorEventData.FullName, (byte)82 },
			{ PullPlugEventData.FullName, (byte)83 },
			{ RackStationFailureEventData.FullName, (byte)86 },
			{ StartupEventData.FullName, (byte)100 },
			{ ProgrammingErrorEventData.FullName, (byte)120 },
			{ IOAccessErrorEventData.FullName, (byte)120 },
			{ TransformationEventData.FullName, (byte)98 },
			{ IORedundancyErrorEventData.FullName, (byte)70 },
			{ CPURedundancyErrorEventData.FullName, (byte)72 },
			{ LookAheadEventData.FullName, (byte)97 }
		};

		/// <summary>
		/// The only instance state; it supplies the name service, data-type and tag services, the
		/// hardware facade, the DLC manager and the fingerprint discovery used below.
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;

		/// <summary>
		/// Resolved on every access rather than cached, so it always reflects the services
		/// registered in the working context at call time.
		/// </summary>
		private INameService NameService => WorkingContextExtensionFacade.Instance.GetCommonService<INameService>(m_WorkingContext);

		public OBInfoManager(IWorkingContext workingContext)
		{
			m_WorkingContext = workingContext;
		}

		/// <summary>
		/// Converts the given time according to its unit and stores it as the event's integer
		/// CyclicTime. A null event or an undefined unit is rejected before any conversion is done.
		/// </summary>
		public void SetCyclicTime(ICoreObject eventObject, double time, TimeUnit unit)
		{
			if (eventObject == null)
			{
				throw new ArgumentNullException("eventObject");
			}
			if (unit == TimeUnit.undefined)
			{
				throw new BlockLogicException("SetCyclicTime - Undefined time unit");
			}
			switch (unit)
			{
			case TimeUnit.seconds:
				time /= 1000.0;
				break;
			case TimeUnit.microSeconds:
				time /= 1.0;
				break;
			case TimeUnit.nanoSeconds:
				time *= 1000.0;
				break;
			default:
				throw new BlockLogicException("GetCyclicTime - Call with invalid time unit");
			}
			// Convert.ToInt32 rounds a fractional value to the nearest integer, with ties going to
			// the even neighbour, and throws OverflowException when the value is outside the Int32
			// range.
			eventObject.GetAttributeSet<ICyclicInterruptEventData>().CyclicTime = Convert.ToInt32(time);
		}

		/// <summary>
		/// Explicit interface member that forwards to the static overload, which the
		/// cycle-interrupt import also calls without going through the interface.
		/// </summary>
		void IOBEventManager.SetPhaseShift(ICoreObject eventObject, double time, TimeUnit unit)
		{
			SetPhaseShift(eventObject, time, unit);
		}

		/// <summary>
		/// Static so it needs no manager instance; it fetches the cyclic interrupt attribute set
		/// before converting, so an event without that set fails before the unit is examined.
		/// </summary>
		public static void SetPhaseShift(ICoreObject eventObject, double time, TimeUnit unit)
		{
			if (eventObject == null)
			{
				throw new ArgumentNullException("eventObject", "SetPhaseShift");
			}
			if (unit == TimeUnit.undefined)
			{
				throw new BlockLogicException("SetPhaseShift - Call with undefined time unit");
			}
			ICyclicInterruptEventData attributeSet = eventObject.GetAttributeSet<ICyclicInterruptEventData>();
			switch (unit)
			{
			case TimeUnit.seconds:
				time /= 1000.0;
				break;
			case TimeUnit.nanoSeconds:
				time *= 1000.0;
				break;
			default:
				throw new BlockLogicException("SetPhaseShift - Call with invalid time unit");
			case TimeUnit.microSeconds:
				break;
			}
			// As in SetCyclicTime, the value is rounded to an integer, and a value outside the
			// Int32 range throws OverflowException.
			attributeSet.PhaseShift = Convert.ToInt32(time);
		}

		/// <summary>
		/// Stamps LastModified with the current enhanced UTC time; a null event is ignored, which
		/// lets callers pass the result of a creation that may have failed.
		/// </summary>
		public static void TriggerEventTimeStamp(ICoreObject eventObject)
		{
			if (eventObject != null)
			{
				IOrganizationBlockEventDataAttributes attributeSet = eventObject.GetAttributeSet<IOrganizationBlockEventDataAttributes>();
				attributeSet.LastModified = DateTimeExtensions.EnhancedUtcNow;
			}
		}

		/// <summary>
		/// Finds or creates the event that this OB handles and appends the OB to the event's
		/// Handler links. It returns false when no event object could be resolved, for example when
		/// the relation info is missing or several candidate events exist.
		/// </summary>
		public bool AddEventHandler(ICoreObject handlerOB)
		{
			if (handlerOB == null)
			{
				throw new ArgumentNullException("handlerOB");
			}
			// This call may create and name a new event object as a side effect before the link is
			// added.
			ICoreObject orCreateEventObject = GetOrCreateEventObject(handlerOB);
			if (orCreateEventObject != null)
			{
				orCreateEventObject.AddLink(ControllerEventData.Handler, handlerOB);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resolves the event the same way as AddEventHandler and then removes the OB from its
		/// Handler links; it returns true whenever an event was resolved, even if the OB was not
		/// linked to it.
		/// </summary>
		bool IOBEventManager.RemoveEventHandler(ICoreObject handlerOB)
		{
			if (handlerOB == null)
			{
				throw new ArgumentNullException("handlerOB");
			}
			ICoreObject orCreateEventObject = GetOrCreateEventObject(handlerOB);
			if (orCreateEventObject != null)
			{
				orCreateEventObject.RemoveLink(ControllerEventData.Handler, handlerOB);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the live Handler collection of the event, in handler order; SetOrderNumber
		/// reorders this same collection, and callers own its disposal.
		/// </summary>
		ICoreObjectCollection IOBEventManager.GetEventHandler(ICoreObject eventInstance)
		{
			if (eventInstance == null)
			{
				throw new ArgumentNullException("eventInstance");
			}
			return eventInstance.GetLinkedObjects(ControllerEventData.Handler);
		}

		/// <summary>
		/// Returns the event children of a parent (for example a controller target) whose type is
		/// the named event type. An empty name or an unknown type throws, while a missing
		/// collection yields an empty array.
		/// </summary>
		ICoreObject[] IOBEventManager.GetEvents(ICoreObject eventParent, string eventTypeName)
		{
			if (eventParent == null)
			{
				throw new ArgumentNullException("eventParent");
			}
			if (string.IsNullOrEmpty(eventTypeName))
			{
				throw new ArgumentException("IOBEventManager.GetEvents - event type name isn't supposed to be empty");
			}
			IObjectTypeInfo objectType = eventParent.Context.Meta.GetObjectType(eventTypeName);
			if (objectType == null)
			{
				throw new ArgumentException("IOBEventManager.GetEvents - Could not find a valid type info instance for " + eventTypeName);
			}
			// TransientAware also returns objects that are not yet persisted, so events created
			// earlier in the same operation are found.
			ICoreObjectCollection coreObjectCollection = eventParent.GetLinkedObjects(CoreObject.Children, objectType, GetLinkedObjectsFlags.TransientAware);
			if (coreObjectCollection == null)
			{
				return new ICoreObject[0];
			}
			return coreObjectCollection.ToArray();
		}

		/// <summary>
		/// Copies the OB's HandledEvent links into an array, and the using declaration disposes the
		/// underlying collection when the method returns, so the array stays usable afterwards.
		/// </summary>
		public ICoreObject[] GetEvents(IPlusCodeBlock obInstance)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			using ICoreObjectCollection coreObjectCollection = ((IBusinessLogicObject)obInstance).CoreObject.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.TransientAware);
			return coreObjectCollection.ToArray();
		}

		/// <summary>
		/// Unlike the array overload, this returns the collection itself, which the caller must
		/// dispose; the export and import code below wrap it in using or dispose it explicitly.
		/// </summary>
		public ICoreObjectCollection GetEvents(ICoreObject obInstance)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			return obInstance.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.TransientAware);
		}

		/// <summary>
		/// Returns the requested attribute set from one of the OB's events, or null for a null OB
		/// or when no event carries it. With a null event name, the first event that has the set
		/// wins.
		/// </summary>
		TEventData IOBEventManager.GetEventData<TEventData>(IPlusCodeBlock ob, string fullEventName)
		{
			if (ob == null)
			{
				return null;
			}
			TEventData val = null;
			foreach (ICoreObject @event in (IEnumerable)GetEvents(((IBusinessLogicObject)ob).CoreObject))
			{
				if (fullEventName == null)
				{
					// The false argument asks for the set without creating it, so an event of
					// another type yields null here and the loop moves on to the next event.
					val = (@event.GetAttributeSet(typeof(TEventData), false) as TEventData);
					if (val != null)
					{
						break;
					}
				}
				else if (@event.IsTypeOf(fullEventName))
				{
					val = (@event.GetAttributeSet(typeof(TEventData), false) as TEventData);
				}
			}
			return val;
		}

		/// <summary>
		/// Returns true as soon as any linked event matches any of the given type names; a null OB
		/// or an empty name list gives false without querying events.
		/// </summary>
		bool IOBEventManager.ContainsEventOfType(ICoreObject obCoreObj, params string[] fullEventNames)
		{
			if (obCoreObj == null)
			{
				return false;
			}
			if (fullEventNames == null || fullEventNames.Length == 0)
			{
				return false;
			}
			foreach (ICoreObject @event in (IEnumerable)GetEvents(obCoreObj))
			{
				for (int i = 0; i < fullEventNames.Length; i++)
				{
					if (@event.IsTypeOf(fullEventNames[i]))
					{
						return true;
					}
				}
			}
			return false;
		}

		string IOBEventManager.GetEventClass(ICoreObject obInstance)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentNullException("obInstance", "IOBEventManager.GetEventClass - OB instance isn't supposed to be null");
			}
			// The subtype is cut to its first two dot-separated parts, so "OB.Cyclic.x" becomes
			// "OB.Cyclic". "OB.SMC" keeps a third part, which assumes such subtypes always carry
			// one; subtypeParts[2] throws when there are only two parts.
			string subtype = obInstance.GetCoreAttributes().Subtype;
			string[] subtypeParts = subtype.Split('.');
			if (subtypeParts.Length >= 2)
			{
				subtype = subtypeParts[0] + "." + subtypeParts[1];
				if (subtype == "OB.SMC")
				{
					subtype = subtype + "." + subtypeParts[2];
				}
			}
			return OBSubtypes.GetEventClassName(subtype);
		}

		/// <summary>
		/// Moves a handler OB to the given zero-based position in the event's handler list. For
		/// example, with handlers [A, B, C], moving C to 0 removes it at index 2 and inserts it at
		/// 0, giving [C, A, B].
		/// </summary>
		bool IOBEventManager.SetOrderNumber(int orderNumber, ICoreObject eventInstance, ICoreObject eventHandler)
		{
			if (orderNumber < 0)
			{
				throw new ArgumentNullException("orderNumber", "IOBEventManager.SetOrderNumber - orderNumber isn't suppoesed to be negative");
			}
			if (eventInstance == null)
			{
				throw new ArgumentNullException("eventInstance");
			}
			if (eventHandler == null)
			{
				throw new ArgumentNullException("eventHandler", "IOBEventManager.SetOrderNumber - OB instance isn't supposed to be null");
			}
			bool result = false;
			ICoreObjectCollection eventHandler2 = ((IOBEventManager)this).GetEventHandler(eventInstance);
			// A target position at or beyond the handler count leaves the list unchanged and
			// returns false, as does a handler that is not in the list.
			if (orderNumber < eventHandler2.Count)
			{
				int currentIndex = eventHandler2.IndexOf(eventHandler);
				if (currentIndex >= 0)
				{
					// When the handler is already at the requested index, nothing is changed but
					// the call still counts as a success.
					if (orderNumber != currentIndex)
					{
						eventHandler2.RemoveAt(currentIndex);
						eventHandler2.Insert(orderNumber, eventHandler);
					}
					result = true;
				}
			}
			// The collection was obtained from GetEventHandler inside this method, so this method
			// disposes it on every path.
			eventHandler2.Dispose();
			return result;
		}

		/// <summary>
		/// Writes the event XML of one OB: hardware-interrupt OBs get one HwProcessEvent element
		/// per event, while all other OBs get the common attribute element followed by at most one
		/// subtype-specific element.
		/// </summary>
		void IOBExportImport.ExportEvents(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			using ICoreObjectCollection events = GetEvents(((IBusinessLogicObject)obInstance).CoreObject);
			// An OB without events writes nothing, and ImportEvents then finds no event elements
			// for it.
			if (events == null || events.Count == 0)
			{
				return;
			}
			string subtype = obInstance.Subtype;
			if (OBSubtypes.EqualsHardwareProcessInterrupt(subtype) || OBSubtypes.EqualsHardwareProcessInterruptExtended(subtype))
			{
				ExportHardwareProcessInterruptEvents(writer, events);
			}
			else
			{
				// This writer and each subtype writer below throw ArgumentException unless the OB
				// has exactly one event, so a non-hardware OB linked to several events cannot be
				// exported.
				ExportOrganizationBlockEventDataAttributes(writer, events);
				if (OBSubtypes.EqualsCyclicInterrupt(subtype))
				{
					ExportCyclicInterruptEvent(writer, events);
				}
				else if (OBSubtypes.EqualsTimeOfDay(subtype))
				{
					ExportTimeOfDayEvent(writer, events);
				}
				else if (OBSubtypes.EqualsSynchronousCycle(subtype))
				{
					ExportSynchronousCycleEvent(writer, events);
				}
				else if (OBSubtypes.EqualsLookAhead(subtype))
				{
					ExportLookAheadEvent(writer, events);
				}
			}
		}

		/// <summary>
		/// Dispatches one event element to its importer after checking that the element suits the
		/// OB's subtype. A mismatch throws InvalidDataException, and an element name not listed
		/// here is ignored.
		/// </summary>
		void IOBExportImport.ImportEvents(XmlReader reader, IPlusCodeBlock obInstance, string elementName, ImportFlags flags, IFeedbackContext feedbackContext)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			string subtype = obInstance.Subtype;
			if (elementName == "CyclicInterruptEventData")
			{
				if (!OBSubtypes.EqualsCyclicInterrupt(subtype))
				{
					throw new InvalidDataException("Element " + elementName + " isn't valid for block " + obInstance.Name);
				}
				ImportCycleInterruptEvents(reader, obInstance);
			}
			else if (elementName == "HwProcessEvent")
			{
				if (!OBSubtypes.EqualsHardwareProcessInterrupt(subtype) && !OBSubtypes.EqualsHardwareProcessInterruptExtended(subtype))
				{
					throw new InvalidDataException("Element " + elementName + " isn't valid for block " + obInstance.Name);
				}
				ImportHardwareProcessInterruptEvents(reader, obInstance, feedbackContext);
			}
			else if (elementName == "TimeOfDayEventData")
			{
				if (!OBSubtypes.EqualsTimeOfDay(subtype))
				{
					throw new InvalidDataException("Element " + elementName + " isn't valid for block " + obInstance.Name);
				}
				ImportTimeOfDayEvents(reader, obInstance);
			}
			else if (elementName == "SynchronousCycleEventData")
			{
				if (!OBSubtypes.EqualsSynchronousCycle(subtype))
				{
					throw new InvalidDataException("Element " + elementName + " isn't valid for block " + obInstance.Name);
				}
				ImportSynchronousCycleEvents(reader, obInstance);
			}
			else if (elementName == "LookAheadEventData")
			{
				if (!OBSubtypes.EqualsLookAhead(subtype))
				{
					throw new InvalidDataException("Element " + elementName + " isn't valid for block " + obInstance.Name);
				}
				ImportLookAheadEvents(reader, obInstance);
			}
		}

		/// <summary>
		/// Applies the common event attributes of the current XML element to the OB's single event,
		/// creating the event first when the OB has none. The reader must be positioned on the
		/// OrganizationBlockEventDataAttributes element, otherwise this throws.
		/// </summary>
		void IOBExportImport.ImportOrganizationBlockEventDataAttributes(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags, IFeedbackContext feedbackContext)
		{
			if (reader.NodeType != XmlNodeType.Element || reader.Name != "OrganizationBlockEventDataAttributes")
			{
				throw new BlockLogicException("Current import position is " + reader.Name + " but expected is OrganizationBlockEventDataAttributes.");
			}
			ICoreObject obCoreObject = ((IBusinessLogicObject)obInstance).CoreObject;
			ICoreObjectCollection eventsOfObInstance = GetEvents(obCoreObject);
			// An OB imported without events gets one through AddEventHandler, and the collection
			// is fetched again because the first one was taken before the link existed.
			if (eventsOfObInstance.Count == 0)
			{
				eventsOfObInstance.Dispose();
				AddEventHandler(obCoreObject);
				eventsOfObInstance = GetEvents(obCoreObject);
			}
			// When no event could be created, the raw attribute strings are kept as expando data
			// on the OB under ImportedEventValue* keys, so they are not lost even though no event
			// exists to hold them.
			if (eventsOfObInstance.Count == 0)
			{
				if (reader.MoveToAttribute("EnableActual"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueEnableActual", reader.Value);
				}
				if (reader.MoveToAttribute("EnableInitial"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueEnableInitial", reader.Value);
				}
				if (reader.MoveToAttribute("EventClassNumber"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueEventClassNumber", reader.Value);
				}
				if (reader.MoveToAttribute("EventNumber"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueEventNumber", reader.Value);
				}
				if (reader.MoveToAttribute("LastModified"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueLastModified", reader.Value);
				}
				if (reader.MoveToAttribute("MaxBufferedEvents"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueMaxBufferedEvents", reader.Value);
				}
				if (reader.MoveToAttribute("Priority"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValuePriority", reader.Value);
				}
				if (reader.MoveToAttribute("ReactionWithoutOb"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueReactionWithoutOb", reader.Value);
				}
				if (reader.MoveToAttribute("Threshold"))
				{
					obCoreObject.SetIECPLExpandoData("ImportedEventValueThreshold", reader.Value);
				}
				eventsOfObInstance.Dispose();
				return;
			}
			// The attribute set is taken before the collection is disposed; later writes go
			// through the set, not through the collection.
			IOrganizationBlockEventDataAttributes attributeSet = eventsOfObInstance[0].GetAttributeSet<IOrganizationBlockEventDataAttributes>();
			eventsOfObInstance.Dispose();
			// Each attribute is written only when it is present and parses into the field's type;
			// a missing or malformed value leaves the event's current value unchanged.
			if (reader.MoveToAttribute("EnableActual") && int.TryParse(reader.Value, out var result))
			{
				attributeSet.EnableActual = result;
			}
			if (reader.MoveToAttribute("EnableInitial") && int.TryParse(reader.Value, out result))
			{
				attributeSet.EnableInitial = result;
			}
			if (reader.MoveToAttribute("EventClassNumber") && byte.TryParse(reader.Value, out var result2))
			{
				attributeSet.EventClassNumber = result2;
			}
			if (reader.MoveToAttribute("EventNumber") && uint.TryParse(reader.Value, out var result3))
			{
				attributeSet.EventNumber = result3;
			}
			// LastModified is the only attribute whose bad format is an error: it is read as UTC,
			// and a FormatException becomes a BlockLogicException that aborts the rest of this
			// import.
			if (reader.MoveToAttribute("LastModified"))
			{
				try
				{
					attributeSet.LastModified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
				}
				catch (FormatException)
				{
					throw new BlockLogicException("The LastModified timestamp of event data is in wrong format.");
				}
			}
			if (reader.MoveToAttribute("MaxBufferedEvents") && int.TryParse(reader.Value, out result))
			{
				attributeSet.MaxBufferedEvents = result;
			}
			if (reader.MoveToAttribute("Priority") && int.TryParse(reader.Value, out result))
			{
				attributeSet.Priority = result;
			}
			if (reader.MoveToAttribute("ReactionWithoutOb") && int.TryParse(reader.Value, out result))
			{
				attributeSet.ReactionWithoutOb = result;
			}
			if (reader.MoveToAttribute("Threshold") && int.TryParse(reader.Value, out result))
			{
				attributeSet.Threshold = result;
			}
		}

		/// <summary>
		/// Writes the handler order of the controller's startup and program-cycle events under one
		/// SCHEDULEEVENTHANDLER element. Each event type is written only when the controller has
		/// exactly one child of that type, and each handler's orderNumber is its index in the
		/// Handler collection.
		/// </summary>
		void IOBExportImport.ExportScheduledEvents(XmlWriter writer, ICoreObject controllerTarget, ExportFlags flags)
		{
			writer.WriteStartElement("SCHEDULEEVENTHANDLER");
			IObjectTypeInfo objectType = controllerTarget.Context.Meta.GetObjectType(StartupEventData.FullName);
			ICoreObjectCollection coreObjectCollection = controllerTarget.GetLinkedObjects(CoreObject.Children, objectType, GetLinkedObjectsFlags.TransientAware);
			if (coreObjectCollection.Count == 1)
			{
				writer.WriteStartElement("Event");
				writer.WriteAttributeString("typeName", objectType.FullName);
				ICoreObjectCollection coreObjectCollection2 = coreObjectCollection[0].GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.TransientAware);
				for (int i = 0; i < coreObjectCollection2.Count; i++)
				{
					writer.WriteStartElement("Handler");
					writer.WriteAttributeString("name", coreObjectCollection2[i].GetName());
					// Indexes start at 0 in collection order, which ImportScheduledEvents feeds
					// back into SetOrderNumber to restore the same order.
					writer.WriteAttributeString("orderNumber", i.ToString());
					writer.WriteEndElement();
				}
				coreObjectCollection2.Dispose();
				writer.WriteEndElement();
			}
			coreObjectCollection.Dispose();
			// The same pattern is repeated for the program-cycle event; the first collection has
			// already been disposed, so the variable can be reused.
			objectType = controllerTarget.Context.Meta.GetObjectType(ProgramCycleEventData.FullName);
			coreObjectCollection = controllerTarget.GetLinkedObjects(CoreObject.Children, objectType, GetLinkedObjectsFlags.TransientAware);
			if (coreObjectCollection.Count == 1)
			{
				writer.WriteStartElement("Event");
				writer.WriteAttributeString("typeName", objectType.FullName);
				ICoreObjectCollection coreObjectCollection3 = coreObjectCollection[0].GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.TransientAware);
				for (int j = 0; j < coreObjectCollection3.Count; j++)
				{
					writer.WriteStartElement("Handler");
					writer.WriteAttributeString("name", coreObjectCollection3[j].GetName());
					writer.WriteAttributeString("orderNumber", j.ToString());
					writer.WriteEndElement();
				}
				coreObjectCollection3.Dispose();
				writer.WriteEndElement();
			}
			coreObjectCollection.Dispose();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the SCHEDULEEVENTHANDLER element written by ExportScheduledEvents and reorders
		/// each event's handlers. It stops at that element's end tag or at the end of the reader.
		/// </summary>
		void IOBExportImport.ImportScheduledEvents(XmlReader reader, ICoreObject controllerTarget, ImportFlags flags, IFeedbackContext feedbackContext)
		{
			if (reader.NodeType != XmlNodeType.Element && reader.Name != "SCHEDULEEVENTHANDLER")
			{
				return;
			}
			ICoreObject target = null;
			// Parsing works as a small state machine: an Event element selects the target event,
			// each Handler inside it is reordered against that target, and the Event end tag
			// clears the target again.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "Event")
					{
						if (reader.MoveToAttribute("typeName"))
						{
							// The target is chosen only when the controller has exactly one child
							// of the named type; otherwise the handlers of this Event are skipped
							// because the target stays null.
							IObjectTypeInfo objectType = controllerTarget.Context.Meta.GetObjectType(reader.Value);
							ICoreObjectCollection coreObjectCollection = controllerTarget.GetLinkedObjects(CoreObject.Children, objectType, GetLinkedObjectsFlags.TransientAware);
							if (coreObjectCollection.Count == 1)
							{
								target = coreObjectCollection[0];
							}
							coreObjectCollection.Dispose();
						}
					}
					else if (reader.Name == "Handler" && target != null && reader.MoveToAttribute("name"))
					{
						string value = reader.Value;
						// A handler with a missing or non-integer orderNumber is skipped, as is
						// one whose name does not match an OB of the controller.
						if (reader.MoveToAttribute("orderNumber") && int.TryParse(reader.Value, out var result))
						{
							// Blocks are looked up by name among the controller's OBs, so the
							// export only round-trips when handler names are unchanged.
							ICoreObject iCoreObject = ((IBlockLookupLegacy)controllerTarget.GetCommonService<IBlockService>()).FindBlockByName(controllerTarget, BlockClass.OB, value);
							if (iCoreObject != null)
							{
								((IOBEventManager)this).SetOrderNumber(result, target, iCoreObject);
							}
						}
					}
				}
				else
				{
					// Text, whitespace and other non-element nodes are passed over; only end tags
					// change the parsing state.
					if (reader.NodeType != XmlNodeType.EndElement)
					{
						continue;
					}
					if (reader.Name == "Event")
					{
						target = null;
						continue;
					}
					if (reader.Name == "SCHEDULEEVENTHANDLER")
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Writes the name of the OB's constant tag as OB_ConstantName; an OB without a linked
		/// constant tag writes nothing.
		/// </summary>
		void IOBExportImport.ExportConstantTag(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			IBLTag constantTag = ((IOBConstantManger)this).GetConstantTag(((IBusinessLogicObject)obInstance).CoreObject);
			if (constantTag != null)
			{
				writer.WriteElementString("OB_ConstantName", constantTag.Name);
			}
		}

		/// <summary>
		/// Reads OB_ConstantName and links a constant tag to the OB under that name, or under the
		/// default OB_ name when the element holds no text. With ImportFlags.KeepName set, no tag
		/// is created or renamed.
		/// </summary>
		void IOBExportImport.ImportConstantTag(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader", "A valid non null XMLReader needs to be passed!");
			}
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			// An empty element carries no name and returns before the KeepName check, so no
			// constant tag is created in that case.
			if (reader.IsEmptyElement)
			{
				return;
			}
			string constantName = string.Empty;
			// The reader moves from the element onto its text node, and ReadContentAsString then
			// reads the text and moves past it.
			if (reader.Name == "OB_ConstantName")
			{
				reader.Read();
				constantName = reader.ReadContentAsString();
			}
			if ((flags & ImportFlags.KeepName) != ImportFlags.KeepName)
			{
				if (string.IsNullOrEmpty(constantName))
				{
					((IOBConstantManger)this).CreateConstantTag(obInstance);
				}
				else
				{
					((IOBConstantManger)this).CreateConstantTag(((IBusinessLogicObject)obInstance).CoreObject, constantName);
				}
			}
		}

		/// <summary>
		/// Reads the PIP number of an OB; this happens only when the element is not empty, the
		/// block is an OB and its PLC scope is S7400.
		/// </summary>
		void IOBExportImport.ImportPip(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!reader.IsEmptyElement && obInstance.Blocktype == BlockClass.OB && obInstance.PLC.PlcScope == PlcScope.S7400)
			{
				if (reader.Name != "PIP")
				{
					throw new BlockLogicException("Expected OB PIP in XML");
				}
				reader.Read();
				string value = reader.ReadContentAsString();
				// uint.Parse throws FormatException or OverflowException for text that is not a
				// valid unsigned 32-bit number, so such input aborts the import.
				obInstance.OBData.PIP = uint.Parse(value);
			}
		}

		/// <summary>
		/// Writes PIP only for S7400-scope blocks with OB data; a PIP of 0 is treated as unset and
		/// not written, which ImportPip in turn reads as no change.
		/// </summary>
		void IOBExportImport.ExportPip(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			IPlusOBData oBData = obInstance.OBData;
			if (oBData != null && obInstance.PLC.PlcScope == PlcScope.S7400)
			{
				uint pIP = oBData.PIP;
				if (pIP != 0)
				{
					writer.WriteElementString("PIP", pIP.ToString());
				}
			}
		}

		/// <summary>
		/// Collects the Value attribute of every PIP child of AllowedPIP into a list and stores it
		/// as the SyncCycleObAllowedPIP blob. Blocks outside the S7400 scope and empty elements are
		/// skipped.
		/// </summary>
		void IOBExportImport.ImportAllowedPip(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (reader.IsEmptyElement || obInstance.PLC.PlcScope != PlcScope.S7400)
			{
				return;
			}
			if (reader.Name == "AllowedPIP")
			{
				List<uint> pipValues = new List<uint>();
				// The loop ends only on the AllowedPIP end tag, and it has no end-of-stream check,
				// so the reader must supply a complete element.
				while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "AllowedPIP"))
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "PIP")
					{
						// GetAttribute returns null when Value is missing, and uint.Parse then
						// throws ArgumentNullException; a malformed number throws FormatException.
						pipValues.Add(uint.Parse(reader.GetAttribute("Value")));
					}
					reader.Read();
				}
				CoreBlob value = OBEventUtilities.InitializeBinaryBlobFromPipList(pipValues);
				((IExpandoAttributeAccess)obInstance).SetExpandoBlockAttribute("SyncCycleObAllowedPIP", value);
				return;
			}
			throw new BlockLogicException("Expected OB AllowedPIP in XML");
		}

		/// <summary>
		/// Writes the SyncCycleObAllowedPIP blob back as PIP elements, reading it as a sequence of
		/// 4-byte little-endian unsigned entries; a block without the blob writes nothing.
		/// </summary>
		void IOBExportImport.ExportAllowedPip(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (obInstance.PLC.PlcScope != PlcScope.S7400)
			{
				return;
			}
			CoreBlob coreBlob = (CoreBlob)((IExpandoAttributeAccess)obInstance).GetExpandoBlockAttribute("SyncCycleObAllowedPIP");
			if (coreBlob != null)
			{
				writer.WriteStartElement("AllowedPIP");
				using Stream stream = coreBlob.GetStream(BlobMode.UseSnapshot, FileAccess.Read);
				stream.Seek(0L, SeekOrigin.Begin);
				int entryIndex = 0;
				// The entry count is the stream length divided by 4 with the remainder dropped, so
				// a 10-byte blob yields 2 entries and its last 2 bytes are never read.
				while ((long)entryIndex < stream.Length / 4)
				{
					writer.WriteStartElement("PIP");
					byte b = (byte)stream.ReadByte();
					byte b2 = (byte)stream.ReadByte();
					byte b3 = (byte)stream.ReadByte();
					byte b4 = (byte)stream.ReadByte();
					// The first byte is the least significant. For example, bytes 0x10, 0x00,
					// 0x00, 0x00 give 16, and bytes 0x00, 0x01, 0x00, 0x00 give 256.
					int pipValue = b | (b2 << 8) | (b3 << 16) | (b4 << 24);
					writer.WriteAttributeString("Value", pipValue.ToString());
					writer.WriteEndElement();
					entryIndex++;
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Creates or renames the OB's constant tag using the given name exactly as passed, without
		/// the length truncation that the default-name overload applies.
		/// </summary>
		bool IOBConstantManger.CreateConstantTag(ICoreObject obInstance, string constantName)
		{
			string instanceConstantName;
			return Internal_CreateConstantTag(obInstance, constantName, out instanceConstantName);
		}

		/// <summary>
		/// Creates the constant tag under the default OB_ name, cut to the Length constraint of the
		/// core Name attribute. For example, with a limit of 24 a 30-character default keeps its
		/// first 24 characters.
		/// </summary>
		bool IOBConstantManger.CreateConstantTag(ICoreObject obInstance, out string constantName)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("Invalid core type");
			}
			constantName = string.Empty;
			string defaultConstantName = GetDefaultConstantName(obInstance);
			// When the model has no Name attribute info, no tag is created and false is returned,
			// with constantName left empty.
			IAttributeInfo attributeInfo = obInstance.Context.Meta.GetAttributeSet(typeof(ICoreAttributes).FullName).Attributes["Name"];
			if (attributeInfo != null)
			{
				int.TryParse(attributeInfo.Constraints["Length"].Value, out var result);
				if (result < defaultConstantName.Length)
				{
					defaultConstantName = defaultConstantName.Substring(0, result);
				}
				return Internal_CreateConstantTag(obInstance, defaultConstantName, out constantName);
			}
			return false;
		}

		/// <summary>
		/// Convenience overload for the business-logic wrapper that discards the created name.
		/// </summary>
		bool IOBConstantManger.CreateConstantTag(IPlusCodeBlock obInstance)
		{
			string constantName;
			return ((IOBConstantManger)this).CreateConstantTag(((IBusinessLogicObject)obInstance).CoreObject, out constantName);
		}

		/// <summary>
		/// Returns the tag linked through CodeBlockData.OBConstant, viewed through the tag
		/// service's IBLTag business logic, or null when the OB has no constant link.
		/// </summary>
		IBLTag IOBConstantManger.GetConstantTag(ICoreObject obInstance)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("Invalid core type");
			}
			IBLTag iBLTag = null;
			ICoreObject linkedObject = obInstance.GetLinkedObject(CodeBlockData.OBConstant);
			if (linkedObject != null)
			{
				iBLTag = linkedObject.GetBusinessLogic<IBLTag>("Siemens.Automation.DomainServices.TagService");
			}
			return iBLTag;
		}

		/// <summary>
		/// Deletes the linked constant tag unless it is already being deleted, inside the timestamp
		/// preserver so that the controller's load-relevant constants time is restored after the
		/// delete.
		/// </summary>
		void IOBConstantManger.RemoveConstantTag(IPlusCodeBlock obInstance)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			ICoreObject linkedObject = ((IBusinessLogicObject)obInstance).CoreObject.GetLinkedObject(CodeBlockData.OBConstant);
			if (linkedObject != null && !linkedObject.IsDeleting)
			{
				using (new LoadRelevantTimeStampPreserver(obInstance.ControllerTarget))
				{
					linkedObject.Delete();
				}
			}
		}

		/// <summary>
		/// Returns true when the OB has no constant tag, because there is nothing to collide with;
		/// otherwise the name must be unique among the tag's siblings, found through its parent.
		/// </summary>
		bool IOBConstantManger.ValidateConstantTagName(ICoreObject obInstance, string name, ref string errorMessage)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("Invalid core type");
			}
			errorMessage = string.Empty;
			IBLTag constantTag = ((IOBConstantManger)this).GetConstantTag(obInstance);
			if (constantTag == null)
			{
				return true;
			}
			string attribute = typeof(ICoreAttributes).FullName + ".Name";
			// On a NotOK result the errorMessage ref receives the localized already-exists text;
			// on success it is left as an empty string.
			if (NameService.IsUniqueValue(((IBusinessLogicObject)(object)constantTag).CoreObject, attribute, name, true, TRefBehaviour.ViaParent).Return == ReturnCode.NotOK)
			{
				errorMessage = BlockLogicResource.GetFeedbackString("BL_OBJECT_ALREADY_EXIST");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Renames the OB's constant tag, cut to the Name length constraint as in
		/// CreateConstantTag; an OB without a constant tag is left untouched.
		/// </summary>
		void IOBConstantManger.SetConstantTagName(ICoreObject obInstance, string constName)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsCodeBlockData())
			{
				throw new ArgumentException("Invalid core type");
			}
			IBLTag constantTag = ((IOBConstantManger)this).GetConstantTag(obInstance);
			if (constantTag == null)
			{
				return;
			}
			IAttributeInfo attributeInfo = obInstance.Context.Meta.GetAttributeSet(typeof(ICoreAttributes).FullName).Attributes["Name"];
			if (attributeInfo != null)
			{
				int.TryParse(attributeInfo.Constraints["Length"].Value, out var result);
				if (result < constName.Length)
				{
					constName = constName.Substring(0, result);
				}
			}
			// The preserver restores the target's load-relevant constants time after the rename,
			// so only the name and the fingerprint change.
			using (new LoadRelevantTimeStampPreserver(obInstance.GetTarget()))
			{
				// IsSystemDefined is cleared around the write and set again afterwards, so the tag
				// ends marked system-defined whatever its state was before.
				constantTag.IsSystemDefined = false;
				constantTag.Name = constName;
				constantTag.IsSystemDefined = true;
				// Invalidating the tag table's TagTableValidConstants fingerprint marks that
				// table's constant data as changed.
				InvalidateTagTableConstantFingerPrint(constantTag);
			}
		}

		private void InvalidateTagTableConstantFingerPrint(IBLTag blTag)
		{
			// Every step of the chain is null-conditional, so a missing resolver, factory,
			// instance or container skips the invalidation instead of throwing.
			IFingerprintContainer container = m_WorkingContext?.DlcResolver?.Get<IFingerprintContainerDiscoveryServiceFactory>()?.GetInstance()?.DiscoverContainer(blTag.TagTable).Container;
			if (container != null)
			{
				container.InvalidateFingerprint(new FingerprintId("TagTableValidConstants"));
			}
		}

		/// <summary>
		/// Writes a new value (the OB's number or address text) into the constant tag, and only
		/// when it differs from the current value, so an unchanged address causes no edit.
		/// </summary>
		void IOBConstantManger.SetConstantTagAddress(ICoreObject obInstance, string address)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("Invalid core type");
			}
			IBLTag constantTag = ((IOBConstantManger)this).GetConstantTag(obInstance);
			if (constantTag != null && !(constantTag.Value == address))
			{
				using (new LoadRelevantTimeStampPreserver(obInstance.GetTarget()))
				{
					constantTag.IsSystemDefined = false;
					constantTag.Value = address;
					constantTag.IsSystemDefined = true;
				}
			}
		}

		/// <summary>
		/// Exposes the static default-name rule through the interface.
		/// </summary>
		string IOBConstantManger.GetDefaultObConstantName(ICoreObject obInstance)
		{
			return GetDefaultConstantName(obInstance);
		}

		/// <summary>
		/// Creates the OB's constant tag, or reuses the one already linked, and links it through
		/// OBConstant, returning its final name. It returns false, with an empty name, only when
		/// the tag service fails to create a tag.
		/// </summary>
		private bool Internal_CreateConstantTag(ICoreObject obInstance, string constantName, out string instanceConstantName)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			if (!obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				throw new ArgumentException("Invalid core type");
			}
			IBlockBase obBlock = IecplUtilities.GetBlockBL(obInstance);
			ICoreObject controllerTarget = ((ITargetInfoProvider)obBlock).ControllerTarget;
			IBLTag iBLTag = null;
			// Everything, including the final AddLink, runs under one preserver, so the
			// controller's load-relevant constants time is reset to its value before the call once
			// this block ends.
			using (new LoadRelevantTimeStampPreserver(controllerTarget))
			{
				// The existing-tag check runs only when the PLC has a unit manager; without one, a
				// new tag is always created below.
				ISwUnitManager unitManager = ((ITargetInfoProvider)obBlock).PLC.UnitManager;
				if (unitManager != null)
				{
					// When the OB belongs to a software unit, that unit becomes the parent for a
					// newly created tag instead of the controller target; the preserver still
					// refers to the controller.
					ICoreObject unitCore = ((IBusinessLogicObject)((ISplSwUnitManager)unitManager).GetContainingUnit(obInstance))?.CoreObject;
					if (unitCore != null)
					{
						controllerTarget = unitCore;
					}
					IOBConstantManger iOBConstantManger = this;
					iBLTag = iOBConstantManger.GetConstantTag(obInstance);
					if (iBLTag != null)
					{
						string errorMessage = null;
						// An existing tag is renamed only when the requested name differs and
						// passes ValidateConstantTagName; a taken name keeps the old name, which
						// is then returned.
						if (iBLTag.Name != constantName && iOBConstantManger.ValidateConstantTagName(obInstance, constantName, ref errorMessage))
						{
							iOBConstantManger.SetConstantTagName(obInstance, constantName);
						}
						// System-defined tags get a unique local identifier through the SPL tag
						// service, which is loaded by name through the DLC manager.
						if (iBLTag.IsSystemDefined)
						{
							((ISplTagService)m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService")).AssignUniqueLocalIdentifierForSystemConstant(iBLTag);
						}
					}
				}
				if (iBLTag == null)
				{
					// The block's subtype selects the data type of the new constant; see
					// GetTypeClassOfBlock.
					TypeClass typeClassOfBlock = GetTypeClassOfBlock(obBlock);
					string plcScopeAsString = ((VelvoTroVersionInfoAllPlcs)((ITargetInfoProvider)obBlock).PLC.VersionInfo).PlcScopeAsString;
					// This scope string is replaced before the data-type lookup, so both scopes
					// share the same elementary type definitions.
					if (plcScopeAsString == "S71200G2")
					{
						plcScopeAsString = "S71500";
					}
					IBLBuildInDataType iBLBuildInDataType = ((IDataTypeService)WorkingContextExtensionFacade.Instance.GetCommonService<IElementaryDataTypeService>(m_WorkingContext)).FindDataType(plcScopeAsString, "", OperandTypeUtilites.AsString(typeClassOfBlock));
					IObjectTypeInfo objectType = controllerTarget.Context.Meta.GetObjectType(SimaticConstantTagData.FullName);
					PEDictionary<string, object> properties = new PEDictionary<string, object>
					{
						{
							"Siemens.Automation.DomainServices.IBLTag.Name",
							constantName
						},
						{
							"Siemens.Automation.DomainServices.IBLTag.DataType",
							iBLBuildInDataType
						},
						{
							"Siemens.Automation.DomainServices.IBLTag.Value",
							((IIECPLObject)obBlock).Number.ToString()
						}
					};
					// The new root tag takes the requested name, the looked-up data type and the
					// OB's block number as its value text.
					iBLTag = WorkingContextExtensionFacade.Instance.GetCommonService<ITagService>(m_WorkingContext).CreateRootTag(controllerTarget, objectType, properties);
					if (iBLTag == null)
					{
						instanceConstantName = string.Empty;
						return false;
					}
				}
				// The returned name is read back from the tag, so it reflects a rename that was
				// refused by the uniqueness check above.
				instanceConstantName = iBLTag.Name;
				iBLTag.IsSystemDefined = true;
				obInstance.AddLink(CodeBlockData.OBConstant, ((IBusinessLogicObject)(object)iBLTag).CoreObject);
			}
			return true;
		}

		/// <summary>
		/// Maps an OB subtype to the TypeClass whose data type the constant tag gets; several error
		/// and failure subtypes, and every subtype not listed, fall through to PULLPLUG_OB_TYPE.
		/// </summary>
		private static TypeClass GetTypeClassOfBlock(IBlockBase obBlock)
		{
			string subtype = ((IIECPLObject)obBlock).Subtype;
			TypeClass result;
			if (OBSubtypes.EqualsCyclicInterrupt(subtype))
			{
				result = TypeClass.CYCLIC_INTERRUPT_OB_TYPE;
			}
			else if (OBSubtypes.EqualsDiagnosticErrorInterrupt(subtype))
			{
				result = TypeClass.DIAGNOSTIC_INTERRUPT_OB_TYPE;
			}
			else if (OBSubtypes.EqualsHardwareProcessInterrupt(subtype))
			{
				result = TypeClass.HARDWARE_INTERRUPT_OB_TYPE;
			}
			else if (OBSubtypes.EqualsHardwareProcessInterruptExtended(subtype))
			{
				result = TypeClass.HARDWARE_INTERRUPT_OB_TYPE;
			}
			else if (OBSubtypes.EqualsProgramCycle(subtype))
			{
				result = TypeClass.MAIN_OB_TYPE;
			}
			else if (OBSubtypes.EqualsStartUp(subtype))
			{
				result = TypeClass.STARTUP_OB_TYPE;
			}
			else if (OBSubtypes.EqualsTimeDelayInterrupt(subtype))
			{
				result = TypeClass.TIMEDELAY_OB_TYPE;
			}
			else if (OBSubtypes.EqualsTimeErrorInterrupt(subtype))
			{
				result = TypeClass.TIMEERROR_OB_TYPE;
			}
			else if (OBSubtypes.EqualsPullPlug(subtype))
			{
				result = TypeClass.PULLPLUG_OB_TYPE;
			}
			else if (OBSubtypes.EqualsRackStationFailure(subtype))
			{
				result = TypeClass.PULLPLUG_OB_TYPE;
			}
			else if (OBSubtypes.EqualsPeripheralAccessError(subtype))
			{
				result = TypeClass.PULLPLUG_OB_TYPE;
			}
			else if (OBSubtypes.EqualsProgrammingError(subtype))
			{
				result = TypeClass.PULLPLUG_OB_TYPE;
			}
			else if (OBSubtypes.EqualsIOAccessError(subtype))
			{
				result = TypeClass.PULLPLUG_OB_TYPE;
			}
			else if (OBSubtypes.EqualsTimeOfDay(subtype))
			{
				result = TypeClass.WATCHDOG_OB_TYPE;
			}
			else
			{
				result = TypeClass.PULLPLUG_OB_TYPE;
			}
			return result;
		}

		/// <summary>
		/// Resolves the single event object for a handler OB. With a valid relation id it delegates
		/// to the creating overload; otherwise it only looks for exactly one ControllerEventData
		/// child of the OB and never creates one.
		/// </summary>
		private ICoreObject GetOrCreateEventObject(ICoreObject handlerOB)
		{
			ICoreObject result = null;
			OBEventInfo oBEventInfo = OBEventInfo.GetOBEventInfo(handlerOB);
			// The event class name becomes the unique name of a newly created event object, so it
			// is computed before the branch even when the fallback path does not use it.
			string eventClassName = ((IOBEventManager)this).GetEventClass(handlerOB);
			if (oBEventInfo.RelationId != RelationId.InvalidId)
			{
				result = GetOrCreateEventObject(handlerOB, oBEventInfo, eventClassName);
			}
			else
			{
				IObjectTypeInfo objectType = handlerOB.Context.Meta.GetObjectType(ControllerEventData.TypeId);
				ICoreObjectCollection linkedObjects = handlerOB.GetLinkedObjects(CoreObject.Children, objectType, GetLinkedObjectsFlags.TransientAware);
				if (linkedObjects != null && linkedObjects.Count == 1)
				{
					result = linkedObjects[0];
				}
				linkedObjects?.Dispose();
			}
			return result;
		}

		/// <summary>
		/// Returns the event linked to the parent through the OB's relation: it creates one when
		/// none exists, reuses a single one, and returns null when there are several. The parent is
		/// the OB itself or its target, depending on TargetAggregated.
		/// </summary>
		private ICoreObject GetOrCreateEventObject(ICoreObject handlerOB, OBEventInfo obEventInfo, string eventName)
		{
			ICoreObject result = null;
			ICoreObject coreObject = (!obEventInfo.TargetAggregated) ? handlerOB : handlerOB.GetTarget();
			// A relation id the meta model does not know, or a parent of the wrong source type,
			// returns null before anything is created.
			IRelationInfo relation = coreObject.Context.Meta.GetRelation(obEventInfo.RelationId);
			if (relation == null)
			{
				return null;
			}
			if (!coreObject.IsTypeOf(relation.SourceType))
			{
				return null;
			}
			IObjectTypeInfo objectType = coreObject.Context.Meta.GetObjectType(obEventInfo.FullClassName);
			ICoreObjectCollection linkedObjects = coreObject.GetLinkedObjects(obEventInfo.RelationId, GetLinkedObjectsFlags.TransientAware);
			if (linkedObjects == null || linkedObjects.Count == 0)
			{
				result = coreObject.Context.CreateInstance(objectType, coreObject);
				if (result != null)
				{
					// SetUniqueValue makes the name unique among the new event's siblings,
					// starting from the event class name.
					NameService.SetUniqueValue(result, typeof(ICoreAttributes).FullName + ".Name", eventName, true);
				}
				// A new event gets its target defaults and a fresh LastModified stamp; a reused
				// event is returned as it is.
				AdaptNewEventInstance(result, coreObject);
				TriggerEventTimeStamp(result);
			}
			else if (linkedObjects.Count == 1)
			{
				result = linkedObjects[0];
			}
			linkedObjects?.Dispose();
			// On S7300-scope targets a diagnostic error event gets priority 9, whether it was
			// created or reused.
			if (result != null && result.IsTypeOf(DiagnosticErrorEventData.FullName) && IecplUtilities.GetTargetInfo(coreObject).PlcScope == PlcScope.S7300)
			{
				result.GetAttributeSet<IOrganizationBlockEventDataAttributes>().Priority = 9;
			}
			return result;
		}

		/// <summary>
		/// Fills the defaults of a freshly created event without resetting existing values, then
		/// adds type-specific starting values for cyclic interrupt, time-of-day and synchronous
		/// cycle events.
		/// </summary>
		private static void AdaptNewEventInstance(ICoreObject eventInstance, ICoreObject eventParent)
		{
			AdaptEventInstanceToTarget(eventInstance, eventParent, doReset: false);
			string fullName = eventInstance.GetObjectType().FullName;
			if (fullName == CyclicInterruptEventData.FullName)
			{
				ICyclicInterruptEventData attributeSet = eventInstance.GetAttributeSet<ICyclicInterruptEventData>();
				ICoreObject coreObject = eventParent.IsTypeOf(CodeBlockData.FullName) ? eventParent : eventInstance;
				IOBTypeInternal oBType = GetOBType(coreObject);
				if (oBType != null)
				{
					// The cyclic time default comes from the OB type's CyclicTime attribute in the
					// target's device description, looked up by the OB's subtype.
					OBAttribute oBAttribute = oBType.OBAttributes.Find((OBAttribute d) => d.name == "CyclicTime");
					attributeSet.CyclicTime = (int)oBAttribute.defaultvalue;
				}
			}
			else if (fullName == TimeOfDayEventData.FullName)
			{
				ITimeOfDayEventData attributeSet2 = eventInstance.GetAttributeSet<ITimeOfDayEventData>();
				// Time-of-day events start with a fixed start time and State 0.
				attributeSet2.Start = new OBStarttime(1, 0, 0, 1, 2012);
				attributeSet2.State = 0;
			}
			else if (fullName == SynchronousCycleEventData.FullName && (IecplUtilities.GetTargetInfo(eventParent).PlcScope == PlcScope.S7400 || IecplUtilities.GetTargetInfo(eventParent).PlcScope == PlcScope.S1500))
			{
				eventInstance.GetAttributeSet<ISynchronousCycleEventData>().AutomaticMinimum = true;
			}
		}

		/// <summary>
		/// Adapts an event for the target, resetting its attributes to defaults when doReset is
		/// set, and with setOBAttr also re-applies the organization block's attributes through
		/// OrganisationBlockCreationUtil.
		/// </summary>
		void IOBEventManager.AdaptEventInstanceToTarget(ICoreObject eventInstance, IPlusCodeBlock eventParent, bool doReset, bool setOBAttr)
		{
			AdaptEventInstanceToTarget(eventInstance, (eventParent != null) ? ((IBusinessLogicObject)eventParent).CoreObject : null, doReset);
			if (setOBAttr)
			{
				OrganisationBlockCreationUtil.SetAttributesOfOrganisationblock(eventParent, this);
			}
		}

		/// <summary>
		/// Writes target-dependent defaults into an event's common attributes. It does nothing when
		/// either argument is null or the event has no common attribute set. Later assignments win,
		/// so the scope-specific values override the OB-type buffer default on S7400 and S1500.
		/// </summary>
		private static void AdaptEventInstanceToTarget(ICoreObject eventInstance, ICoreObject eventParent, bool doReset = true)
		{
			if (eventInstance == null || eventParent == null)
			{
				return;
			}
			IOrganizationBlockEventDataAttributes iOrganizationBlockEventDataAttributes = eventInstance.TryGetAttributeSet<IOrganizationBlockEventDataAttributes>();
			if (iOrganizationBlockEventDataAttributes == null)
			{
				return;
			}
			string fullName = eventInstance.GetObjectType().FullName;
			// A reset restores every attribute to its default but keeps Priority and LastModified,
			// so the event keeps its priority and its change time.
			if (doReset)
			{
				int priority = iOrganizationBlockEventDataAttributes.Priority;
				DateTime lastModified = iOrganizationBlockEventDataAttributes.LastModified;
				((IAttributeSet)iOrganizationBlockEventDataAttributes).ResetToDefaultValues();
				iOrganizationBlockEventDataAttributes.Priority = priority;
				iOrganizationBlockEventDataAttributes.LastModified = lastModified;
			}
			iOrganizationBlockEventDataAttributes.EventClassNumber = s_evClassNumbers[fullName];
			// The OB type is looked up from the parent when it is a code block; otherwise the
			// event itself is used, and GetOBType then looks it up by the event's name.
			ICoreObject eventParent2 = eventParent.IsTypeOf(CodeBlockData.FullName) ? eventParent : eventInstance;
			IOBTypeInternal oBType = GetOBType(eventParent2);
			// A default of -1 or lower, or no buffer range, leaves MaxBufferedEvents unchanged at
			// this step.
			if (oBType != null && oBType.HasEventBufferRange && oBType.EventBufferDefault > -1)
			{
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = oBType.EventBufferDefault;
			}
			VELVOTROInfo targetInfo = (VELVOTROInfo)IecplUtilities.GetTargetInfo(eventParent);
			// S7300-scope targets only get EnableInitial 1 and return here; scopes other than
			// S7400 and S1500 return at the next check with just the class number and buffer
			// default set.
			if (targetInfo.PlcScope == PlcScope.S7300)
			{
				iOrganizationBlockEventDataAttributes.EnableInitial = 1;
				return;
			}
			if (targetInfo.PlcScope != PlcScope.S7400 && targetInfo.PlcScope != PlcScope.S1500)
			{
				return;
			}
			// Base values for S7400 and S1500 that the branches below partly override. For
			// example, a StatusEventData event ends with EnableInitial 1, MaxBufferedEvents 255,
			// ReactionWithoutOb 8 and Threshold 0.
			iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 19;
			iOrganizationBlockEventDataAttributes.Threshold = 0;
			iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 1;
			iOrganizationBlockEventDataAttributes.EnableInitial = 9;
			if (fullName.Equals(ProgramCycleEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.EnableInitial = 1;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(StatusEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.EnableInitial = 1;
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(UpdateEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.EnableInitial = 1;
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(ProfileEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.EnableInitial = 1;
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(TimeErrorEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(DiagnosticErrorEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(PullPlugEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(RackStationFailureEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(StartupEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.EnableInitial = 1;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(ProgrammingErrorEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 4;
			}
			else if (fullName.Equals(IOAccessErrorEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(TransformationEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 4;
			}
			else if (fullName.Equals(IORedundancyErrorEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.MaxBufferedEvents = 255;
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(CPURedundancyErrorEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
			else if (fullName.Equals(LookAheadEventData.FullName))
			{
				iOrganizationBlockEventDataAttributes.ReactionWithoutOb = 8;
			}
		}

		/// <summary>
		/// Finds the device-description OB type for a block or an event through its target's MDD.
		/// It returns null when the object has no target or the MDD has no OB type table.
		/// </summary>
		private static IOBTypeInternal GetOBType(ICoreObject obInstance)
		{
			if (obInstance == null)
			{
				throw new ArgumentNullException("obInstance");
			}
			ICoreObject target = obInstance.GetTarget();
			if (target == null)
			{
				return null;
			}
			ICoreAttributes coreAttributes = obInstance.GetCoreAttributes();
			string name;
			if (obInstance.IsTypeOf(CodeBlockData.FullName))
			{
				// For a code block the key is the subtype after its first dot, so "OB.Cyclic"
				// gives "Cyclic"; a subtype without a dot gives IndexOf -1 plus 1, which is 0, and
				// is used whole.
				name = coreAttributes.Subtype.Substring(coreAttributes.Subtype.IndexOf('.') + 1);
			}
			else
			{
				name = coreAttributes.Name;
			}
			return (IOBTypeInternal)((VELVOTROInfo)IecplUtilities.GetTargetInfo(target)).MDD.OBTypes?[name];
		}

		/// <summary>
		/// Checks the OB's event against the current hardware configuration and returns whether
		/// anything was changed. An OB whose event cannot be found or created loses its
		/// EventModifiedTimeStamp expando and returns false.
		/// </summary>
		public bool CheckAndAdaptOBInstance(IPlusCodeBlock ob, bool withinCompile)
		{
			if (ob == null)
			{
				throw new ArgumentNullException("ob");
			}
			// GetOrCreateEvent may create the event as a side effect, so this check can add an
			// event to an OB that had none.
			ICoreObject orCreateEvent = GetOrCreateEvent(ob);
			if (orCreateEvent == null)
			{
				((IExpandoAttributeAccess)ob).RemoveExpandoBlockAttribute("EventModifiedTimeStamp");
				return false;
			}
			bool result = CheckAndAdaptSynchronousCycleEvent(ob, orCreateEvent, withinCompile);
			// During compile the event's LastModified is copied to the block's
			// EventModifiedTimeStamp expando, whether or not the synchronous cycle check changed
			// anything.
			if (withinCompile)
			{
				IOrganizationBlockEventDataAttributes iOrganizationBlockEventDataAttributes = orCreateEvent.TryGetAttributeSet<IOrganizationBlockEventDataAttributes>();
				if (iOrganizationBlockEventDataAttributes != null)
				{
					((IExpandoAttributeAccess)ob).SetExpandoBlockAttribute("EventModifiedTimeStamp", iOrganizationBlockEventDataAttributes.LastModified);
				}
			}
			return result;
		}

		/// <summary>
		/// Synchronizes a synchronous cycle event with the hardware configuration: application
		/// cycle and CACF, IO system number, TCA valid and, under AutomaticMinimum, the TCA start.
		/// Other event types return false at once.
		/// </summary>
		private static bool CheckAndAdaptSynchronousCycleEvent(IPlusCodeBlock ob, ICoreObject eventObj, bool withinCompile)
		{
			if (!eventObj.IsTypeOf(SynchronousCycleEventData.FullName))
			{
				return false;
			}
			bool result = false;
			ISynchronousCycleEventData attributeSet = eventObj.GetAttributeSet<ISynchronousCycleEventData>();
			float applicationCycle;
			// Without a stored application cycle, the smallest one from the configuration is
			// stored together with its CACF; when none is found, this step changes nothing.
			if (((IExpandoAttributeAccess)ob).GetExpandoBlockAttribute("SyncCycleObApplCycle") == null)
			{
				if (OBEventUtil.GetSmallestApplicationCycle(ob, out applicationCycle))
				{
					OBEventUtil.SetApplicationCycleAndCacf(ob, applicationCycle, withinCompile, null);
					result = true;
				}
			}
			else
			{
				applicationCycle = (float)((IExpandoAttributeAccess)ob).GetExpandoBlockAttribute("SyncCycleObApplCycle");
				int storedCacf = (int)((IExpandoAttributeAccess)ob).GetExpandoBlockAttribute("SyncCycleObCacf");
				// The CACF is recomputed from the stored application cycle and written back only
				// when it differs from the stored value.
				int cacfFromHwcn = OBEventUtil.GetCacfFromHwcn(ob, applicationCycle, withinCompile, storedCacf);
				if (storedCacf != cacfFromHwcn)
				{
					((IExpandoAttributeAccess)ob).SetExpandoBlockAttribute("SyncCycleObCacf", cacfFromHwcn);
					result = true;
				}
			}
			// The PIP list drives both configuration queries below, so the IO system and TCA
			// values are derived from the same set of process image partitions.
			List<uint> pipList = OBEventUtilities.GetPipList((IBlock)ob);
			HwcnUtilities.GetIoSystemCarrierData(ob, out string _, out uint _, out uint ioSystemNo, pipList);
			if (ioSystemNo != attributeSet.IOsystemNumber)
			{
				// The download-required flag is raised only when the previous number was not
				// uint.MaxValue; a change from uint.MaxValue just stores the new number.
				if (uint.MaxValue != attributeSet.IOsystemNumber)
				{
					eventObj.LoadDlc<ICompileLoadAttributes>("Siemens.Automation.DomainServices.LoadService.LoadCommands").SetHwSwDownloadRequired(ob.ControllerTarget);
				}
				attributeSet.IOsystemNumber = ioSystemNo;
				result = true;
			}
			HwcnUtilities.TryGetIsoTcaValid(ob, out long tcaValid, pipList);
			// The configuration returns the TCA as a long, and the cast keeps its low 32 bits
			// before the comparison with the stored value.
			uint truncatedTcaValid = (uint)tcaValid;
			if (truncatedTcaValid != attributeSet.TCA_Valid)
			{
				attributeSet.TCA_Valid = truncatedTcaValid;
				result = true;
			}
			// With AutomaticMinimum, the TCA start follows the valid TCA, so a changed TCA valid
			// also moves the start in the same call.
			if (attributeSet.AutomaticMinimum && attributeSet.TCA_Start != attributeSet.TCA_Valid)
			{
				attributeSet.TCA_Start = attributeSet.TCA_Valid;
				result = true;
			}
			// Outside compile a change also restamps the event and resets the
			// InterfaceCodeModifiedTime timestamp to default(DateTime).
			if (result && !withinCompile)
			{
				TriggerEventTimeStamp(eventObj);
				ob.TimeStamps.Set(TimestampType.InterfaceCodeModifiedTime, default(DateTime));
			}
			return result;
		}

		/// <summary>
		/// Writes the nine common event attributes as strings, with LastModified in UTC XML format;
		/// an event without the common attribute set writes no element.
		/// </summary>
		private static void ExportOrganizationBlockEventDataAttributes(XmlWriter writer, ICoreObjectCollection events)
		{
			if (events.Count != 1)
			{
				throw new ArgumentException("Invalid count of events: " + events.Count);
			}
			IOrganizationBlockEventDataAttributes iOrganizationBlockEventDataAttributes = events[0].TryGetAttributeSet<IOrganizationBlockEventDataAttributes>();
			if (iOrganizationBlockEventDataAttributes != null)
			{
				writer.WriteStartElement("OrganizationBlockEventDataAttributes");
				writer.WriteAttributeString("EnableActual", iOrganizationBlockEventDataAttributes.EnableActual.ToString());
				writer.WriteAttributeString("EnableInitial", iOrganizationBlockEventDataAttributes.EnableInitial.ToString());
				writer.WriteAttributeString("EventClassNumber", iOrganizationBlockEventDataAttributes.EventClassNumber.ToString());
				writer.WriteAttributeString("EventNumber", iOrganizationBlockEventDataAttributes.EventNumber.ToString());
				writer.WriteAttributeString("LastModified", XmlConvert.ToString(iOrganizationBlockEventDataAttributes.LastModified, XmlDateTimeSerializationMode.Utc));
				writer.WriteAttributeString("MaxBufferedEvents", iOrganizationBlockEventDataAttributes.MaxBufferedEvents.ToString());
				writer.WriteAttributeString("Priority", iOrganizationBlockEventDataAttributes.Priority.ToString());
				writer.WriteAttributeString("ReactionWithoutOb", iOrganizationBlockEventDataAttributes.ReactionWithoutOb.ToString());
				writer.WriteAttributeString("Threshold", iOrganizationBlockEventDataAttributes.Threshold.ToString());
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one HwProcessEvent element with the RID of each linked hardware event, and the
		/// import side links by those RIDs.
		/// </summary>
		private static void ExportHardwareProcessInterruptEvents(XmlWriter writer, ICoreObjectCollection events)
		{
			if (events == null)
			{
				throw new ArgumentException("Argument events is null");
			}
			foreach (ICoreObject @event in (IEnumerable)events)
			{
				IProcessEventAttributes attributeSet = @event.GetAttributeSet<IProcessEventAttributes>();
				writer.WriteStartElement("HwProcessEvent");
				writer.WriteAttributeString("RID", attributeSet.RID.ToString());
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the single synchronous cycle event; TCA_Start is written under the name
		/// IsochronDelayTime, which ImportSynchronousCycleEvents reads back into TCA_Start.
		/// </summary>
		private static void ExportSynchronousCycleEvent(XmlWriter writer, ICoreObjectCollection events)
		{
			if (events.Count != 1)
			{
				throw new ArgumentException("Invalid count of events: " + events.Count);
			}
			ISynchronousCycleEventData attributeSet = events[0].GetAttributeSet<ISynchronousCycleEventData>();
			writer.WriteStartElement("SynchronousCycleEventData");
			writer.WriteAttributeString("Name", events[0].GetName());
			writer.WriteAttributeString("IsochronDelayTime", attributeSet.TCA_Start.ToString());
			writer.WriteAttributeString("IsochronTCA_Valid", attributeSet.TCA_Valid.ToString());
			writer.WriteAttributeString("IsochronAutomaticMinimum", attributeSet.AutomaticMinimum.ToString());
			writer.WriteAttributeString("IsochronIOsystemNumber", attributeSet.IOsystemNumber.ToString());
			writer.WriteAttributeString("IsochronDataCycleFactor", attributeSet.DataCycleFactor.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the cyclic interrupt event with the target's resolution flag and with times read
		/// in the unit that flag selects: a non-zero resolution gives microseconds and zero gives
		/// nanoseconds.
		/// </summary>
		private static void ExportCyclicInterruptEvent(XmlWriter writer, ICoreObjectCollection events)
		{
			if (events.Count != 1)
			{
				throw new ArgumentException("Invalid count of events: " + events.Count);
			}
			IMDDPlusServiceEdit edit = (IMDDPlusServiceEdit)IecplUtilities.GetTargetInfo(events[0]).MDD.EditAttributes;
			TimeUnit unit = (edit.CyclicInterruptResolution != 0) ? TimeUnit.microSeconds : TimeUnit.nanoSeconds;
			writer.WriteStartElement("CyclicInterruptEventData");
			writer.WriteAttributeString("Name", events[0].GetName());
			writer.WriteAttributeString("CyclicInterruptResolution", edit.CyclicInterruptResolution.ToString());
			writer.WriteAttributeString("CyclicTime", OBEventUtilities.GetCyclicTime(events[0], unit).ToString());
			writer.WriteAttributeString("PhaseShift", OBEventUtilities.GetPhaseShift(events[0], unit).ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the time-of-day settings and a nested Start element holding the start time's day,
		/// hour, minute, month and year.
		/// </summary>
		private static void ExportTimeOfDayEvent(XmlWriter writer, ICoreObjectCollection events)
		{
			if (events.Count != 1)
			{
				throw new ArgumentException("Invalid count of events: " + events.Count);
			}
			ITimeOfDayEventData attributeSet = events[0].GetAttributeSet<ITimeOfDayEventData>();
			writer.WriteStartElement("TimeOfDayEventData");
			writer.WriteAttributeString("Name", events[0].GetName());
			writer.WriteAttributeString("Execution", attributeSet.Execution.ToString());
			writer.WriteAttributeString("Localtime", attributeSet.LocalTime.ToString());
			writer.WriteAttributeString("State", attributeSet.State.ToString());
			writer.WriteAttributeString("Threshold", attributeSet.Threshold.ToString());
			writer.WriteAttributeString("Weekday", attributeSet.Weekday.ToString());
			writer.WriteStartElement("Start");
			writer.WriteAttributeString("Day", attributeSet.Start.Day.ToString());
			writer.WriteAttributeString("Hour", attributeSet.Start.Hour.ToString());
			writer.WriteAttributeString("Minute", attributeSet.Start.Minute.ToString());
			writer.WriteAttributeString("Month", attributeSet.Start.Month.ToString());
			writer.WriteAttributeString("Year", attributeSet.Start.Year.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the look-ahead event's name and MaximumCycleLoad.
		/// </summary>
		private static void ExportLookAheadEvent(XmlWriter writer, ICoreObjectCollection events)
		{
			if (events.Count != 1)
			{
				throw new ArgumentException("Invalid count of events: " + events.Count);
			}
			ILookAheadEventData attributeSet = events[0].GetAttributeSet<ILookAheadEventData>();
			writer.WriteStartElement("LookAheadEventData");
			writer.WriteAttributeString("Name", events[0].GetName());
			writer.WriteAttributeString("MaximumCycleLoad", attributeSet.MaximumCycleLoad.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Links a hardware-interrupt OB to the hardware event named by the element's RID, first
		/// through a direct query and then through the hardware facade. A missing or non-numeric
		/// RID, or a failure of both paths, logs BL_HW_OB_WITH_NO_EVENTS when feedback is
		/// available.
		/// </summary>
		private void ImportHardwareProcessInterruptEvents(XmlReader reader, IPlusCodeBlock obInstance, IFeedbackContext feedbackContext)
		{
			bool linked = false;
			if (reader.MoveToAttribute("RID") && uint.TryParse(reader.Value, out var result))
			{
				linked = LinkHandlerOBToHWEvent(result, ((IBusinessLogicObject)obInstance).CoreObject);
				if (!linked)
				{
					uint[] rids = new uint[1] { result };
					linked = LinkHandlerOBToHWEvents(rids, obInstance);
				}
			}
			if (!linked && feedbackContext != null)
			{
				feedbackContext.Log("FeedbackBlocklogic", "BL_HW_OB_WITH_NO_EVENTS", DisplayStrategy.ShowMessageBox).LocationNavigator = StandardLocationNavigator.SelectInPNV(obInstance);
			}
		}

		/// <summary>
		/// Links the OB to the hardware process event with the given RID that belongs to the OB's
		/// own target. It returns true without linking when the meta model has no HwProcessEvent
		/// type, and false when no matching event exists.
		/// </summary>
		private static bool LinkHandlerOBToHWEvent(uint rid, ICoreObject handlerOB)
		{
			if (handlerOB == null)
			{
				return false;
			}
			if (handlerOB.Context.Meta.GetObjectType(HwProcessEvent.FullName) == null)
			{
				return true;
			}
			string iQLQuery = "USING Siemens.Automation.ObjectFrame USING Siemens.Simatic.HwConfiguration.Model SELECT event.OBJECTS FROM {0} event WHERE event.IProcessEventAttributes.RID = {1}u";
			ICoreObject coreObject = null;
			// The RID is formatted into the query text with a u suffix so the comparison uses an
			// unsigned literal.
			iQLQuery = string.Format(iQLQuery, HwProcessEvent.FullName, rid);
			IQueryExpression query = handlerOB.Persistence.CreateQuery(iQLQuery);
			using (ICoreObjectCollection coreObjectCollection = handlerOB.Context.GetCoreObjectCollection(query))
			{
				foreach (ICoreObject item in (IEnumerable)coreObjectCollection)
				{
					ICoreAttributes coreAttributes = item.GetCoreAttributes();
					ICoreAttributes coreAttributes2 = handlerOB.GetCoreAttributes();
					// An event with its own target matches by target id; one without a target
					// matches through its event source's container. When several events match, the
					// last one wins.
					if (coreAttributes.Target != null)
					{
						if (coreAttributes.Target.Id.Equals(coreAttributes2.Target.Id))
						{
							coreObject = item;
						}
						continue;
					}
					ICoreObject coreObject2 = item.GetLinkedObject(HwProcessEvent.EventSource)?.GetLinkedObject(DeviceItemData.Container);
					if (coreObject2 != null && coreObject2.Id.Equals(coreAttributes2.Target.Id))
					{
						coreObject = item;
					}
				}
			}
			if (coreObject != null)
			{
				handlerOB.AddLink(ControllerEventHandlerData.HandledEvent, coreObject);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Asks the hardware facade to link the OB to the events with these RIDs and returns its
		/// boolean result. It returns false for a null OB, an empty RID list, or a call the facade
		/// does not handle, and true when the model has no HwProcessEvent type.
		/// </summary>
		public bool LinkHandlerOBToHWEvents(uint[] rids, IPlusCodeBlock handlerOB)
		{
			if (handlerOB == null)
			{
				return false;
			}
			if (((IBusinessLogicObject)handlerOB).CoreObject.Context.Meta.GetObjectType(HwProcessEvent.FullName) == null)
			{
				return true;
			}
			if (rids == null || rids.Length == 0)
			{
				return false;
			}
			IHwcnBasicsFacade commonService = WorkingContextExtensionFacade.Instance.GetCommonService<IHwcnBasicsFacade>(m_WorkingContext);
			NameObjectCollection parameters = new NameObjectCollection(3)
			{
				{
					"Controller",
					handlerOB.ControllerTarget
				},
				{
					"OB",
					((IBusinessLogicObject)handlerOB).CoreObject
				},
				{ "EventRIDs", rids }
			};
			if (commonService.CallMethod("LinkOBtoProcessEvent", "IECPL", parameters, out object returnValue))
			{
				return (bool)returnValue;
			}
			return false;
		}

		/// <summary>
		/// Delegates to PreservedOBData.Create, which captures OB data for the import support
		/// interface.
		/// </summary>
		IPreservedOBData IOBEventManagerImportSupport.PreserveOBData(IPlusCodeBlock obInstance)
		{
			return PreservedOBData.Create(obInstance);
		}

		/// <summary>
		/// Imports the cyclic interrupt event, creating it when needed. When
		/// CyclicInterruptResolution is present, the times are treated as microseconds for
		/// resolution 1 and as nanoseconds otherwise; when it is absent, the raw integers are
		/// stored unchanged.
		/// </summary>
		private void ImportCycleInterruptEvents(XmlReader reader, IPlusCodeBlock obInstance)
		{
			TimeUnit timeUnit = TimeUnit.nanoSeconds;
			bool hasResolution = false;
			if (!reader.HasAttributes)
			{
				return;
			}
			ICoreObject orCreateEvent = GetOrCreateEvent(obInstance);
			if (reader.MoveToAttribute("Name"))
			{
				orCreateEvent.SetName(reader.Value);
			}
			// Only the presence of the attribute enables unit conversion, so a value of 0 or a
			// non-numeric value still converts as nanoseconds.
			if (reader["CyclicInterruptResolution"] != null)
			{
				hasResolution = true;
				if (int.TryParse(reader["CyclicInterruptResolution"], out var result) && result == 1)
				{
					timeUnit = TimeUnit.microSeconds;
				}
			}
			if (reader.MoveToAttribute("CyclicTime") && int.TryParse(reader.Value, out var result2))
			{
				if (hasResolution)
				{
					SetCyclicTime(orCreateEvent, result2, timeUnit);
				}
				else
				{
					orCreateEvent.GetAttributeSet<ICyclicInterruptEventData>().CyclicTime = result2;
				}
			}
			if (reader.MoveToAttribute("PhaseShift") && int.TryParse(reader.Value, out var result3))
			{
				if (hasResolution)
				{
					SetPhaseShift(orCreateEvent, result3, timeUnit);
				}
				else
				{
					orCreateEvent.GetAttributeSet<ICyclicInterruptEventData>().PhaseShift = result3;
				}
			}
		}

		/// <summary>
		/// Imports time-of-day settings into the OB's event, creating the event when needed. An
		/// unparsable integer falls back to 0, except Weekday, which falls back to 1, and an
		/// unparsable Localtime becomes false.
		/// </summary>
		private void ImportTimeOfDayEvents(XmlReader reader, IPlusCodeBlock obInstance)
		{
			if (!reader.HasAttributes)
			{
				return;
			}
			ICoreObject orCreateEvent = GetOrCreateEvent(obInstance);
			ITimeOfDayEventData attributeSet = orCreateEvent.GetAttributeSet<ITimeOfDayEventData>();
			if (reader.MoveToAttribute("Name"))
			{
				orCreateEvent.SetName(reader.Value);
			}
			if (reader.MoveToAttribute("Execution"))
			{
				if (!int.TryParse(reader.Value, out var result))
				{
					result = 0;
				}
				attributeSet.Execution = result;
			}
			if (reader.MoveToAttribute("Localtime"))
			{
				if (!bool.TryParse(reader.Value, out var result2))
				{
					result2 = false;
				}
				attributeSet.LocalTime = result2;
			}
			if (reader.MoveToAttribute("State"))
			{
				if (!int.TryParse(reader.Value, out var result3))
				{
					result3 = 0;
				}
				attributeSet.State = result3;
			}
			if (reader.MoveToAttribute("Threshold"))
			{
				if (!int.TryParse(reader.Value, out var result4))
				{
					result4 = 0;
				}
				attributeSet.Threshold = result4;
			}
			if (reader.MoveToAttribute("Weekday"))
			{
				if (!int.TryParse(reader.Value, out var result5))
				{
					result5 = 1;
				}
				attributeSet.Weekday = result5;
			}
			// The current UTC time is taken once, so every missing or invalid Start field is
			// filled from the same moment.
			DateTime enhancedUtcNow = DateTimeExtensions.EnhancedUtcNow;
			// The reader moves from the last attribute to the next node, which must be the Start
			// element; otherwise the start time stays unchanged.
			reader.Read();
			if (reader.NodeType != XmlNodeType.Element || !(reader.Name == "Start"))
			{
				return;
			}
			// Each Start field defaults to the current UTC value; TryParse overwrites it, and a
			// failed parse restores it. For example, Hour="x" keeps the current hour while Day="5"
			// gives 5.
			int result6 = enhancedUtcNow.Day;
			int result7 = enhancedUtcNow.Hour;
			int result8 = enhancedUtcNow.Minute;
			int result9 = enhancedUtcNow.Month;
			int result10 = enhancedUtcNow.Year;
			if (reader.MoveToAttribute("Day") && !int.TryParse(reader.Value, out result6))
			{
				result6 = enhancedUtcNow.Day;
			}
			if (reader.MoveToAttribute("Hour") && !int.TryParse(reader.Value, out result7))
			{
				result7 = enhancedUtcNow.Hour;
			}
			if (reader.MoveToAttribute("Minute") && !int.TryParse(reader.Value, out result8))
			{
				result8 = enhancedUtcNow.Minute;
			}
			if (reader.MoveToAttribute("Month") && !int.TryParse(reader.Value, out result9))
			{
				result9 = enhancedUtcNow.Month;
			}
			if (reader.MoveToAttribute("Year") && !int.TryParse(reader.Value, out result10))
			{
				result10 = enhancedUtcNow.Year;
			}
			attributeSet.Start = new OBStarttime(result6, result7, result8, result9, result10);
			// Advances past the Start element so the caller continues after it.
			reader.Read();
		}

		/// <summary>
		/// Imports synchronous cycle settings, creating the event when needed; unparsable numbers
		/// fall back to 0, except the data cycle factor, which falls back to 1, and
		/// AutomaticMinimum falls back to false.
		/// </summary>
		private void ImportSynchronousCycleEvents(XmlReader reader, IPlusCodeBlock obInstance)
		{
			if (!reader.HasAttributes)
			{
				return;
			}
			ICoreObject orCreateEvent = GetOrCreateEvent(obInstance);
			ISynchronousCycleEventData attributeSet = orCreateEvent.GetAttributeSet<ISynchronousCycleEventData>();
			if (reader.MoveToAttribute("Name"))
			{
				orCreateEvent.SetName(reader.Value);
			}
			if (reader.MoveToAttribute("IsochronDelayTime"))
			{
				if (!uint.TryParse(reader.Value, out var result))
				{
					result = 0u;
				}
				attributeSet.TCA_Start = result;
			}
			if (reader.MoveToAttribute("IsochronTCA_Valid"))
			{
				if (!uint.TryParse(reader.Value, out var result2))
				{
					result2 = 0u;
				}
				attributeSet.TCA_Valid = result2;
			}
			if (reader.MoveToAttribute("IsochronAutomaticMinimum"))
			{
				if (!bool.TryParse(reader.Value, out var result3))
				{
					result3 = false;
				}
				attributeSet.AutomaticMinimum = result3;
			}
			if (reader.MoveToAttribute("IsochronIOsystemNumber"))
			{
				if (!uint.TryParse(reader.Value, out var result4))
				{
					result4 = 0u;
				}
				attributeSet.IOsystemNumber = result4;
			}
			if (reader.MoveToAttribute("IsochronDataCycleFactor"))
			{
				if (!uint.TryParse(reader.Value, out var result5))
				{
					result5 = 1u;
				}
				attributeSet.DataCycleFactor = result5;
			}
		}

		/// <summary>
		/// Unlike the other importers, this one creates the event even for an element without
		/// attributes; an unparsable MaximumCycleLoad becomes 20.
		/// </summary>
		private void ImportLookAheadEvents(XmlReader reader, IPlusCodeBlock obInstance)
		{
			ICoreObject orCreateEvent = GetOrCreateEvent(obInstance);
			ILookAheadEventData attributeSet = orCreateEvent.GetAttributeSet<ILookAheadEventData>();
			if (reader.MoveToAttribute("Name"))
			{
				orCreateEvent.SetName(reader.Value);
			}
			if (reader.MoveToAttribute("MaximumCycleLoad"))
			{
				if (!uint.TryParse(reader.Value, out var result))
				{
					result = 20u;
				}
				attributeSet.MaximumCycleLoad = result;
			}
		}

		/// <summary>
		/// Returns the OB's first event, adding an event handler when there is none; it returns
		/// null when even that produces no event.
		/// </summary>
		private ICoreObject GetOrCreateEvent(IPlusCodeBlock obInstance)
		{
			ICoreObject[] events = GetEvents(obInstance);
			if (events.Length == 0)
			{
				AddEventHandler(((IBusinessLogicObject)obInstance).CoreObject);
				events = GetEvents(obInstance);
			}
			return events.FirstOrDefault();
		}

		/// <summary>
		/// Builds the default constant name "OB_" plus the block name. For example, "Time of day"
		/// gives "OB_TimeOfDay", and "MC-PreServo" gives "OB_MC-PreServo" and then "OB_PreServo"
		/// once "MC-" is removed.
		/// </summary>
		internal static string GetDefaultConstantName(ICoreObject obInstance)
		{
			string constantName = "OB_" + obInstance.GetName();
			if (constantName == "OB_Time of day")
			{
				return "OB_TimeOfDay";
			}
			if (constantName == "OB_MC-PreServo" || constantName == "OB_MC-PostServo")
			{
				constantName = constantName.Replace("MC-", null);
			}
			return constantName;
		}

		/// <summary>
		/// Scoped guard: it captures the load-relevant modified time for constants on construction
		/// and writes it back on Dispose, so tag changes made inside a using block leave that time
		/// as it was.
		/// </summary>
		private class LoadRelevantTimeStampPreserver : IDisposable
		{
			private readonly ITagService m_TagService;

			private readonly ICoreObject m_ControllerTarget;

			private readonly DateTime m_OriginalTimeStamp;

			/// <summary>
			/// The target must not be null, because the tag service is resolved from its working
			/// context and queried straight away.
			/// </summary>
			public LoadRelevantTimeStampPreserver(ICoreObject controllerTarget)
			{
				m_ControllerTarget = controllerTarget;
				m_TagService = WorkingContextExtensionFacade.Instance.GetCommonService<ITagService>(controllerTarget.GetWorkingContext());
				m_OriginalTimeStamp = m_TagService.GetLoadRelevantModifiedTimeForConstants(controllerTarget);
			}

			/// <summary>
			/// Restores the captured time unconditionally, also when the guarded block throws,
			/// because using calls Dispose on every exit path.
			/// </summary>
			public void Dispose()
			{
				m_TagService.SetLoadRelevantModifiedTimeForConstants(m_ControllerTarget, m_OriginalTimeStamp);
			}
		}
	}
}
