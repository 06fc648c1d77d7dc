/*
 * Static System.Drawing helpers that round-trip an Image through Base64 text, scale an image onto
 * a fixed-size canvas and capture a screen rectangle.
 */
using System.Drawing;
using System.Windows.Media;
using System.IO;
using System;
using System.Linq;
using Component.Utils;

namespace HostShare.GUI {
    public class ImageUtils {
        public static string ImageToString(Image img) {
            using (MemoryStream ms = new MemoryStream()) {
                // JPEG encoding is lossy and drops transparency, so
                // StringToImage(ImageToString(img)) gives a recompressed copy.
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static Image StringToImage(string str) {
            byte[] imgData = Convert.FromBase64String(str);
            // The image reads its stream for its whole lifetime, so the stream is left open.
            MemoryStream ms = new MemoryStream(imgData);
            return Image.FromStream(ms);
        }

        public static Image Zoom(Image img, System.Drawing.Size size) {
            // One scale factor for both axes keeps the aspect ratio. A 200×100 image fitted into
            // 100×100 gets rate 0.5 and is drawn 100×50 at the top left, with the rest left
            // WhiteSmoke.
            float rate = Math.Min(size.Width / (float)img.Width, size.Height / (float)img.Height);
            Bitmap canvas = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(canvas)) {
                graphics.Clear(System.Drawing.Color.WhiteSmoke);
                graphics.DrawImage(img, 0, 0, img.Width * rate, img.Height * rate);
                return canvas;
            }
        }

        public static Image Snap(int x, int y, int width, int height) {
            // The caller owns the returned Bitmap and disposes it; x and y are screen pixel
            // coordinates.
            Bitmap img = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(img)) {
                graphics.CopyFromScreen(new System.Drawing.Point(x, y), new System.Drawing.Point(0, 0),
                    new System.Drawing.Size(width, height));
            }
            return img;
        }
    }
}
