/*
 * Event data that carries an opened CheckTask together with a MouseEventArgs; both are set once in
 * the constructor and are read-only afterwards.
 */
using System;
using System.Windows.Forms;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Base.EventArgs {
    public class TaskOpenedEventArgs : System.EventArgs {

        public TaskOpenedEventArgs(CheckTask checkTask, MouseEventArgs mouseInfo) {
            CheckTask = checkTask;
            MouseInfo = mouseInfo;
        }

        public CheckTask CheckTask { get; }

        public MouseEventArgs MouseInfo { get; }
    }
}
