using System;

namespace DrameTec.Window
{
    /// <summary>
    /// Decides how the dialog renders from the current date: 1 renders normally, 2 renders with an
    /// evaluation notice, 0 hides the content behind the expiry notice.
    /// </summary>
    class ExpireManager
    {
        //evaluation period
        private bool FullVersion = true;
        private DateTime validStartDate = new DateTime(2010, 9, 13);
        private DateTime notifyLicenseDate = new DateTime(2011, 10, 4);
        private DateTime disableControlDate = new DateTime(2011, 11, 1);

        /// <summary>
        /// While FullVersion is true the date checks never run and the result is always 1. Each
        /// comparison reads DateTime.Now separately, so a call across a boundary can see two
        /// different times.
        /// </summary>
        public int checkExpired()
        {
            //if full version...
            if (FullVersion) return 1;

            //if current date is more than validStartDate...
            if (DateTime.Compare(DateTime.Now, this.validStartDate) >= 0)
            {
                //if current date is less then notifyLicenseDate ...
                if (DateTime.Compare(DateTime.Now, this.notifyLicenseDate) < 0)
                {
                    return 1;
                }
                else //if current date is more or equal to notifyLicenseDate ...
                {
                    //if current date is not later than disableControlDate
                    if (DateTime.Compare(DateTime.Now, this.disableControlDate) <= 0)
                    {
                        // The notice window includes disableControlDate itself, because the
                        // comparison is <= rather than <.
                        return 2; //control shows a notice
                    }
                    // Reached only after disableControlDate; a date before validStartDate also
                    // gives 0.
                    return 0; //control is disabled
                }
            }
            else //if current date is less than validStartDate...
                return 0; //control is disabled
        }
    }
}
