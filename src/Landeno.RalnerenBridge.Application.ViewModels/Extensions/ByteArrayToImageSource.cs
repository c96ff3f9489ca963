/*
 * Decodes image bytes, such as an embedded icon, into a frozen WPF BitmapImage.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Landeno.RalnerenBridge.Application.ViewModels.Extensions;

public static class ByteArrayToImageSource
{
    public static ImageSource Convert(this byte[] imageData)
    {
        var bitmapImage = new BitmapImage();

        using var memoryStream = new MemoryStream(imageData);
        bitmapImage.BeginInit();
        // OnLoad reads every pixel during EndInit. Without it, the image would later read from the
        // stream that the using declaration disposes on return.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.StreamSource = memoryStream;
        bitmapImage.EndInit();
        bitmapImage.Freeze(); // Make the image accessible across threads

        return bitmapImage;
    }
}
