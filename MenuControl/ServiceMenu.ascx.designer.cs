#pragma warning disable 1591

/// <summary>
/// MenuControl_ServiceMenu 的类。
/// </summary>
public partial class MenuControl_ServiceMenu
{
    
    /// <summary>
    /// Menu1 控件。
    /// </summary>
    /// <remarks>
    /// 自动生成的字段。
    /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    /// </remarks>
    protected global::EO.Web.Menu Menu1;
}

#pragma warning restore 1591
