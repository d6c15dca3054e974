/*
 * Keeps an undo and a redo history of Command objects in two stacks. SetCommad records a command
 * that has already been applied, and discards the redo history after calling clear on each entry.
 * UndoStack moves the top command from undo to redo and calls its undo; RedoStack moves it back
 * and calls execute. Every change raises ChangeStack.
 */
using System.Collections.Generic;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.RT.CAD
{
    /// <summary>
    /// 命令调用类
    /// </summary>
    public class InvokerCommad
    {
        public delegate void InvokerUpdateStack();
        public event InvokerUpdateStack ChangeStack;
        /// <summary>
        /// The event is raised only when there is a subscriber.
        /// </summary>
        protected virtual void OnNumChanged()
        {
            if (ChangeStack != null)
            {
                ChangeStack();
            }
        }
        /// <summary>
        /// 当前操作
        /// </summary>
        /// <param name="_com"></param>
        public void SetCommad(Command _com)
        {
            // The command is recorded, not executed; execute runs only on a redo.
            undoStack.Push(_com);
            // A new command ends the redo history, and each discarded command gets clear before it
            // is dropped.
            foreach (Command com in redoStack) com.clear();
            redoStack.Clear();
            OnNumChanged();
        }
        /// <summary>
        /// 撤销命令容器
        /// </summary>
        public System.Collections.Generic.Stack<Command> undoStack = new Stack<Command>();
        /// <summary>
        /// 重做命令容器
        /// </summary>
        public Stack<Command> redoStack = new Stack<Command>();
        /// <summary>
        /// 撤销事件
        /// </summary>
        public void UndoStack()
        {
            // An empty stack shows a warning and returns, leaving both stacks unchanged.
            if(undoStack.Count == 0)
            {
                XtraMessageBoxEx.ShowWarning("无可撤销动作！");
                return;
            }
            Command _com = undoStack.Pop();
            _com.undo();

            redoStack.Push(_com);
            OnNumChanged();
        }
        /// <summary>
        /// 重做事件
        /// </summary>
        public void RedoStack()
        {
            if(redoStack.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("无可执行动作！");
                return;
            }
            Command _com = redoStack.Pop();
            _com.execute();
            undoStack.Push(_com);
            OnNumChanged();
        }
        /// <summary>
        /// Calls clear on every command in both stacks, then empties them. Any exception is
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (Command com in undoStack)
                {
                    com.clear();
                }
                undoStack.Clear();
                foreach (Command com in redoStack)
                {
                    com.clear();
                }
                redoStack.Clear();
            }
            catch
            {

            }
        }
    }
}
