/*
 * Exposes two Unity web player settings read from the application's appSettings, and loads a named
 * image from the "img" folder under the application base directory. The image is copied onto a new
 * bitmap of the same size, so the returned bitmap does not depend on the loaded image, which is
 * disposed along with the hold it keeps on its file.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;

namespace Simulate3DPlayer.appCode
{
    public class CommonFileDefine
    {
        /// <summary>
        /// unity文件
        /// </summary>
        public static readonly string UnityWebPlayer = System.Configuration.ConfigurationManager.AppSettings["UnityWebPlayer"];

        /// <summary>
        /// The web player's installer
        /// </summary>
        public static readonly string UnityWebPlayerSetup = System.Configuration.ConfigurationManager.AppSettings["UnityWebPlayerSetup"];
    }
    public class EmulateService
    {
        /// <summary>
        /// 读取指定图片
        /// </summary>
        /// <param name="imgName">图片名称</param>
        /// <returns></returns>
        public static System.Drawing.Bitmap FromFile(string imgName)
        {
            string _dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "img", imgName);
            Bitmap _bitMap = null;
            using (Image _img = Image.FromFile(_dirPath))
            {
                _bitMap = new Bitmap(_img.Width, _img.Height);
                using (Graphics _gra = Graphics.FromImage(_bitMap))
                {
                    Rectangle _rect = new Rectangle(0, 0, _img.Width, _img.Height);
                    // Same source and destination rectangle, so the copy is one to one at full
                    // size.
                    _gra.DrawImage(_img, _rect, _rect, GraphicsUnit.Pixel);
                }
            }
            return _bitMap;
        }
    }
}
