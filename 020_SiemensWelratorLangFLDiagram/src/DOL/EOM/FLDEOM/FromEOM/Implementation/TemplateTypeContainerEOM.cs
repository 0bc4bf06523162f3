namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
   /// <summary>
   /// Class used by <c>OperandStringToOperandSoftwareTypeEOM</c>.
   /// </summary>
   internal class TemplateTypeContainerEOM
   {
      #region public

      #region Construction

      /// <summary>
      /// Class <c>TemplateTypeContainerEOM</c> constructor.
      /// </summary>
      public TemplateTypeContainerEOM()
      { }

      #endregion Construction

      #region Interface

      /// <summary>
      /// The variable name.
      /// </summary>
      public string VariableName { get; set; }

      /// <summary>
      /// The operand type.
      /// </summary>
      public string OperandType { get; set; }

      /// <summary>
      /// True if and only if the IsAuto checkbox is checked.
      /// </summary>
      public bool IsAuto { get; set; }

      #endregion Interface

      #endregion public
   }
}
