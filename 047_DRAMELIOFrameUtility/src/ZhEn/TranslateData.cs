namespace DRAMELIO.Frame.Utility.ZhEn
{
    /// <summary>
    /// 中英文对照项
    /// </summary>
    public class TranslateData
    {
        /// <summary>
        /// 英文（小写）
        /// </summary>
        public string En { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string Zh { get; set; }
    }
}
