/*
 * Watches phone radio, call and Bluetooth hands-free status through Windows Mobile SystemState
 * notifications and re-raises them as its own static events. The static constructor creates the
 * watchers on first use of the class and stores them in static fields, which keeps them referenced
 * so their Changed handlers keep firing. The read-only properties query SystemState directly on
 * each call rather than caching the watched values.
 */
using System;

using Microsoft.WindowsMobile.Status;

namespace VVM
{
	public static class State
	{

        static SystemState _flightMode;
        static SystemState _phoneCall;
        static SystemState _phoneIncomingCall;
        static SystemState _blueTooth;
        static SystemState _blueToothControl;

		#region Change Events

        public static event EventHandler<EventArgs> FlightModeChanged;
        public static event EventHandler<EventArgs> PhoneCallEnded;
        public static event EventHandler<EventArgs> PhoneCallStarted;
        public static event EventHandler<EventArgs> PhoneIncomingCall;
		public static event EventHandler<EventArgs> BluetoothChanged;
        #endregion

		#region Ctor

        static State()
		{
            _flightMode = new SystemState(SystemProperty.PhoneRadioOff);
            _phoneCall = new SystemState(SystemProperty.PhoneCallTalking);
            _phoneIncomingCall = new SystemState(SystemProperty.PhoneIncomingCall);
            _blueTooth = new SystemState(SystemProperty.BluetoothStateHandsFreeAudio);

			// Each handler re-reads SystemState to decide which app event a raw change maps to.
			_flightMode.Changed += new ChangeEventHandler(_flightMode_Changed);
            _phoneCall.Changed += new ChangeEventHandler(_phoneCall_Changed);
            _phoneIncomingCall.Changed += new ChangeEventHandler(_phoneIncomingCall_Changed);
            _blueTooth.Changed += new ChangeEventHandler(_blueTooth_Changed);
            // A hands-free device connecting or leaving changes whether Bluetooth is offered.
            _blueToothControl = new SystemState(SystemProperty.BluetoothStateHandsFreeControl);
            _blueToothControl.Changed += new ChangeEventHandler(_blueTooth_Changed);
            

		}

        private static void _phoneIncomingCall_Changed(object sender, ChangeEventArgs args)
		{
            // Only the change into an incoming call is reported; the change back to no incoming
            // call raises nothing.
            if (SystemState.PhoneIncomingCall)
			{
				if (PhoneIncomingCall != null)
					PhoneIncomingCall(sender, args);
			}
		}

		#endregion

		#region Event Handlers

        static void _flightMode_Changed(object sender, ChangeEventArgs args)
        {
            if (FlightModeChanged != null)
                FlightModeChanged(sender, new EventArgs());
        }

        static void _phoneCall_Changed(object sender, ChangeEventArgs args)
		{
            // One property drives two events: talking becoming true raises PhoneCallStarted, any
            // other change raises PhoneCallEnded.
            if (SystemState.PhoneCallTalking)
			{
				if (PhoneCallStarted != null)
					PhoneCallStarted(sender, args);
			}
			else
			{
				if (PhoneCallEnded != null)
					PhoneCallEnded(sender, args);
			}
		}

		static void _blueTooth_Changed(object sender, ChangeEventArgs args)
		{
			if (BluetoothChanged != null)
				BluetoothChanged(sender, new EventArgs());
		}

		#endregion

		#region Properties

		public static bool Connected
		{
			get
			{
				// A debug switch that reports a connection even in flight mode or during a call.
				if (DebugState.AllowFlightModeDataConnection)
					return true;

                // Data needs the radio on and no active call: radio on while talking gives false,
                // radio on and idle gives true, radio off always gives false.
                return (!SystemState.PhoneRadioOff && !SystemState.PhoneCallTalking);
			}
		}

		public static bool RadioOff
		{
			get { return SystemState.PhoneRadioOff; }
		}

		public static bool PhoneCallTalking
		{
			get { return SystemState.PhoneCallTalking; }
		}

		public static bool BluetoothHandsFreeControl
		{
			get { return SystemState.BluetoothStateHandsFreeControl; }
		}

		public static bool BluetoothHandsFreeAudio
		{
			get { return SystemState.BluetoothStateHandsFreeAudio; }
		}
		#endregion
	}
}
