using System;

namespace VVM {
	public class BubbleLoadEventArgs : EventArgs {

		public BubbleLoadEventArgs(string text) {
			_smstext = text;
		}
		
		private string _smstext;
		///Property for holding smstext

		public string SMSText {
			get {
				return _smstext;
			}
			// All listeners share one args object, so text set here is what later listeners see.
			set {
				_smstext = value;
			}
		}
	}


	//Class BubbleLoadGenerator is delegated to generate BubbleLoad Event
	public class BubbleLoadGenerator {

		//An event to manage internally while a load generated
		public event BubbleLoadEventHandler MyBubbleEvent;

        /// <summary>
        /// flag to see whether data is being loaded
        /// true: loading 
        /// false: no
        /// </summary>
		private bool _flag;
		/// <summary>
		/// Only stored; this class never reads or sets it.
		/// </summary>
		public bool LoadFlag {
			get {
				return _flag;
			}
			set {
				_flag = value;
			}
		}

		//Call delegate's event handling function to notify the state
		public void OnBubbleLoad(BubbleLoadEventArgs e) {
			// With no subscribers the event is null, and raising it would throw a
			// NullReferenceException.
			if (MyBubbleEvent != null) {
				MyBubbleEvent(this, e);
			}
		}

		//Generate Event and passing some arguments
		public void GenerateBubbleEvent(string smstext) {
			BubbleLoadEventArgs ble = new BubbleLoadEventArgs(smstext);
			OnBubbleLoad(ble);
		}
	}
	//End of class BubbleLoadGenerator
}
	//End of namespace VVM
