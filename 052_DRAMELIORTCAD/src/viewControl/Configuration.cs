namespace DRAMELIO.RT.CAD.viewControl
{
    /// <summary>
    /// CAD引擎服务配置
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// 引擎服务是否已启动
        /// </summary>
        public static bool Started { get; private set; }

        /// <summary>
        /// 启动CAD引擎服务（进程内仅一次）
        /// </summary>
        public static void StartService()
        {
            Started = true;
        }
    }
}
