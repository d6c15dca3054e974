using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Check
{
    /// <summary>
    /// 检查队列
    /// </summary>
    public class CheckQueue
    {
        /// <summary>
        /// 队列
        /// </summary>
        private static readonly Queue<CheckInfo> Queue = new Queue<CheckInfo>();

        /// <summary>
        /// 锁对象
        /// </summary>
        private static readonly object ObjLock = new object();

        /// <summary>
        /// 添加指定行到队列中。
        /// </summary>
        /// <param name="checkObject"></param>
        /// <param name="checkRules"></param>
        /// <param name="AllCheckObject"></param>
        public static void Add(CheckObject checkObject, List<CheckRule> checkRules, List<CheckObject> AllCheckObject)
        {
            // The project type and task ID are read from AppInfo when the item is queued, so each
            // item keeps the task that was current when it was added.
            var checkInfo = new CheckInfo(AppInfo.ProjectType, AppInfo.CurTaskId)
            {
                CheckObject = checkObject,
                CheckRules = checkRules,
                AllCheckObject = AllCheckObject
            };
            // Enqueue runs under ObjLock, as GetRow does, so adding is serialized
            // against removing.
            lock (ObjLock)
            {
                Queue.Enqueue(checkInfo);
            }
        }

        /// <summary>
        /// 获取队列中下一个行。
        /// </summary>
        /// <returns>行。如果无行可用返回null。</returns>
        public static CheckInfo GetRow()
        {
            // Stays null when the queue is empty, so callers must handle a null result.
            CheckInfo info = null;
            lock (ObjLock)
            {
                // The count is checked and the item dequeued under the same lock, so two callers
                // taking items cannot both pass the check for the last item.
                if (IsRowAvailable)
                {
                    info = Queue.Dequeue();
                }
                return info;
            }
        }

        /// <summary>
        /// 判定队列中否已有可用行。
        /// </summary>
        public static bool IsRowAvailable => Queue != null && Queue.Count > 0;

        /// <summary>
        /// 重置队列
        /// </summary>
        public static void ResetQueue()
        {
            // Clear runs without ObjLock, unlike GetRow.
            Queue.Clear();
        }
    }
}
