// Replacement for the maker's platform (Valdano.DradaRio.Common.Infrastructure.Imaging): a small working replacement holding only the members the add-in calls.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Valdano.DradaRio.Common.Infrastructure.Imaging
{
    public static class TcImageExtensions
    {
        /// <summary>The image encoded in the format, in a stream positioned at its start.</summary>
        public static MemoryStream ToStream(this Image image, ImageFormat format)
        {
            var stream = new MemoryStream();
            image.Save(stream, format);
            stream.Position = 0;
            return stream;
        }
    }
}
