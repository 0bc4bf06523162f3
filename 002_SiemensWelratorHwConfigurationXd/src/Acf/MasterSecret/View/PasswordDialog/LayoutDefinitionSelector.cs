/*
 * Builds the grid sizes for the master-secret password dialog. Both methods define the same five
 * columns, 20+160+5+220+20 = 425 wide in total; rows are a 50 header and a 5 gap, then 25-high
 * input rows each followed by a 1 separator, then 15, 70 and 5 at the bottom.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal class LayoutDefinitionSelector
    {
        internal LayoutDefinitionDetails GetLayoutDefinitions(MasterSecretDialogMode dialogMode)
        {
            var layoutDetails = new LayoutDefinitionDetails();
            layoutDetails.DefineColumnDefintion(20); 
            layoutDetails.DefineColumnDefintion(160);
            layoutDetails.DefineColumnDefintion(5);
            layoutDetails.DefineColumnDefintion(220);
            layoutDetails.DefineColumnDefintion(20);

            layoutDetails.DefineRowDefintion(50);
            layoutDetails.DefineRowDefintion(5);
            // The dialog mode's integer value is the number of input rows. Example: a mode whose
            // value is 2 yields rows 50, 5, 25, 1, 25, 1, 15, 70, 5, nine rows totalling 197; a
            // value of zero or below adds no input rows.
            for (var i = 0; i < (int)dialogMode; ++i)
            {
                layoutDetails.DefineRowDefintion(25);
                layoutDetails.DefineRowDefintion(1);
            }
            layoutDetails.DefineRowDefintion(15);
            layoutDetails.DefineRowDefintion(70);
            layoutDetails.DefineRowDefintion(5);

            return layoutDetails;
        }
        
        /// <summary>
        /// Always yields exactly one input row pair, the same grid GetLayoutDefinitions gives for a
        /// mode whose integer value is 1.
        /// </summary>
        internal LayoutDefinitionDetails GetProtectAllConfigLayoutDefinitions(MasterSecretDialogMode dialogMode)
        {
            var layoutDetails = new LayoutDefinitionDetails();
            layoutDetails.DefineColumnDefintion(20);
            layoutDetails.DefineColumnDefintion(160);
            layoutDetails.DefineColumnDefintion(5);
            layoutDetails.DefineColumnDefintion(220);
            layoutDetails.DefineColumnDefintion(20);

            layoutDetails.DefineRowDefintion(50);
            layoutDetails.DefineRowDefintion(5);
            layoutDetails.DefineRowDefintion(25);
            layoutDetails.DefineRowDefintion(1);
            layoutDetails.DefineRowDefintion(15);
            layoutDetails.DefineRowDefintion(70);
            layoutDetails.DefineRowDefintion(5);

            return layoutDetails;
        }
    }
}
