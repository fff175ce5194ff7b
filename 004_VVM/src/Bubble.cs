using System;

using System.Drawing;
using System.Windows.Forms;

using Verizon.WindowsMobile.Notification;
using VVM.Properties;

namespace VVM {
    public static class Bubble {

        //a notofication control object
        static NotificationWithSoftKeys ctlNotify;

        /// <summary>
        /// generate a notification (new bubble) to notify the voicemail
        /// </summary>
        /// <param name="message">body text</param>
        /// <param name="showView">whether to show the view button</param>
        /// <param name="viewHandler">signal handler for-view button</param>
        //Creating reusable Notification you can use In Visual Studio 2005 
        public static void NewVoicemail(string message, bool showView, EventHandler viewHandler) {
            // One control is created on first call and reused, so every property below is
            // reassigned each time.
            if (ctlNotify == null) {
                ctlNotify = new NotificationWithSoftKeys();
            }

            ctlNotify.Icon = Resources.bubble;
            ctlNotify.Caption = "Visual Voice Mail";
            ctlNotify.Text = message;
            ctlNotify.InitialDuration = 15; // hangs for 15 seconds
            ctlNotify.RightSoftKey = new NotificationSoftKey(SoftKeyType.Dismiss, Resources.BubbleDismiss);

            // show a view button
            if (showView) {
                ctlNotify.LeftSoftKey = new NotificationSoftKey(SoftKeyType.Dismiss, Resources.BubbleView);
                // Removing first keeps the same handler from being attached twice when the bubble
                // is shown again; removing an unattached handler does nothing.
                ctlNotify.LeftSoftKeyClick -= viewHandler;
                ctlNotify.LeftSoftKeyClick += viewHandler;
            }

            else {// not show a view button
                // Clears a view button left from an earlier call on the reused control.
                ctlNotify.LeftSoftKey = new NotificationSoftKey(SoftKeyType.None, null);
            }

            // show it
            ctlNotify.Visible = true;
        }

        public static void DismissBubble() {
        }
    }
}
