namespace DRAMELIO.Check
{
    /// <summary>
    /// 错漏描述构建工具接口(算子通过SetFaultDescriptionBuildTool获得)
    /// </summary>
    public interface IFaultDescriptionBuildTool
    {
    }
}
