/*
 * Builds the argument collection that tells a property-page navigator which property to show for a
 * chosen OB attribute. When the isochron property page is not supported, each application
 * attribute is mapped to its Pseudo-prefixed property name.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport{internal class LocationNavigatorSupport:ILocationNavigatorSupport{public NameObjectCollection GetLocationNavigatorArguments(SelectedOBAttribute selectedAttribute,bool isochronPropertyPageSupported=true){var arguments=new NameObjectCollection();switch(selectedAttribute){case SelectedOBAttribute.ApplicationCycle:if(isochronPropertyPageSupported){arguments.Add("PropertyName","IsochronApplicationCycle");}else{arguments.Add("PropertyName","PseudoIsochronApplicationCycle");}
// Every case adds exactly one PropertyName entry, so the collection never holds duplicate keys.
break;case SelectedOBAttribute.ApplicationIOsystem:if(isochronPropertyPageSupported){arguments.Add("PropertyName","IsochronIOsystemNumber");}else{arguments.Add("PropertyName","PseudoIsochronIOsystemNumber");}
break;case SelectedOBAttribute.ApplicationDelayTime:if(isochronPropertyPageSupported){arguments.Add("PropertyName","IsochronDelayTime");}else{arguments.Add("PropertyName","PseudoIsochronDelayTime");}
// Name needs no isochron distinction. An attribute value that no case covers returns an empty
// collection.
break;case SelectedOBAttribute.Name:arguments.Add("PropertyName","Name");break;}return arguments;}}}
