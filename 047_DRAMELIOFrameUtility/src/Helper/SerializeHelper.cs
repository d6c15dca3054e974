using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DRAMELIO.Frame.Utility.Helper
{
    public class SerializeHelper
    {
        /// <summary>
        /// 将对象序列化为字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Serialize(object obj)
        {
            // Null gives an empty string. Otherwise the result is Base64 of BinaryFormatter
            // output, so the object graph must be serializable.
            if (obj == null) return string.Empty;
            try
            {
                BinaryFormatter bFormat = new BinaryFormatter();
                MemoryStream memStream = new MemoryStream();
                bFormat.Serialize(memStream, obj);
                memStream.Position = 0;
                byte[] buf = new byte[memStream.Length];
                memStream.Read(buf, 0, buf.Length);
                memStream.Close();
                return Convert.ToBase64String(buf);
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception carrying only the inner message.
                throw new Exception(string.Format("序列化{0}失败，原因：{1}", obj, ex.Message));
            }
        }

        /// <summary>
        /// 将序列化后的字符串反序列化为对象
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string str)
        {
            T o = default(T);
            // Blank input gives default(T).
            if (string.IsNullOrWhiteSpace(str)) return o;
            try
            {
                BinaryFormatter binFormat = new BinaryFormatter();
                byte[] buf = Convert.FromBase64String(str);
                MemoryStream memStream = new MemoryStream(buf);
                // A payload of another type fails this cast and is rethrown like any other
                // failure.
                o = (T)binFormat.Deserialize(memStream);
                memStream.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("序列化{0}失败，原因：{1}", o, ex.Message));
            }
            return o;
        }
    }
}
