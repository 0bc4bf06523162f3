/*
 * Declares an internal compile feature that reports whether it is enabled and flips that state.
 */
namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
   #region Block compile fatures

   internal interface IForegroundBrivobexCompileFeature
   {
      bool IsEnabled();

      void Toggle();
   }
   #endregion Block compile fatures
}
