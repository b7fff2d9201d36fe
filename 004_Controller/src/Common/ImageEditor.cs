using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Tiger.EShop.Controller
{
    /// <summary>
    /// 图片处理: 由原图生成指定大小的图片 (预览图、缩略图)
    /// </summary>
    public class ImageEditor
    {
        /// <summary>
        /// 把 source 缩放为 width x height 存为 target (格式按 target 的扩展名: jpg/gif/png/bmp);
        /// keepRatio 为 true 时保持原图比例, 缩放到不超过 width x height
        /// </summary>
        public void Edit(string source, string target, int width, int height, bool keepRatio)
        {
            using (Image original = Image.FromFile(source))
            {
                if (keepRatio)
                {
                    // The smaller ratio is taken so both sides fit. Example: 800x600 into 200x200
                    // gives scale 0.25 and a 200x150 image.
                    double scale = Math.Min((double)width / original.Width, (double)height / original.Height);
                    // Each side is clamped to 1 so a very thin source never rounds a side down to
                    // 0, which Bitmap rejects.
                    width = Math.Max(1, (int)Math.Round(original.Width * scale));
                    height = Math.Max(1, (int)Math.Round(original.Height * scale));
                }
                using (Bitmap bitmap = new Bitmap(width, height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        // Transparent parts of the source end up on white, because jpg and bmp
                        // targets keep no alpha.
                        g.Clear(Color.White);
                        g.DrawImage(original, new Rectangle(0, 0, width, height));
                    }
                    // The source is still open here, and Image.FromFile keeps its file locked, so
                    // target must not be the same path as source.
                    bitmap.Save(target, FormatOf(target));
                }
            }
        }

        /// <summary>
        /// 上传文件夹 (appSettings 的 UploadFolder, 相对路径以站点目录为准) 中的文件: 页面给出的文件名为其中的相对路径
        /// </summary>
        public static string UploadFile(string fileName)
        {
            // A missing UploadFolder setting resolves to the site directory itself.
            string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["UploadFolder"] ?? ""));
            // Leading slashes are trimmed so Path.Combine does not treat the name as rooted and
            // drop the folder; GetFullPath then collapses any ".." parts.
            string path = Path.GetFullPath(Path.Combine(folder, fileName.TrimStart('/', '\\')));
            // The trailing separator stops a sibling folder such as "uploads2" from passing the
            // check for "uploads".
            string root = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("File is not inside the upload folder.", "fileName");
            return path;
        }

        private static ImageFormat FormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".gif": return ImageFormat.Gif;
                case ".png": return ImageFormat.Png;
                case ".bmp": return ImageFormat.Bmp;
                // Any other or missing extension is saved as JPEG, whatever the file name says.
                default: return ImageFormat.Jpeg;
            }
        }
    }
}
