/*
 * Holds the arguments for opening a block as seven string properties. Each property is bound by
 * Newtonsoft.Json to a JSON key with the same name, so serialization and deserialization use
 * exactly these keys.
 */
using System;
using Newtonsoft.Json;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class OpenBlockArguments
    {
          [JsonProperty(PropertyName = "ControllerTarget")]
          public String ControllerTarget { get; set; }

          [JsonProperty(PropertyName = "ContainingBlock")]
          public String ContainingBlock { get; set; }

          [JsonProperty(PropertyName = "Operand")]
          public String Operand { get; set; }

          [JsonProperty(PropertyName = "CalledBlock")]
          public String CalledBlock { get; set; }

          [JsonProperty(PropertyName = "Pin")]
          public String Pin { get; set; }

          /// <summary>
          /// This is kept as a string like the other properties. No numeric parsing or range check
          /// happens in this class.
          /// </summary>
          [JsonProperty(PropertyName = "StepNumber")]
          public String StepNumber { get; set; }

          [JsonProperty(PropertyName = "SuppressProgramStatus")]
          public String SuppressProgramStatus { get; set; }
    }
}
