namespace 文字转语音.Common
{
    /// <summary>
    /// 主窗口的ViewModel。
    /// </summary>
    public class CommonViewModel : ViewModelBase
    {
    }
}
