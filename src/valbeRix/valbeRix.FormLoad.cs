/*
 * Sets up the form when it loads: it configures the two image lists, hands them to an
 * IconListManager and the icon view, fills the source list and then starts a background loader. It
 * also holds helpers for writing a byte array to a file, converting the selected message, getting
 * a string's raw char bytes and joining a backslash-separated subpath onto a base path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace valbeRix
{
    public partial class valbeRix : Form
    {
        private void HandleFormLoad(object sender, System.EventArgs e)
        {
            ResizeListColumns(messageList);
            sourceFiles = new List<sourceFileList>();
            // Both lists get 32-bit color and 16x16 icons, so the large list holds icons the same
            // size as the small one.
            smallImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            largeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            smallImages.ImageSize = new System.Drawing.Size(16, 16);
            largeImages.ImageSize = new System.Drawing.Size(16, 16);
            ilmain_list = new IconListManager(smallImages, largeImages);
            iconView.SmallImageList = smallImages;
            iconView.LargeImageList = largeImages;
            SetColumnImageKeys();
            PopulateSourceList();
            this.MaximizeBox = true;
            // The worker starts only after the lists and image lists are ready.
            StartLoadingWorker();
        }

        private bool SaveBytesToFile(string path, byte[] data)
        {
            try
            {
                // FileMode.Create truncates an existing file; the stream is closed on success and
                // on a failed write.
                using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    fs.Write(data, 0, data.Length);
                    fs.Close();
                }
                return true;
            }
            catch (Exception Ex)
            {
                System.Console.WriteLine("Error writing CACHE file: {0}", Ex.ToString());
            }
            // Reached only when opening or writing throws; the error goes to the console.
            return false;
        }

        private void OnMessageSelected(object sender, EventArgs e)
        {
            object o = messageList.SelectedObject;
            // An empty selection does nothing; the cast expects every list object to be a
            // clsMessageHeader.
            if (o == null) { return; }
            clsMessageHeader msgHdr = (clsMessageHeader)o;
            ConvertMessage(msgHdr);
        }


        private static Byte[] GetUnicodeBytes(string text)
        {
            // Two bytes per char, copied raw with no encoding step, so "Ab" gives 4 bytes.
            Byte[] bytes = new Byte[text.Length * sizeof(char)];
            System.Buffer.BlockCopy(text.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private string CombineSubPath(string basePath, string subPath)
        {
            if (!System.String.IsNullOrEmpty(subPath))
            {
                // Empty parts are skipped, so base "C:\data" with sub "\a\\b" gives "C:\data\a\b";
                // a null or empty sub returns the base unchanged.
                string[] parts = subPath.Split('\\');

                foreach (string st in parts)
                {
                    if (!System.String.IsNullOrEmpty(st))
                    {
                        basePath = System.IO.Path.Combine(basePath, st);
                    }
                }

            }
            return basePath;

        }
    }
}
