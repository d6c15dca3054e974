using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace DRAMELIO.Frame.Utility.Base
{
    /// <summary>
    /// Static helpers for copying objects, converting Unix-second timestamps and forcing a garbage
    /// collection.
    /// </summary>
    public static class Other
    {
        //深拷贝拷贝
        public static T DeepCopy<T>(T obj)
        {
            //如果是字符串或值类型则直接返回
            if (obj is string || obj == null || obj.GetType().IsValueType) return obj;

            // Arrays are cloned first. Only rank-1 arrays then get each element copied deeply;
            // higher-rank arrays share element references with the source.
            if (obj is Array array)
            {
                var copy = (Array)array.Clone();
                if (array.Rank == 1)
                    for (var i = array.GetLowerBound(0); i <= array.GetUpperBound(0); i++)
                        copy.SetValue(DeepCopy(array.GetValue(i)), i);
                return (T)(object)copy;
            }

            // A type with a parameterless constructor runs it, so its side effects happen; any
            // other type is created without running a constructor.
            var target = obj.GetType().GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(obj.GetType())
                : FormatterServices.GetUninitializedObject(obj.GetType());
            var fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            foreach (var field in fields)
            {
                // A field that cannot be read or set is skipped silently and keeps its constructed
                // value.
                try
                {
                    field.SetValue(target, DeepCopy(field.GetValue(obj)));
                }
                catch { }
            }
            return (T)target;
        }

        /// <summary>
        /// 获取秒级时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            // Whole seconds since the Unix epoch, e.g. 90.7 s elapsed gives "90".
            return ((int)ts.TotalSeconds).ToString();
        }
        /// <summary>
        /// 秒级时间戳转DateTime
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime ConvertStringToDateTime(string timeStamp)
        {
            double.TryParse(timeStamp, out var timestamp);
            // The base is the epoch plus eight hours, so the result is UTC+8 wall time. Text that
            // does not parse counts as 0 seconds; "3600" gives 09:00.
            return new DateTime(1970, 1, 1, 8, 0, 0).AddSeconds(timestamp);
        }

        /// <summary>
        /// 强制垃圾回收
        /// </summary>
        public static void GCCollect()
        {
            GC.Collect();
            // Blocks until the finalizers queued by this collection have run.
            GC.WaitForPendingFinalizers();
        }
    }
}
