namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl
{
  using DO = Siemens.Welrator.Lang.FLDiagram.DOL;
  using DOInternal = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
  using BlockInterface = Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using System;

  using IPartLibPinData = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface.IPartLibPinData;
  using IPartLibPinInstance = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface.IPartLibPinInstance;

  /// <summary>
  /// Represents an instance of a pin in the part library.
  /// </summary>
  internal class PartLibPinInstance: IPartLibPinInstance
  {
    /// <summary>
    /// Represents an instance of a pin in the parts library.
    /// </summary>
    /// <param name="source">Source with pin instance details, which could be provided by <see cref="IPartLibPinData"/> object.</param>
    public PartLibPinInstance(IPartLibPinInstance source)
    {
      // Copies another instance field by field; the direction and pin name are taken as already
      // converted and are not mapped again.
      if (source == null)
      {
        throw new ArgumentNullException(nameof(source));
      }

      this.Name = source.Name;
      this.Direction = source.Direction;
      this.TemplateReferenceCardinality = source.TemplateReferenceCardinality;
      this.PinName = source.PinName;
      this.CardIsZeroOrOne = source.CardIsZeroOrOne;
    }

    /// <summary>
    /// Represents an instance of a pin in the parts library with internal data.
    /// </summary>
    /// <param name="source">Source with pin instance details, which could be provided by <see cref="IPartLibPinData"/> object.</param>
    public PartLibPinInstance(DOInternal.FLDInterface.IFLDPinInstance source)
    {
      if (source == null)
      {
        throw new ArgumentNullException(nameof(source));
      }

      this.Name = source.Name;
      // Section takes precedence over the raw pin direction. Only pins whose section is none of
      // Input, InOut, Output or Return fall back to the direction.
      this.Direction = this.GetPinDirection(source.Section, source.Direction);
      this.TemplateReferenceCardinality = source.TemplateReferenceCardinality;
      // Converts through the pin ID so the target name is normalized, then upper-cased with
      // invariant culture to keep comparisons independent of the current locale.
      this.PinName = DO.NetElement.PinID.Get(source.PinName).ToString()?.ToUpperInvariant();
      // Only the ZeroOrOne cardinality sets the flag; every other cardinality leaves it false.
      this.CardIsZeroOrOne = source.Card == DO.NetElement.Cardinality.ZeroOrOne;
    }

    /// <summary>
    /// Gets or sets the name of the source pin to be instanced.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the name of the target pin the source pin will be mapped to.
    /// </summary>
    public string PinName { get; set; }

    /// <summary>
    /// Gets or sets the source pin direction.
    /// </summary>
    public DO.TextLad.Export.ParameterDirection Direction { get; set; }

    /// <summary>
    /// Gets or sets the reference cardinality of the pin.
    /// If this is set the creation of pin template parameters is created
    /// as part of the pin name in the form "P1_AddressName".
    /// </summary>
    public string TemplateReferenceCardinality { get; set; }

    /// <summary>
    /// Gets or sets the value of the source pin cardinality equal to ZeroOrOne/OPTION.
    /// </summary>
    public bool CardIsZeroOrOne { get; set; }

    #region private

    /// <summary>
    /// Determines the pin mode based on the pin section and direction.
    /// </summary>
    /// <param name="pinSection">Pin section, which is a member of <see cref="BlockInterface.Section"/>.</param>
    /// <param name="pinDirection">Pin direction, which is a member of <see cref="Siemens.Welrator.Lang.FLDiagram.PinDirection"/>.</param>
    private DO.TextLad.Export.ParameterDirection GetPinDirection(BlockInterface.Section pinSection, Siemens.Welrator.Lang.FLDiagram.PinDirection pinDirection)
    {
      switch (pinSection)
      {
        // InOut pins are exported as inputs, the same as plain input pins.
        case BlockInterface.Section.Input:
        case BlockInterface.Section.InOut:
          return DO.TextLad.Export.ParameterDirection.Input;
        // A Return section pin is treated as an output.
        case BlockInterface.Section.Output:
        case BlockInterface.Section.Return:
          return DO.TextLad.Export.ParameterDirection.Output;
        default:
          {
            // Outside the known sections, only an input direction maps to Input; output or any
            // other direction becomes Undef rather than Output.
            if (pinDirection == Siemens.Welrator.Lang.FLDiagram.PinDirection.Input)
            {
              return DO.TextLad.Export.ParameterDirection.Input;
            }
            else
            {
              return DO.TextLad.Export.ParameterDirection.Undef;
            }
          }
      }
    }
    #endregion
  }
}
