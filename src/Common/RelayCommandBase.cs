using System;
using System.Windows.Input;

namespace 文字转语音.Common
{
    /// <summary>
    /// ICommand自定义对象。
    /// </summary>
    public class RelayCommandBase : ICommand
    {
        /// <summary>
        /// 暴露事件。
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 判断该命令能否执行的自定义过程。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // With no DoCanExcute set this returns true, so a command built without a condition
            // can always run.
            return DoCanExcute?.Invoke(parameter) ?? true;
        }

        /// <summary>
        /// 执行命令的过程。
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // Does nothing when DoExcute is unset, and does not check CanExecute first, so a
            // direct call runs regardless.
            DoExcute?.Invoke(parameter);
        }

        /// <summary>
        /// 执行命令时做什么。
        /// </summary>
        public Action<object> DoExcute { get; set; }
        /// <summary>
        /// 判断该命令能否执行的自定义条件。
        /// </summary>
        public Func<object, bool> DoCanExcute { get; set; }

    }
}
