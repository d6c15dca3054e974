/*
 * Bundles a default database string with a list of layer infos for a layer-selection event; both
 * are set once in the constructor.
 */
using System;
using System.Collections.Generic;
using DRAMELIO.Frame.Scheme.Select;

namespace DRAMELIO.Frame.Scheme.Args
{
    /// <summary>
    /// 图层选择事件参数
    /// </summary>
    public class LayerSelectedEventArgs : EventArgs
    {
        public LayerSelectedEventArgs(string defaultDb, List<LayerInfo> layerInfos)
        {
            // The caller's list is stored, not copied.
            LayerInfos = layerInfos;
            DefaultDb = defaultDb;
        }

        /// <summary>
        /// 默认数据库
        /// </summary>
        public string DefaultDb { get; }

        /// <summary>
        /// 图层信息集合
        /// </summary>
        public List<LayerInfo> LayerInfos { get; }
    }
}
