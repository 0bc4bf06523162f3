using System;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
 using Siemens.Welrator.Rse.Interfaces.Adapter;
 using Siemens.Welrator.RSE.Interfaces.Adapter;
 using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

 /// <summary>
 /// Eigenschaften des IEASiDevice's.       
 /// </summary>
 public class IEASiDevice : IoDevice
 {
  /// <summary>
  /// Constructor zum Erstellen einer Instanz.
  /// <seealso cref="CreateModule"/>
  /// </summary>
  public IEASiDevice(
   AdapterType adapterType,
   IStation station,
   INodeBaseInfo nodeBaseInfo,
   IServiceProvider serviceProvider
   )
   : base(adapterType, station, nodeBaseInfo, serviceProvider)
  {
  }

 }
}
