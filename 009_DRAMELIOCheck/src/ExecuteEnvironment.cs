/*
 * Static setters a host calls before running operators. They store the shared temporary folder on
 * CheckOperator and the static converters kept on GeoObjectValue, FieldNameDictionaryValue and
 * CheckRecord.
 */
using System;
using System.IO;

namespace DRAMELIO.Check
{
    public static class ExecuteEnvironment
    {
        /// <summary>
        /// 设置算子执行临时文件夹
        /// </summary>
        /// <param name="direcotryFullName"></param>
        public static void SetTempDirectory(String direcotryFullName)
        {
            // The folder has to exist at call time. Otherwise DirectoryNotFoundException is thrown
            // and the previous TempDirectory stays.
            if (Directory.Exists(direcotryFullName))
            {
                CheckOperator.TempDirectory = direcotryFullName;
            }
            else
            {
                throw new DirectoryNotFoundException("指定算子执行临时路径" + direcotryFullName + "不存在");
            }
        }
        /// <summary>
        /// 设置GeoObjectValue转换器
        /// </summary>
        /// <param name="converter"></param>
        public static void SetGeoObjectValueConverter(IGeoObjectValueConverter converter)
        {
            // Null is rejected, because this replaces the single static converter stored on
            // GeoObjectValue.
            if (converter == null)
            {
                throw new ArgumentNullException("converter", "方法SetGeoObjectValueConverter的参数converter不能为NULL");
            }
            GeoObjectValue._Converter = converter;
        }

        /// <summary>
        /// 设置FieldPairCollecitonValue转换器
        /// </summary>
        /// <param name="converter"></param>
        public static void SetFieldCollectionConverter(IFieldNameDictionaryValueConverter converter)
        {
            if (converter == null)
            {
                throw new ArgumentNullException("converter", "方法SetFieldCollectionConverter的参数converter不能为NULL");
            }
            FieldNameDictionaryValue._Converter = converter;
        }

        /// <summary>
        /// 设置几何位置转换器
        /// </summary>
        /// <param name="converter"></param>
        public static void SetLocationGeometryConverter(ILocationGeometryConverter converter)
        {            
            // Unlike the two setters above, this one has no null check, so null is stored as
            // given.
            CheckRecord._LocationGeometryConverter = converter;
        }
    }
}
