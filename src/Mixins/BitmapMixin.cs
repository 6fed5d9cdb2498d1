/*
 * Turns a GDI bitmap (a resource or a type's preview) into the image type of the ribbon.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    internal static class BitmapMixin
    {
        internal static ImageSource ToImageSource(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
