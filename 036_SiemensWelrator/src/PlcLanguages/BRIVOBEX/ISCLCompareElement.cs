namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
   /// <summary>
   /// Interface for elements within a <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.CompileUnitHandling.IBrivobexCompareUnitElement"/>.
   /// </summary>
  public interface ISCLCompareElement
  {
     #region PROPERTIES (3)

     /// <summary>
     /// Id of the element relative to the compile unit.
     /// </summary>
     int ID { get; }

     /// <summary>
     /// Text of the element.
     /// </summary>
     string Text { get; }

     /// <summary>
     /// Gets the child count of this element.
     /// </summary>
     int ChildCount { get; }

     #endregion PROPERTIES

     #region PUBLIC METHODS (3)

     /// <summary>
     /// Adds a childs element to this parent element
     /// </summary>
     /// <param name="childElement">element to add</param>
     /// <returns>true if successful</returns>
     bool AddChild(ISCLCompareElement childElement);

     /// <summary>
     /// Remove a child element from this parent element
     /// </summary>
     /// <param name="childElement">element to remove</param>
     /// <returns>true if successful</returns>
     bool RemoveChild(ISCLCompareElement childElement);

     /// <summary>
     /// Gets a child of index
     /// </summary>
     /// <param name="index">index of the child</param>
     /// <returns>child element at index</returns>
     ISCLCompareElement GetChildOfIndex(int index);

     #endregion PUBLIC METHODS
  }
}
