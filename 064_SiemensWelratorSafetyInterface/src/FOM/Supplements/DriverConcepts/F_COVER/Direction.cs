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
  // The F-compiler's (050) names: the cover's input channels are written to the module's data (Write2MC), its
  // output channels read from it (Read2MC); a communication receives (RCV, RECEIVE, Down: the receiving one needs
  // reintegration) or sends (SND); SF, the safety program's side, maps to the SFtoPA (output) schema; data from the
  // device to the host is the host's input.
  Write2MC = Input,
  Read2MC = Output,
  INPUT = Input,
  OUTPUT = Output,
  RCV = Input,
  RECEIVE = Input,
  Down = Input,
  SND = Output,
  SF = Output,
  DeviceToHost = Input,
}
