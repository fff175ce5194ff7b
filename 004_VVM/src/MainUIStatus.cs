namespace VVM
{
    /// <summary>
    /// What the main form is in the middle of, read by its activation and key handlers so that one
    /// job does not change the list under another.
    /// </summary>
    public class MainUIStatus
    {
        public bool isActive;
        public bool isOneActivateInProcess;
        public bool isDeleteOnePending;
        public bool isDeleteAllPending;
        public bool isRefreshPending;
        public bool isAddContactPending;
        public bool isErrorMessagePending;
        public bool isResizedInBackground;
        public bool isPlayFilePathChanged;
        /// <summary>
        /// Messages in the shown list, for the layout.
        /// </summary>
        public int intVMCount;

        /// <summary>
        /// Starts with the form's activity and the three jobs that hold off activation.
        /// </summary>
        public MainUIStatus(bool active, bool deleteOnePending, bool deleteAllPending, bool refreshPending)
        {
            isActive = active;
            isDeleteOnePending = deleteOnePending;
            isDeleteAllPending = deleteAllPending;
            isRefreshPending = refreshPending;
        }
    }
}
