/*
 * Enabled and Disabled raise Changed with true or false, and do nothing while no handler is
 * subscribed.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    class SwitchStateNotifcation : ISwitchStateNotifcation, ISwitchStateNotify
    {
        public void Enabled()
        {

            if (Changed != null)
            {
                Changed(true);
            }
        }

        public void Disabled()
        {
            if (Changed != null)
            {
                Changed(false);
            }
        }

        /// <summary>
        /// No state is stored, so repeating a call raises the same value again.
        /// </summary>
        public event SwitchStateChanged Changed;

    }
}
