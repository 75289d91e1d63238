/*
 * Gives view models a PropertyChanged event and an onPropertyChanged method that raises it for one
 * property name; called with no argument, CallerMemberName fills in the calling member's name.
 */
namespace 文字转语音.Common
{
    /// <summary>
    /// ViewModel基类，用于触发通知UI更改属性状态。
    /// </summary>
    public class ViewModelBase : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 在属性更改时需要提醒UI 或 命令结束时通知UI，属性发生更改时触发此事件。
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性更改，修改页面UI。
        /// </summary>
        /// <param name="propName"></param>
        public void onPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propName = "")
        {
            // The null-conditional call does nothing when no handler is subscribed, instead of
            // throwing a NullReferenceException.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
    }
}
