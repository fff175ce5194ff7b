using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsCE.Forms;
using TaskFacade.Config.Dialogs;
using TaskFacade.Config;

namespace TaskFacade
{
	#region XmlFile

	/// <summary>
	/// This classis responsible for serializing/deserializing objects
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class XmlFile<T>
	{
	    /// <summary>
		/// Create the <see cref="XmlReader"/> settings, if XmlSchema (xsd file) is specified. This method is used by Deserialize.
		/// </summary>
		/// <param name="xmlSchema"></param>
		/// <returns></returns>
		private static XmlReaderSettings CreateXmlReaderSettings(XmlSchema xmlSchema)
		{
			// With no schema this returns null, and Deserialize then builds a plain reader.
			if (xmlSchema != null)
			{
				XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
				xmlSchemaSet.Add(xmlSchema);

				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// The schema is attached to the reader settings but validation stays off, so an
				// attached schema does not reject the document.
				readerSettings.ValidationType = ValidationType.None;
				readerSettings.Schemas = xmlSchemaSet;

				return readerSettings;
			}
			else
				return null;
		}

		/// <summary>
		/// Create the <see cref="XmlWriter"/> settings. This always set <i>Formatted</i> to true. This method is used by Serialize.
		/// </summary>
		/// <returns></returns>
		private static XmlWriterSettings CreateXmlWriterSettings()
		{
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.Indent = true;

			return writerSettings;
		}

		/// <summary>
		/// Deserialize the <see cref="XmlFile"/> object, in the file
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="xmlSchema">The filename of the XSD file.</param>
		/// <param name="xmlSerializer">The <see cref="XmlSerializer"/> object.</param>
		/// <returns><see cref="XmlFile"/> object.</returns>
		private static T Deserialize(string fileName, XmlSchema xmlSchema, XmlSerializer xmlSerializer)
		{
			Trace.WriteLine("Filename: " + fileName);

			T xmlFile = default(T);

			// FileMode.Open throws if the file does not exist, so callers check for the file
			// first.
			using (FileStream fs = new FileStream(fileName, FileMode.Open))
			{
				XmlReader reader;

				if (xmlSchema != null)
					reader = XmlReader.Create(fs, CreateXmlReaderSettings(xmlSchema));
				else
					reader = XmlReader.Create(fs);

				// The cast throws if the serializer was built for a type that is not T.
				xmlFile = (T)xmlSerializer.Deserialize(reader);

				reader.Close();
			}

			return xmlFile;
		}

		/// <summary>
		/// Load the <see cref="XmlFile"/>, Supports loading derivered classes.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="xmlSerializer">The XML serializer.</param>
		/// <returns></returns>
		public T Load(string fileName, XmlSerializer xmlSerializer)
		{
			// Load always passes no schema, so files are read without validation.
			return Deserialize(fileName, null, xmlSerializer);
		}

		/// <summary>
		/// Save the <see cref="XmlFile"/>, Supports saving derivered classes.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="xmlSerializer">The XML serializer.</param>
		public void Save(T obj, string fileName, XmlSerializer xmlSerializer)
		{
			Serialize(obj, fileName, xmlSerializer);
		}

		/// <summary>
		/// Serialize the <see cref="XmlFile"/> object, to the file. This is saved as a XML file
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="xmlSerializer">The <see cref="XmlSerializer"/> object.</param>
		private static void Serialize(T obj, string fileName, XmlSerializer xmlSerializer)
		{
			Trace.WriteLine("Filename: " + fileName);

			// The parent directory is created first because FileStream does not create missing
			// folders.
			if (!Directory.Exists(Path.GetDirectoryName(fileName)))
				Directory.CreateDirectory(Path.GetDirectoryName(fileName));

			// FileMode.Create truncates any existing file, so a failure during serializing leaves
			// a partial file.
			using (Stream writer = new FileStream(fileName, FileMode.Create))
			{
				// Indent is set so the saved file is readable when edited by hand.
				using (XmlWriter xmlWriter = XmlWriter.Create(writer, CreateXmlWriterSettings()))
				{
					xmlSerializer.Serialize(xmlWriter, obj);
					xmlWriter.Close();
				}
			}
		}

		/// <summary>
		/// Validation callbacks.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ValidationCallBack(object sender, ValidationEventArgs e)
		{
			Console.WriteLine("Validation Error: {0}", e.Message);
		}
	}
	#endregion

	#region MenuHandler

	public class MenuHandler : IDisposable
	{
		private bool isContextMenu;
		private bool isShowingContextMenu;
		private bool disposed;

		private ContextMenu contextMenu; // for single-click (and also double-click) launching mode
		private MainMenu mainMenu;

		private MenuItem menuItemAbout = new MenuItem();
		private MenuItem menuItemEditCurrentTheme = new MenuItem();
		private MenuItem menuItemExit = new MenuItem();
		private MenuItem menuItemMenuProcess = new MenuItem();
		private MenuItem menuItemMenuSystem = new MenuItem();
		private MenuItem menuItemMenuThemes = new MenuItem();
		private MenuItem menuItemOptions = new MenuItem();
		private MenuItem menuItemProcessActivate = new MenuItem();
		private MenuItem menuItemProcessClose = new MenuItem();
		private MenuItem menuItemProcessCloseOther= new MenuItem();
		private MenuItem menuItemProcessHide = new MenuItem();
		private MenuItem menuItemProcessProperties = new MenuItem();
		private MenuItem menuItemSeparatorAfterAbout = new MenuItem();
		private MenuItem menuItemSeparatorAfterOptions = new MenuItem();
		private MenuItem menuItemSeparatorAfterProcessActivate = new MenuItem();
		private MenuItem menuItemSeparatorAfterProcessCloseOther = new MenuItem();
		private MenuItem menuItemSeparatorAfterThemes = new MenuItem();

		/// <summary>
		/// Constructor
		/// </summary>
		public MenuHandler()
		{
			// Process menu
			menuItemMenuProcess.MenuItems.Add(menuItemProcessActivate);
			menuItemMenuProcess.MenuItems.Add(menuItemSeparatorAfterProcessActivate);
			menuItemMenuProcess.MenuItems.Add(menuItemProcessHide);
			menuItemMenuProcess.MenuItems.Add(menuItemProcessClose);
			menuItemMenuProcess.MenuItems.Add(menuItemProcessCloseOther);
			menuItemMenuProcess.MenuItems.Add(menuItemSeparatorAfterProcessCloseOther);
			menuItemMenuProcess.MenuItems.Add(menuItemProcessProperties);

			menuItemMenuProcess.Text = "Process";

			menuItemProcessActivate.Text = "Activate";
				menuItemProcessActivate.Click += new System.EventHandler(this.MenuItemProcessActivate_Click);
			// A menu item whose text is "-" is drawn as a separator.
			menuItemSeparatorAfterProcessActivate.Text = "-";
			menuItemProcessHide.Text = "Hide";
				menuItemProcessHide.Click += new System.EventHandler(this.MenuItemProcessHide_Click);
			menuItemProcessClose.Text = "Close";
				menuItemProcessClose.Click += new System.EventHandler(this.MenuItemProcessClose_Click);
			menuItemProcessCloseOther.Text = "Close Other";
				menuItemProcessCloseOther.Click += new System.EventHandler(this.MenuItemProcessCloseOther_Click);
			menuItemSeparatorAfterProcessCloseOther.Text = "-";
			menuItemProcessProperties.Text = "Properties...";
				menuItemProcessProperties.Click += new System.EventHandler(this.MenuItemProcessProperties_Click);

			// System menu
			menuItemMenuSystem.MenuItems.Add(menuItemMenuThemes);
			menuItemMenuSystem.MenuItems.Add(menuItemOptions);
			menuItemMenuSystem.MenuItems.Add(menuItemSeparatorAfterOptions);
			menuItemMenuSystem.MenuItems.Add(menuItemAbout);
			menuItemMenuSystem.MenuItems.Add(menuItemSeparatorAfterAbout);
			menuItemMenuSystem.MenuItems.Add(menuItemExit);

			menuItemMenuSystem.Text = "Menu";
				menuItemMenuSystem.Popup += new EventHandler(MenuItemMenuSystem_Popup);
			// The Themes submenu starts empty and is filled by InitThemesList when the system menu
			// pops up.
			menuItemMenuThemes.Text = "Themes";
			menuItemSeparatorAfterThemes.Text = "-";
			menuItemEditCurrentTheme.Text = "Edit...";
				menuItemEditCurrentTheme.Click += new System.EventHandler(this.MenuItemTheme_Click);
			menuItemOptions.Text = "Options...";
				menuItemOptions.Click += new System.EventHandler(this.MenuItemSettings_Click);
			menuItemSeparatorAfterOptions.Text = "-";
			menuItemAbout.Text = "About...";
				menuItemAbout.Click += new System.EventHandler(this.MenuItemAbout_Click);
			menuItemSeparatorAfterAbout.Text = "-";
			menuItemExit.Text = "Exit";
				menuItemExit.Click += new System.EventHandler(this.MenuItemExit_Click);

			// Main menu
			this.mainMenu = new MainMenu();
			this.mainMenu.MenuItems.Add(menuItemMenuProcess);
			this.mainMenu.MenuItems.Add(menuItemMenuSystem);

			// Context menu for single-click (and also double-click) launching mode
			this.contextMenu = new ContextMenu();
			// The handler starts in main-menu mode.
			this.isContextMenu = false;
		}

		/// <summary>
		/// Clears the theme menu items.
		/// </summary>
		private void ClearThemeMenuItems()
		{
			// Only generated ThemeMenuItem entries are unhooked and disposed. The separator and
			// the Edit item are shared fields that are re-added on every rebuild, so they must
			// survive. The items are copied to an array first because disposing an item removes it
			// from the collection.
			MenuItem[] menuItems = new MenuItem[menuItemMenuThemes.MenuItems.Count];
			menuItemMenuThemes.MenuItems.CopyTo(menuItems, 0);

			foreach (MenuItem mi in menuItems)
			{
				ThemeMenuItem tmi = mi as ThemeMenuItem;

				if (tmi != null)
				{
					// A new delegate with the same target and method removes the handler that
					// InitThemesList attached.
					tmi.Click -= new System.EventHandler(this.ThemeMenuItem_Click);
					tmi.Dispose();
				}
			}
			// This also removes the shared separator and Edit item, so InitThemesList can append
			// them again at the end.
			menuItemMenuThemes.MenuItems.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					menuItemProcessActivate.Click -= new System.EventHandler(this.MenuItemProcessActivate_Click);
					menuItemProcessHide.Click -= new System.EventHandler(this.MenuItemProcessHide_Click);
					menuItemProcessClose.Click -= new System.EventHandler(this.MenuItemProcessClose_Click);
					menuItemProcessCloseOther.Click -= new System.EventHandler(this.MenuItemProcessCloseOther_Click);
					menuItemProcessProperties.Click -= new System.EventHandler(this.MenuItemProcessProperties_Click);
					menuItemMenuSystem.Popup -= new EventHandler(this.MenuItemMenuSystem_Popup);
					menuItemEditCurrentTheme.Click -= new System.EventHandler(this.MenuItemTheme_Click);
					menuItemOptions.Click -= new System.EventHandler(this.MenuItemSettings_Click);
					menuItemAbout.Click -= new System.EventHandler(this.MenuItemAbout_Click);
					menuItemExit.Click -= new System.EventHandler(this.MenuItemExit_Click);

					if (Program.SystemParameters.Platform != WinCEPlatform.Smartphone)
					{
						ClearThemeMenuItems();
					}

					menuItemMenuProcess.Dispose();
					menuItemProcessActivate.Dispose();
					menuItemSeparatorAfterProcessActivate.Dispose();
					menuItemProcessHide.Dispose();
					menuItemProcessClose.Dispose();
					menuItemProcessCloseOther.Dispose();
					menuItemSeparatorAfterProcessCloseOther.Dispose();
					menuItemProcessProperties.Dispose();
					menuItemMenuSystem.Dispose();
					menuItemMenuThemes.Dispose();
					menuItemSeparatorAfterThemes.Dispose();
					menuItemEditCurrentTheme.Dispose();
					menuItemOptions.Dispose();
					menuItemSeparatorAfterOptions.Dispose();
					menuItemAbout.Dispose();
					menuItemSeparatorAfterAbout.Dispose();
					menuItemExit.Dispose();
					mainMenu.Dispose();
					contextMenu.Dispose();
				}
			}

			// The flag is set even when disposing was skipped, so every later call does nothing.
			this.disposed = true;
		}

		~MenuHandler()
		{
			// The finalizer passes false, so menu objects are touched only from an explicit
			// Dispose.
			Dispose(false);
		}

		/// <summary>
		/// Inits the themes list.
		/// </summary>
		private void InitThemesList()
		{
			ClearThemeMenuItems();

			List<string> themesList = new List<string>();
			// Directory.GetDirectories throws if the themes folder is missing. Each subfolder name
			// is one theme.
			foreach (string dirFullPath in Directory.GetDirectories(Path.Combine(Program.SystemParameters.Folder, Program.Settings.ThemesFolder)))
			{
				themesList.Add(Path.GetFileName(dirFullPath));
			}
			// The sort uses the default string comparer, so the menu order does not depend on the
			// order the file system returns.
			themesList.Sort();

			foreach (string themeName in themesList)
			{
				ThemeMenuItem themeMenuItem = new ThemeMenuItem(themeName);
				// The check mark is set only on an exact, case-sensitive match with the stored
				// theme name.
				if (themeName == Program.Settings.ThemeName)
				{
					themeMenuItem.Checked = true;
				}
				else
				{
					themeMenuItem.Checked = false;
				}
				themeMenuItem.Click += new System.EventHandler(this.ThemeMenuItem_Click);

				this.menuItemMenuThemes.MenuItems.Add(themeMenuItem);
			}

			// The separator and Edit item always come after the theme names, including when there
			// are no themes.
			this.menuItemMenuThemes.MenuItems.Add(menuItemSeparatorAfterThemes);
			this.menuItemMenuThemes.MenuItems.Add(menuItemEditCurrentTheme);
		}

		/// <summary>
		/// This subclass marks the entries that ClearThemeMenuItems is allowed to dispose.
		/// </summary>
		private class ThemeMenuItem : MenuItem
		{
			public ThemeMenuItem(string text)
			{
				this.Text = text;
			}
		}

		#region Events
		// About
		private void MenuItemAbout_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			using (AboutDialog aboutDialog = new AboutDialog())
			{
				aboutDialog.ShowDialog();
			}
		}

		// Menu --> Exit
		private void MenuItemExit_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			Program.MainForm.Exit();
		}

		// Menu popup
		private void MenuItemMenuSystem_Popup(object sender, EventArgs e)
		{
			InitThemesList();
		}

		// Process --> Activate
		private void MenuItemProcessActivate_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			if (Slot.SelectedSlot != null)
			{
				Slot.SelectedSlot.Activate();
				Program.MainForm.Update();
			}
		}

		// Process --> Close selected
		private void MenuItemProcessClose_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			if (Slot.SelectedSlot != null)
			{
				// This toggles the mark, so choosing Close a second time unmarks the slot.
				Slot.SelectedSlot.IsMarkedForClosing = !Slot.SelectedSlot.IsMarkedForClosing;
				Program.MainForm.Update();
			}
		}

		// Process --> Close other than selected
		private void MenuItemProcessCloseOther_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			if (Slot.SelectedSlot != null)
			{
				Slot.Handler.MarkOtherProcessesForClosing(Slot.SelectedSlot);
				Program.MainForm.Update();
			}
		}

		// Process --> Hide
		private void MenuItemProcessHide_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			Program.MainForm.HideProcess();
		}

		// Process --> Properties
		private void MenuItemProcessProperties_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			if (Slot.SelectedSlot != null)
			{
				RunningProcess process = Slot.SelectedSlot.Process;

				using (ProcessDialog processDialog = new ProcessDialog(process, Program.Settings))
				{
					if (processDialog.ShowDialog() == DialogResult.OK)
					{
						// The hidden flag changes only when the dialog is confirmed with OK.
						process.IsHiddenApp = processDialog.ProcessShouldBeHidden;
						Program.Settings.ApplyChanges();
					}
				}
			}
		}

		// Menu --> Options
		private void MenuItemSettings_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			Cursor.Current = Cursors.WaitCursor;
			using (OptionsDialog settingsDialog = new OptionsDialog(Program.Settings))
			{
				// The wait cursor covers only the dialog's construction and is reset before the
				// modal dialog appears.
				Cursor.Current = Cursors.Default;
				if (settingsDialog.ShowDialog() == DialogResult.OK)
				{
					Program.Settings.ApplyChanges();
				}
			}
		}

		// Menu --> Edit theme
		private void MenuItemTheme_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			Cursor.Current = Cursors.WaitCursor;
			using (ThemeDialog themeDialog = new ThemeDialog(Program.Settings.Theme))
			{
				Cursor.Current = Cursors.Default;
				if (themeDialog.ShowDialog() == DialogResult.OK)
				{
					Program.Settings.ApplyChanges();
				}
			}
		}

		private void ThemeMenuItem_Click(object sender, EventArgs e)
		{
			isShowingContextMenu = false;

			// ChangeTheme returns false when the name is the current theme or the theme fails to
			// load; nothing is saved in that case.
			if (Program.Settings.ChangeTheme((sender as ThemeMenuItem).Text))
			{
				Program.Settings.ApplyChanges();
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the context menu.
		/// </summary>
		/// <value>The context menu.</value>
		public ContextMenu ContextMenu
		{
			get 
			{
				// Exactly one of ContextMenu and MainMenu is non-null, depending on the current
				// mode.
				return isContextMenu ? this.contextMenu : null;
			}
		}

		/// <summary>
		/// Gets the main menu.
		/// </summary>
		/// <value>The main menu.</value>
		public MainMenu MainMenu
		{
			get
			{
				return !isContextMenu ? this.mainMenu : null;
			}
		}
		#endregion

		public void ShowContextMenu(Point pt)
		{
			if (ContextMenu != null)
			{
				// A call made while the flag is still set only clears it and shows nothing. Every
				// menu click handler also clears it, so after a choice the next call shows the
				// menu again.
				if (!isShowingContextMenu)
				{
					isShowingContextMenu = true;

					// Theme entries are rebuilt before each showing so that they match the theme
					// folders on disk and the current theme.
					InitThemesList();
					ContextMenu.Show(Program.MainForm, pt);
				}
				else
					isShowingContextMenu = false;
			}
		}

		/// <summary>
		/// Moves the contents of the main menu to the context menu. Used for single-click (and also double-click) launching mode.
		/// </summary>
		public void SwitchToContextMenu()
		{
			if (!this.isContextMenu)
			{
				// Items are moved only when the context menu is still empty, so they are never
				// added twice. A MenuItem can have only one parent menu, which is why they leave
				// the main menu as they arrive here.
				if (this.contextMenu.MenuItems.Count == 0)
				{
					// The items are copied to an array first because the loop removes them from
					// the collection it would otherwise be enumerating.
					MenuItem[] menuItems = new MenuItem[this.mainMenu.MenuItems.Count];
					this.mainMenu.MenuItems.CopyTo(menuItems, 0);

					foreach (MenuItem menuItem in menuItems)
					{
						this.mainMenu.MenuItems.Remove(menuItem);
						this.contextMenu.MenuItems.Add(menuItem);
					}
				}

				// From here on MainMenu returns null and ContextMenu returns this menu.
				this.isContextMenu = true;
			}
		}

		/// <summary>
		/// Moves the contents of the context menu to the main menu. Used for single-click (and also double-click) launching mode.
		/// </summary>
		public void SwitchToMainMenu()
		{
			if (this.isContextMenu)
			{
				// This mirrors SwitchToContextMenu: the items are moved back only when the main
				// menu is empty.
				if (this.mainMenu.MenuItems.Count == 0)
				{
					// The items are copied before the loop because removing them changes the
					// context menu's collection.
					MenuItem[] menuItems = new MenuItem[this.contextMenu.MenuItems.Count];
					this.contextMenu.MenuItems.CopyTo(menuItems, 0);

					foreach (MenuItem menuItem in menuItems)
					{
						this.contextMenu.MenuItems.Remove(menuItem);
						this.mainMenu.MenuItems.Add(menuItem);
					}
				}

				this.isContextMenu = false;
			}
		}
	}
	#endregion
}
