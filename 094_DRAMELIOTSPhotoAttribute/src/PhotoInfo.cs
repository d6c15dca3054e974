using System;

namespace DRAMELIO.TS.PhotoAttribute
{
    /// <summary>
    /// Holds what is parsed from one photo's name and EXIF data. Remark gathers the problems as
    /// ";"-separated text, and an empty Remark means the photo passed.
    /// </summary>
    internal class PhotoInfo
    {
        /// <summary>
        /// Full path on disk. It is used to name the other file when a duplicate is reported.
        /// </summary>
        public string FilePath { get;set; }
        /// <summary>
        /// 照片文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 图层名
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 要素序列号
        /// </summary>
        public string FeatureId { get; set; }

        /// <summary>
        /// 顺序码
        /// </summary>
        public string SerialNum { get; set; }

        /// <summary>
        /// 拍摄位置经度
        /// </summary>
        public double Longitude { get;set; }

        /// <summary>
        /// 拍摄位置纬度
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 方位角
        /// </summary>
        public double Direction { get; set; }

        /// <summary>
        /// 拍摄时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 错误信息备注
        /// </summary>
        public string Remark { get; set; }
    }
}
