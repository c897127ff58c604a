using System.Drawing;

namespace Valdano.DradaRio.BoostDesign.Resources.Images
{
    /// <summary>
    /// Images of the add-in. The product's pictures are not part of the code: every image is one
    /// shared blank placeholder, made once in code. (The .resx image entries point at
    /// Resources/Images/Placeholder.png, which the resources bring.)
    /// </summary>
    public static class TcImages
    {
        private static Bitmap sPlaceholder;

        /// <summary>
        /// The shared blank 16x16 placeholder image.
        /// </summary>
        public static Image Placeholder => sPlaceholder ?? (sPlaceholder = new Bitmap(16, 16));
    }
}
