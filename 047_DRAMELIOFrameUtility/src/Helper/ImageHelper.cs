using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DRAMELIO.Frame.Utility.Helper
{
    //1.此类涉及的副作用：
    //1.1 根据官方说明：Bitmap生成后缺省的像素格式为ARGB，而对基本的 System.Drawing.Image.Save(string filename) 方法而言，
    //    如果没有指定保存格式则将保持Image原始的像素格式。
    //    Bitmap挂接的是一个分辨率，如果此分辨率与原图分辨率不同，则会影响图片预显示的效果，但这种不同对实际输出的结果并没有质的影响。
    //    Bitmap应该置于Using之中使用，防止资源被占用。
    public class ImageHelper
    {
        /// <summary>
        /// Scales to the given height keeping the aspect ratio, e.g. 400x300 with height 150 gives
        /// 200x150. Convert.ToInt32 rounds halves to even. The caller owns and disposes the
        /// returned bitmap.
        /// </summary>
        public static Bitmap SmallPicWidth(Image oldPic, double height)
        {
            Bitmap img = null;
            try
            {
                int width = Convert.ToInt32(((height / oldPic.Height) * oldPic.Width));
                int kbgd = Convert.ToInt32(height);
                img = new Bitmap(oldPic, width, kbgd);
                return img;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the locals affects neither the returned bitmap nor the caller's image.
                oldPic = null;
                img = null;
            }
        }

        /// <summary>
        /// The caller owns the returned bitmap; oldPic is not disposed.
        /// </summary>
        public static Bitmap SmallPic(Bitmap oldPic, int intWidth, int intHeight)
        {
            Bitmap img = null;
            try
            {
                img = new Bitmap(oldPic, intWidth, intHeight);
                return img;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oldPic = null;
                img = null;
            }
        }

        /// <summary>
        /// 生成一个有着精确分辨率数值的Bitmap对象
        /// </summary>
        /// <param name="originBmp">原始图片对象</param>
        /// <param name="height">指定高度</param>
        /// <returns>pNewBmp</returns>
        public static Bitmap PicSized(Bitmap originBmp, double height)
        {
            // Same ratio rule as SmallPicWidth. A height that rounds to 0 makes the Bitmap
            // constructor throw.
            int newWidth = Convert.ToInt32((height / originBmp.Height) * originBmp.Width);
            int newHeight = Convert.ToInt32(height);
            Bitmap pNewBmp = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(pNewBmp);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.DrawImage(originBmp, new Rectangle(0, 0, newWidth, newHeight), new Rectangle(0, 0, originBmp.Width, originBmp.Height), GraphicsUnit.Pixel);
            // Only the Graphics is disposed here; the new bitmap goes to the caller to dispose.
            g.Dispose();
            return pNewBmp;
        }


        /// <summary>
        /// 字节转换为图片
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static Image ReadImage(byte[] bytes)
        {
            if (bytes == null) return null;
            MemoryStream pMemoryStream = new MemoryStream(bytes, 0, bytes.Length);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // The binder limits which types the payload can create. Bytes holding a list rather
            // than one image fail the cast below.
            binaryFormatter.Binder = new ImageSerializationBinder();
            Object pObject = binaryFormatter.Deserialize(pMemoryStream);
            pMemoryStream.Close();
            return (Image)pObject;
        }


        /// <summary>
        /// 图片转换为byte
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static byte[] ConvertImage(System.Drawing.Image image)
        {
            if (image == null) return null;
            using (MemoryStream ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, image);
                ms.Close();
                // ToArray still works after Close.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// image转换为图片
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static List<Image> ReadImageList(byte[] bytes)
        {
            if (bytes == null) return null;
            MemoryStream pMemoryStream = new MemoryStream(bytes, 0, bytes.Length);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // Same binder as ReadImage. Bytes holding a single image fail the cast below.
            binaryFormatter.Binder = new ImageSerializationBinder();
            Object pObject = binaryFormatter.Deserialize(pMemoryStream);
            pMemoryStream.Close();
            return (List<Image>)pObject;
        }

        /// <summary>
        /// image转换为byte
        /// </summary>
        /// <returns></returns>
        public static byte[] ConvertImageList(List<Image> imageList)
        {
            if (imageList == null) return null;
            using (MemoryStream ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, imageList);
                ms.Close();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// C#图片文件转化为字符串类型
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns></returns>
        public static string ImageToBase64(Image image, ImageFormat format = null)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    // PNG is the default format.
                    if (format == null) format = ImageFormat.Png;
                    //将Img数据导出到内存流ms中

                    image.Save(ms, format);
                    //将内存流ms中的数据复制到字节数组imgData中
                    Byte[] imgData = ms.ToArray();
                    //将字节数组imgData转化成字符串
                    String s_base64 = Convert.ToBase64String(imgData);
                    return s_base64;
                }
                catch (Exception e)
                {
                    // Any failure returns an empty string instead of throwing.
                    return "";
                }
            }
        }

        /// <summary>
        /// C#图片字符串类型转化为图片类型
        /// </summary>
        /// <param name="base64String">图片字符串</param>
        /// <returns></returns>
        public static Image Base64ToImage(String base64String)
        {
            try
            {
                //将图片转换为字节
                Byte[] byteData = Convert.FromBase64String(base64String);//Convert.FromBase64String将base64字符串转换成byte数组
                //字节数组转换为流
                MemoryStream memStream = new MemoryStream(byteData, 0, byteData.Length);
                {
                    memStream.Write(byteData, 0, byteData.Length);
                    // The stream is left open because the image reads from it for its lifetime.
                    // Invalid Base64 or image data returns null.
                    Image img = Image.FromStream(memStream, false, true);
                    return img;
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// 只允许反序列化图片相关类型
        /// </summary>
        private sealed class ImageSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Accepts types from the System.Drawing assembly and the List&lt;Image&gt; type
            /// itself; anything else throws. Returning null leaves type resolution to the
            /// formatter's default.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var isDrawing = assemblyName != null && assemblyName.StartsWith("System.Drawing,", StringComparison.Ordinal);
                var isImageList = typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Drawing.Image,", StringComparison.Ordinal);
                if (!isDrawing && !isImageList)
                    throw new SerializationException("不允许反序列化类型：" + typeName);
                return null;
            }
        }
    }
}
