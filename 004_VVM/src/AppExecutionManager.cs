using System;

using System.Runtime.InteropServices;

namespace VVM
{
	/// <summary>
	/// Detects another running instance through a named kernel event. Keep this object alive for
	/// the app's lifetime, because the name stays taken only while a handle is open.
	/// </summary>
	internal class AppExecutionManager : IDisposable
	{
		private bool _isFirstInstance;


		private IntPtr _eventHandle = IntPtr.Zero;

		/// <summary>
		/// Create kernel Event API used to identify first/multiple instance.
		/// </summary>
		/// <param name="alwaysZero">Must be zero</param>
		[DllImport("Coredll.dll", SetLastError = true)]
		private static extern IntPtr CreateEvent(
		   IntPtr alwaysZero
		   , bool manualReset
		   , bool initialState
		   , string name
		   );

		/// <summary>
		/// Closes the API object used for CreateEvent Method.
		/// </summary>
		[DllImport("Coredll.dll", SetLastError = true)]
		private static extern int CloseHandle(IntPtr handle);


		public AppExecutionManager(string appName)
		{
			//create appname+"Event" used to identify 1st/2nd instance.
			_eventHandle = CreateEvent(IntPtr.Zero, true, false, appName + "Event");
			// If the name already exists, CreateEvent opens the existing event and sets a nonzero
			// last error. Any nonzero error, including a failed create, counts as not first.
			_isFirstInstance = (Marshal.GetLastWin32Error() == 0);
		}

		/// <summary>
		/// Returns true is successfully created. master instance
		/// </summary>		
		public bool IsFirstInstance
		{
			get { return _isFirstInstance; }
		}

		#region IDisposable Members

		/// <summary>
		/// Close handle for CreateEvent.
		/// </summary>
		public void Dispose()
		{
			//Application closed, release event handle.
			if (_eventHandle != IntPtr.Zero)
				CloseHandle(_eventHandle);
		}

		#endregion
	}
}
