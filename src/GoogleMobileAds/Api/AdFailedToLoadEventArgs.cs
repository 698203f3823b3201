namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Event args for the OnAdFailedToLoad event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets error message.
        /// </summary>
        public string Message { get; set; }
    }
}
