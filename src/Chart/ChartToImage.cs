/*
 * Renders a WPF element that has already been laid out into a bitmap at its current size and
 * writes the bitmap to a file as a JPEG. SaveToJpeg chooses the encoder and EncodeVisual does the
 * rendering and the file write.
 */
namespace RenleTix.Chart
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;
    using System.IO;

    public static class ChartToImage
    {
        public static void SaveToJpeg(FrameworkElement visual, string fileName)
        {
            var encoder = new JpegBitmapEncoder();
            EncodeVisual(visual, fileName, encoder);
        }

        private static void EncodeVisual(FrameworkElement visual, string fileName, BitmapEncoder encoder)
        {
            // Width and height come from ActualWidth and ActualHeight, truncated to int. At 96
            // DPI, one device-independent unit becomes one pixel.
            var bitmap = new RenderTargetBitmap((int)visual.ActualWidth, (int)visual.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            BitmapFrame frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);
            // File.Create overwrites any existing file, and the using block closes the stream once
            // the encoder has written.
            using (var stream = File.Create(fileName)) encoder.Save(stream);
        }
    }
}
