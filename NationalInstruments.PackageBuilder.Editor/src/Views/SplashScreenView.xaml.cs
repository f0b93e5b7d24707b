/*
 * Chooses the splash screen image at construction. If the custom splash directory holds any files,
 * one is picked at random, read fully into memory and decoded. On success the custom image is
 * shown and the default one hidden. When the directory is missing or empty, or decoding fails, the
 * default splash image stays visible instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for SplashScreenView.xaml
    /// </summary>
    public partial class SplashScreenView
    {
        private const string SplashScreensDir = "CustomSplashScreens";

        public SplashScreenView()
        {
            InitializeComponent();
            SetSplashScreenImage();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the file list is ready when
        /// SetSplashScreenImage runs.
        /// </summary>
        private readonly string[] _images = GetSplashScreenImages();

        private void SetSplashScreenImage()
        {
            if (SetRandomSplashScreenImage())
            {
                CustomSplashScreen.Visibility = Visibility.Visible;
                DefaultSplashScreen.Visibility = Visibility.Collapsed;
                return;
            }

            CustomSplashScreen.Visibility = Visibility.Collapsed;
            DefaultSplashScreen.Visibility = Visibility.Visible;
        }

        private bool SetRandomSplashScreenImage()
        {
            if (!_images.Any())
            {
                return false;
            }

            // Random.Next(n) returns an index from 0 to n-1, so any file may be chosen. For
            // example, three files give index 0, 1 or 2.
            var fileStream =
                new FileStream(_images[new Random().Next(_images.Length)], FileMode.Open, FileAccess.Read);
            var bytes = new MemoryStream();

            var length = fileStream.Length;
            // SetLength sizes the buffer to fit the whole file and leaves the position at 0, so
            // the decoder later reads from the start.
            bytes.SetLength(length);

            // The length is cast to int, so a file is read in one call into the memory stream's
            // buffer.
            fileStream.Read(bytes.GetBuffer(), 0, (int) length);
            bytes.Flush();
            fileStream.Close();

            var image = new BitmapImage();
            try
            {
                image.BeginInit();
                image.StreamSource = bytes;
                // OnLoad decodes the whole image during EndInit, so the in-memory stream is not
                // read again later.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }
            catch (Exception)
            {
                // A file that cannot be decoded falls back to the default splash screen instead of
                // failing the view.
                return false;
            }
            Image.Source = image;

            return true;
        }

        private static string[] GetSplashScreenImages()
        {
            // A missing directory gives an empty array, which makes SetRandomSplashScreenImage
            // return false.
            return NiLongPathDirectory.Exists(SplashScreensDir) 
                ? NiLongPathDirectory.GetFiles(SplashScreensDir) 
                : Array.Empty<string>();
        }
    }
}
