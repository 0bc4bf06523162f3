/*
 * Reports the address of a soft starter device from its node's LogicalAddress. The base address is
 * cast to int, and the IO type is mapped to Input or Output, with any other IO type treated as
 * Input. When the node, its NodeBase or its LogicalAddress is missing, the result is -1 with
 * AddressType.AdrNull.
 */
namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
 using System;
 using Siemens.Welrator.Rse.Interfaces.Adapter;
 using Siemens.Welrator.RSE.Interfaces.Adapter;
 using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
 using Siemens.Welrator.Rse.Interfaces.StlStructures;


 /// <summary>
 /// PNSoftStarterDevice          
 /// </summary>
 public class PNSoftStarterDevice : IoDevice
 {
  /// <summary>
  /// Constructor zum Erstellen einer Instanz.
  /// <seealso cref="CreateModule"/>
  /// </summary>
  public PNSoftStarterDevice(
   AdapterType adapterType,
   IStation station,
   INodeBaseInfo nodeBaseInfo,
   IServiceProvider serviceProvider)
   : base(adapterType, station, nodeBaseInfo, serviceProvider)
  {
  }


  /// <summary>
  /// Liefert die Adressinformationen für das IComponent.
  /// </summary>
  /// <returns></returns>
  public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
  {
   INodeBaseInfo nodeBaseInfo = this.ComponentInfo;

   // These defaults are returned unchanged when any link in the node chain is null.
   AddressType addressType = AddressType.AdrNull;
   int         baseAddress = -1;

   if( nodeBaseInfo != null &&
       nodeBaseInfo.NodeBase != null &&
       nodeBaseInfo.NodeBase.LogicalAddress != null )
   {
    // The BaseAddress value is cast to int before it goes into the return value.
    baseAddress = (int) nodeBaseInfo.NodeBase.LogicalAddress.BaseAddress;

    RSEIOType rseIOType = nodeBaseInfo.NodeBase.LogicalAddress.IOType;

    if( rseIOType == RSEIOType.Input )
    {
     addressType = AddressType.Input;
    }
    else if( rseIOType == RSEIOType.Output )
    {
     addressType = AddressType.Output;
    }
    else
    {
     // IO types other than Input and Output are reported as Input.
     addressType = AddressType.Input;
    }
   }

   return new ComponentInfoBaseGetAddressReturnValue( baseAddress, addressType );
  }

 }
}
