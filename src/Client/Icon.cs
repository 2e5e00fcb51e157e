/*
 * Supplies a shared ImageList whose positions match the constants, filled with blank 16x16
 * bitmaps, and converts an image to an Icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Client.Icon
{
    public static class ControlIconList
    {
        public const int Contact = 0, ContactProhibited = 1, ContactPurchased = 2, SharedContact = 3,
            SharedContactProhibited = 4, SharedContactPurchased = 5, ContactLocal = 6;

        public static ImageList ImageList { get; } = CreateImageList();

        private static ImageList CreateImageList()
        {
            var imageList = new ImageList();
            // Adds one bitmap per index from 0 through 6 inclusive, seven in all, so each constant
            // is a valid index.
            for (var i = Contact; i <= ContactLocal; i++)
            {
                imageList.Images.Add(new Bitmap(16, 16));
            }
            return imageList;
        }

        public static System.Drawing.Icon ToIcon(Image image)
        {
            // The cast throws InvalidCastException if the image is not a Bitmap.
            return System.Drawing.Icon.FromHandle(((Bitmap)image).GetHicon());
        }
    }
}
