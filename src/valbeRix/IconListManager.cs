/*
 * Caches one icon per lower-cased file extension. The first file of an extension has its
 * associated icon extracted and appended to both image lists, and later files of that extension
 * reuse the stored index. Both lists must hold the same number of images beforehand and be added
 * to only through this class. Otherwise the indexes taken from the small list no longer match the
 * large one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// Keeps one icon per file type in a small and a large image list, at the same index in both.
    /// </summary>
    public class IconListManager
    {
        private readonly ImageList smallImageList;
        private readonly ImageList largeImageList;
        private readonly Dictionary<string, int> extensionIndex = new Dictionary<string, int>();

        public IconListManager(ImageList smallImageList, ImageList largeImageList)
        {
            this.smallImageList = smallImageList;
            this.largeImageList = largeImageList;
        }

        public int AddFileIcon(string filePath)
        {
            // Case is folded, so "A.TXT" and "b.txt" share one entry. Every file without an
            // extension keys on "" and shares the first such file's icon.
            string extension = Path.GetExtension(filePath).ToLowerInvariant();
            int index;
            if (extensionIndex.TryGetValue(extension, out index))
            {
                return index;
            }
            Image image = null;
            try
            {
                using (Icon icon = Icon.ExtractAssociatedIcon(filePath))
                {
                    image = icon.ToBitmap();
                }
            }
            catch
            {
            }
            // Any exception during extraction is swallowed and leaves image null. A blank 16x16
            // bitmap then stands in and is cached for that extension, so later files of the same
            // type also get the blank.
            if (image == null)
            {
                image = new Bitmap(16, 16);
            }
            smallImageList.Images.Add(image);
            largeImageList.Images.Add(image);
            // If both lists started empty, the third new extension gets index 2.
            index = smallImageList.Images.Count - 1;
            extensionIndex.Add(extension, index);
            return index;
        }
    }
}
