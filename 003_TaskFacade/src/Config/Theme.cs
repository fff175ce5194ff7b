using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace TaskFacade.Config
{
    /// <summary>
    /// The colours the main form draws with (HTML colour strings), kept in theme.xml of the
    /// theme's folder.
    /// </summary>
    public class Theme : IDisposable
    {
        private const string ThemeFilename = "theme.xml";

        private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(Theme));

        private Dictionary<string, SolidBrush> brushes = new Dictionary<string, SolidBrush>();
        private string folderPath;

        public string BackgroundColor = "White";
        public string SlotColor = "LightGray";
        public string SelectedSlotColor = "Navy";
        public string TextColor = "Black";
        public string SelectedTextColor = "White";
        public string MarkColor = "Red";

        /// <summary>
        /// Loads the theme of the given folder; null when it cannot.
        /// </summary>
        public static Theme Load(string folderPath)
        {
            try
            {
                Theme theme = (new XmlFile<Theme>()).Load(Path.Combine(folderPath, ThemeFilename), xmlSerializer);
                theme.folderPath = folderPath;
                return theme;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error while loading the theme from '" + folderPath + "'.");
                Trace.WriteLine(e.ToString());
                return null;
            }
        }

        public void Save()
        {
            (new XmlFile<Theme>()).Save(this, Path.Combine(this.folderPath, ThemeFilename), xmlSerializer);
        }

        /// <summary>
        /// A brush of the colour, kept until the theme is disposed.
        /// </summary>
        public Brush GetBrush(string color)
        {
            SolidBrush brush;

            if (!this.brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(ColorTranslator.FromHtml(color));
                this.brushes.Add(color, brush);
            }
            return brush;
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in this.brushes.Values)
            {
                brush.Dispose();
            }
            this.brushes.Clear();
        }
    }
}
