namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 错漏定位几何转换器接口
    /// </summary>
    public interface ILocationGeometryConverter
    {
        /// <summary>
        /// 由存储格式(如WKB)转换为几何对象
        /// </summary>
        Object ConvertFrom(Object targetObj);

        /// <summary>
        /// 由几何对象转换为存储格式(如WKB)
        /// </summary>
        Object ConvertTo(Object sourceObj);
    }
}
