namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{
    using System;
    using System.IO;
    /// <summary>
    /// Opakowanie obiektu z pliku.
    /// </summary>
    /// <typeparam name="T">MDŁ object</typeparam>
    public class DeserializedObjectFromFile<T>
    {
        private string path;
        private T item;
        private FileInfo fileInformation;
        /// <summary>
        /// Obiekt utworzony z pliku xml.
        /// </summary>
        public T Item { get => item; set => item = value; }
        /// <summary>
        /// Informacje o pliku xml.
        /// </summary>
        public FileInfo FileInformation { get => fileInformation; set => fileInformation = value; }
        /// <summary>
        /// FileInformation stays null when the file does not exist or cannot be read.
        /// </summary>
        public DeserializedObjectFromFile(T item, String fullPath)
        {
            this.item = item;
            this.path = fullPath;
            // Path is stored even when the file is absent.
            if (File.Exists(fullPath))
                try
                {
                    this.fileInformation = new FileInfo(fullPath);
                }
                catch { }
        }
    }
}
