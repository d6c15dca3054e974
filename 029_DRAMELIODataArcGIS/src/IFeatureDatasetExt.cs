/*
 * Creates a topology inside a feature dataset, either at the dataset's default cluster tolerance
 * or at a given one. Each overload takes an exclusive schema lock before creating and returns the
 * lock to shared in a finally block, so the dataset is downgraded even when creation fails.
 */
using ESRI.ArcGIS.Geodatabase;
using System;

namespace DRAMELIO.Data.ArcGIS
{
    public static class IFeatureDatasetExt
    {
        /// <summary>
        /// 创建拓扑
        /// </summary>
        /// <param name="ifDataset">矢量数据集</param>
        /// <param name="topologyName">要创建的拓扑名称</param>
        /// <returns>创建好的拓扑</returns>
        public static ITopology CreateTopology(this IFeatureDataset ifDataset, string topologyName)
        {
            var dSlock = (ISchemaLock)ifDataset;
            try
            {
                //进行独占的schema lock
                dSlock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

                //创建拓扑
                ITopologyContainer2 topCont = (ITopologyContainer2)ifDataset;
                // -1 leaves the number of generated errors unlimited, and the empty string uses
                // the default configuration keyword.
                var top = topCont.CreateTopology
                    (topologyName, topCont.DefaultClusterTolerance, -1, "");
                return top;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only COM errors are rewrapped, with error code and message; this overload also
                // puts the stack trace into the text, and other exceptions propagate unchanged.
                throw new Exception(string.Format("创建拓扑失败。错误码：{0},错误信息：{1}, 路径:{2}", ex.ErrorCode, ex.Message, ex.StackTrace), ex);
            }
            finally
            {
                dSlock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }

        public static ITopology CreateTopology(this IFeatureDataset ifDataset, string topologyName, double tolerance)
        {
            var dSlock = (ISchemaLock)ifDataset;
            try
            {
                //进行独占的schema lock
                dSlock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

                //创建拓扑
                ITopologyContainer2 topCont = (ITopologyContainer2)ifDataset;
                // The caller's tolerance replaces the dataset's default cluster tolerance;
                // otherwise this matches the first overload.
                var top = topCont.CreateTopology
                    (topologyName, tolerance, -1, "");
                return top;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                throw new Exception(string.Format("创建拓扑失败。错误码：{0},错误信息：{1}", ex.ErrorCode, ex.Message), ex);
            }
            finally
            {
                dSlock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }
    }
}
