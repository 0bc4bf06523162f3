namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// Describes in which direction the in / out data can go.
/// </summary>
public enum Direction
{
  /// <summary>
  /// Input data
  /// </summary>
  Input,

  /// <summary>
  /// Output data
  /// </summary>
  Output,

  // The short spellings some callers use name the same directions.
  In = Input,
  Out = Output,
  // 049's cover regeneration names the driver's input and output data so.
  DI = Input,
  DO = Output,
  // As the safety signature's F-communication accessors (054) name them: a communication receives its input (upstream) and
  // sends its output downstream.
  upstream = Input,
  Receiving = Input,
  downstream = Output,
  // The F-communication's directions (074's property adapters): sending is the output, receiving the input.
  Send = Output,
  Receive = Input,
  IN = Input,
  OUT = Output,
  // The runtime's names: a module that receives (F_Rx) loads as input, one that sends globally (F_GlobalTx) as
  // output (the module driver of In is named M_REC), and a communication's receiver takes its data in.
  F_Rx = Input,
  F_GlobalTx = Output,
  Receiver = Input,
}
