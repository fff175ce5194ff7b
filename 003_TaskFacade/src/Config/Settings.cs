using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.Reflection;
using Microsoft.WindowsCE.Forms;
using TaskFacade;

namespace TaskFacade.Config
{
	/// <summary>
	/// Contains parameters of the application
	/// </summary>
	public class Settings : IDisposable
	{
		#region Constants
		public const int ANIMATION_RATE_MAX = 400;
		public const int ANIMATION_RATE_MIN = 0;

		public const int DOUBLE_CLICK_DELAY_MAX = 600;
		public const int DOUBLE_CLICK_DELAY_MIN = 200;

		public const int FRAME_DELAY_MAX = 500;
		public const int FRAME_DELAY_MIN = 0;

		public const int HIDING_DELAY_MAX = 1000;
		public const int HIDING_DELAY_MIN = 0;

		public const int LONG_TAP_DELAY_MAX = 1000;
		public const int LONG_TAP_DELAY_MIN = 300;

		public const int PROCESS_DETECTION_INTERVAL_MAX = 1000;
		public const int PROCESS_DETECTION_INTERVAL_MIN = 100;

		public const double SNAPSHOT_QUALITY_MAX = 1;
		public const double SNAPSHOT_QUALITY_MIN = 0.1;

		public const int SNAPSHOT_UPDATE_RATE_MAX = 60000;
		public const int SNAPSHOT_UPDATE_RATE_MIN = 1000;

		private const string ConfigFilename = "settings.xml";
		#endregion

		private int _animationRate = 20;
		private DisplayMode _displayMode = DisplayMode.Menubar;
		private int _doubleClickDelay = 200;
		private int _frameDelay;
		private int _hidingDelay = 100;
		private int _longPressDelay = 300;
		private bool _showOnWakeUp = false;
		private double _snapshotQuality = 0.1;
		private int _snapshotUpdateRate  = 5000;

		private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));
        private bool disposed;

        public Settings()
        {
        }

		public event EventHandler Changed;

		public void ApplyChanges()
		{
			Save();

			Changed(this, null);
		}

		public bool ChangeTheme(string name)
		{
			if (name != this.ThemeName)
			{
				Theme theme = TaskFacade.Config.Theme.Load(GetThemeFullPath(name));

				if (theme != null)
				{
					// Must be disposed (so that e.g. caches are cleared)
					Theme.Dispose();

					this.ThemeName = name;
					this.Theme = theme;

					return true;
				}
			}

			return false;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
            if (!disposed)
            {
                if (disposing)
                {
                    if (Theme != null)
                    {
                        Theme.Dispose();
                        Theme = null;
                    }

                    HiddenProcesses.Clear();
                }

                NativeMethods.CoreDll.CeRunAppAtEvent(
                    Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName,
                    NativeMethods.CoreDll.NOTIFICATION_EVENT_NONE);
            }
            disposed = true;
		}

		~Settings()
		{
			Dispose(false);
		}

		public string GetCurrentThemeFullPath()
		{
			return GetThemeFullPath(this.ThemeName);
		}

		/// <summary>
		/// Gets the full path for the selected theme.
		/// </summary>
		/// <returns>Full path for the selected theme.</returns>
		public string GetThemeFullPath(string themeName)
		{
			string fullPath = string.Empty;

			try
			{
				fullPath = Path.Combine(Program.SystemParameters.Folder, this.ThemesFolder);
				fullPath = Path.Combine(fullPath, themeName);
			}
			catch (System.Exception e)
			{
				Trace.WriteLine("Error while combining the full path for the theme '" + themeName + "'.");
				Trace.WriteLine(e.ToString());
			}

			return fullPath;
		}

		public bool IsValid()
		{
			if (ThemesFolder == null)
			{
				Trace.WriteLine("Parameter 'ThemesFolder' does not exist.");
				return false;
			}

			if (ThemeName == null)
			{
				Trace.WriteLine("Parameter 'Theme' does not exist.");
				return false;
			}

			if (ThemeName == String.Empty)
			{
				Trace.WriteLine("Parameter 'Theme' does not contain value.");
				return false;
			}

			return true;
		}

		public static Settings Load()
		{
			Settings settings = null;
#if !DEBUG
#pragma warning disable 1058
			try
#pragma warning restore 1058
            {
#endif
                string configFullPath = Path.Combine(Program.SystemParameters.Folder, Settings.ConfigFilename);

                if (File.Exists(configFullPath))
                {
                    settings = (new XmlFile<Settings>()).Load(configFullPath, Settings.xmlSerializer);

                    if (!settings.IsValid())
                    {
                        Trace.WriteLine("Settings' fields are not valid.");
                        settings.Dispose();
                        settings = null;
                    }
                }
                else
                {
                    settings = new TaskFacade.Config.Settings();
                    settings.HiddenProcesses.Add("cprog.exe");
                }
#if !DEBUG
			}
			catch(Exception e)
			{
				Trace.WriteLine(e.ToString());

				if (settings != null)
				{
					settings.Dispose();
					settings = null;
				}
			}
#endif
			if (settings != null)
			{
				Theme theme = TaskFacade.Config.Theme.Load(settings.GetCurrentThemeFullPath());

				if (theme == null)
				{
					settings.Dispose();
					settings = null;
				}
				else
				{
					settings.Theme = theme;
				}
			}

			if (settings == null)
			{
				MessageBox.Show(
					"Error while loading settings. Exiting.\nSee the log.txt file for details.",
					"TaskFacade",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}

			return settings;
		}

		public void Save()
		{
#if !DEBUG
			try
			{
#endif
				string configFullPath = Path.Combine(Program.SystemParameters.Folder, Settings.ConfigFilename);

				(new XmlFile<Settings>()).Save(this, configFullPath, Settings.xmlSerializer);
#if !DEBUG
			}
			catch (Exception e)
			{
				string message = "Error while saving settings.";
				Trace.WriteLine(message);
				Trace.WriteLine(e.ToString());

				MessageBox.Show(
					message + "\nSee the log.txt file for details.",
					"TaskFacade",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button1);
			}
#endif

			Theme.Save();
		}
		#region Save/Load property
		/// <summary>
		/// Gets or sets the animation rate.
		/// </summary>
		/// <value>The animation rate.</value>
		[XmlElementAttribute(ElementName = "AnimationRate")]
		public int AnimationRate
		{
			get { return _animationRate; }
			set { _animationRate = Helpers.LimitValue(value, ANIMATION_RATE_MIN, ANIMATION_RATE_MAX); }
		}

		/// <summary>
		/// Gets or sets the display mode.
		/// </summary>
		/// <value>The display mode.</value>
		[XmlElementAttribute(ElementName = "DisplayMode")]
		public DisplayMode DisplayMode
		{
			get { return _displayMode; }
			set 
			{
				_displayMode = value;

				// force some modes on the Smartphone platform
				if (Program.SystemParameters.Platform == WinCEPlatform.Smartphone)
				{
					switch (_displayMode)
					{
						case DisplayMode.Taskbar:
							_displayMode = DisplayMode.TaskbarAndMenubar;
							break;
						case DisplayMode.Menubar:
							break;
						case DisplayMode.FullScreen:
							_displayMode = DisplayMode.Menubar;
							break;
					}
				}
			}
		}

		[XmlElementAttribute(ElementName = "DoubleClickDelay")]
		public int DoubleClickDelay
		{
			get { return _doubleClickDelay; }
			set
			{
				_doubleClickDelay = Helpers.LimitValue(value, DOUBLE_CLICK_DELAY_MIN, DOUBLE_CLICK_DELAY_MAX);
			}
		}

		/// <summary>
		/// Gets or sets the frame delay.
		/// </summary>
		/// <value>The frame delay.</value>
		[XmlElementAttribute(ElementName = "FrameDelay")]
		public int FrameDelay
		{
			get { return _frameDelay; }
			set { _frameDelay = Helpers.LimitValue(value, FRAME_DELAY_MIN, FRAME_DELAY_MAX); }
		}

		/// <summary>
		/// Gets or sets the hiding delay.
		/// </summary>
		/// <value>The hiding delay (in milliseconds).</value>
		[XmlElementAttribute(ElementName = "HidingDelay")]
		public int HidingDelay
		{
			get { return _hidingDelay; }
			set { _hidingDelay = Helpers.LimitValue(value, HIDING_DELAY_MIN, HIDING_DELAY_MAX); }
		}

		[XmlElementAttribute(ElementName = "LongPressDelay")]
		public int LongPressDelay
		{
			get { return _longPressDelay; }
			set { _longPressDelay = Helpers.LimitValue(value, LONG_TAP_DELAY_MIN, LONG_TAP_DELAY_MAX); }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TaskFacade.Config.Settings"/> shoud run on device wakeup.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if wakeup; otherwise, <c>false</c>.
        /// </value>
		[XmlElementAttribute(ElementName = "ShowOnWakeUp")]
		public bool ShowOnWakeUp
		{
            get { return _showOnWakeUp; }
			set
			{
                _showOnWakeUp = value;

                if (_showOnWakeUp)
                {
                    NativeMethods.CoreDll.CeRunAppAtEvent(
                        Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName,
                        NativeMethods.CoreDll.NOTIFICATION_EVENT_WAKEUP);
                }
                else
                {
                    NativeMethods.CoreDll.CeRunAppAtEvent(
                        Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName,
                        NativeMethods.CoreDll.NOTIFICATION_EVENT_NONE);
                }
			}
		}

		[XmlElementAttribute(ElementName = "SnapshotQuality")]
		public double SnapshotQuality
		{
			get { return _snapshotQuality; }
			set { _snapshotQuality = Helpers.LimitValue(value, SNAPSHOT_QUALITY_MIN, SNAPSHOT_QUALITY_MAX); }
		}

		[XmlElementAttribute(ElementName = "SnapshotUpdateRate")]
		public int SnapshotUpdateRate
		{
			get { return _snapshotUpdateRate; }
			set{ _snapshotUpdateRate = Helpers.LimitValue(value, SNAPSHOT_UPDATE_RATE_MIN, SNAPSHOT_UPDATE_RATE_MAX); }
		}
		#endregion
	
		#region Save/Load fields

		[XmlElementAttribute(ElementName = "Theme")]
		public string ThemeName = "Yellow";

		[XmlElementAttribute(ElementName = "ThemesFolder")]
		public string ThemesFolder = "Themes";

		[XmlIgnore]
		public Theme Theme;

		[XmlElementAttribute(ElementName = "SlotsAlignment")]
		public SlotsAlignment SlotsAlignment = SlotsAlignment.Vertical;

		[XmlElementAttribute(ElementName = "ShowSelectionInTaskbar")]
		public bool ShowSelectionInTaskbar = true;

		[XmlElementAttribute(ElementName = "ShowInTaskManagers")]
		public bool ShowInTaskManagers = true;

		[XmlElementAttribute(ElementName = "MinimizeOnLaunch")]
		public bool MinimizeOnLaunch = true;

		[XmlElementAttribute(ElementName = "HideWrongSizedWindows")]
		public bool HideWrongSizedWindows = true;

		[XmlElementAttribute(ElementName = "EnableDoubleClick")]
		public bool EnableDoubleClick = true;

		public List<string> HiddenProcesses = new List<string>();
		#endregion
    }
}
