/*
 * Keeps undo and redo histories as two stacks of commands. RecordCommand pushes onto the undo
 * list, dropping the oldest entry beyond the cap, and clears redo. Undo and Redo run the newest
 * command of their list and move it to the other list. After each change the two events report
 * whether each list is non-empty, redo first, and unused assets are unloaded.
 */
using System;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 撤销命令管理器
    /// </summary>
    public class UndoCommandManager : Singleton<UndoCommandManager>, IUndoCommandManager
    {
        #region Member Fields

        private List<IUndoCommand> _undoList = new List<IUndoCommand>();
        private List<IUndoCommand> _redoList = new List<IUndoCommand>();
        /// <summary>
        /// Any value other than -1 caps the undo list; the constructor sets 10.
        /// </summary>
        private int _undoCount = -1; //小于零表示不限制数量，否则限制撤销队列的容量

        /// <summary>
        /// 撤销状态已经发生改变时
        /// </summary>
        public event Action<bool> onUndoStateChanged;

        /// <summary>
        /// 重做状态已经发生改变时
        /// </summary>
        public event Action<bool> onRedoStateChanged;

        #endregion

        #region Public Methods

        public UndoCommandManager()
        {
            _undoCount = 10;
        }

        /// <summary>
        /// 清空命令队列
        /// </summary>
        public void Clear()
        {
            _undoList.Clear();
            _redoList.Clear();

            if (onRedoStateChanged != null)
                onRedoStateChanged(_redoList.Count > 0);
            if (onUndoStateChanged != null)
                onUndoStateChanged(_undoList.Count > 0);

            // Also frees assets no longer referenced, such as those held by the cleared commands.
            UnityEngine.Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 记录命令
        /// </summary>
        /// <param name="command">命令</param>
        public void RecordCommand(IUndoCommand command)
        {
            if (command == null)
                return;

            if (_undoCount != -1)
            {
                // With the cap of 10 and ten commands stored, recording an eleventh removes the
                // oldest first, so at most ten remain.
                if (_undoList.Count >= _undoCount)
                {
                    _undoList.RemoveAt(0);
                    UnityEngine.Resources.UnloadUnusedAssets();
                    GC.Collect();
                }
            }

            _undoList.Add(command);
            // A newly recorded command makes the redo history invalid, so it is emptied.
            _redoList.Clear();

            if (onRedoStateChanged != null)
                onRedoStateChanged(_redoList.Count > 0);
            if (onUndoStateChanged != null)
                onUndoStateChanged(_undoList.Count > 0);
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public void Undo()
        {
            if (_undoList.Count < 1)
            {
                return;
            }

            IUndoCommand cmd = _undoList[_undoList.Count - 1];
            if (cmd == null)
            {
                return;
            }

            // The command runs before the lists change, so if it throws, both lists stay as they
            // were.
            cmd.Undo();

            // The last entry itself is taken out, even if the same command was recorded twice.
            _undoList.RemoveAt(_undoList.Count - 1);
            _redoList.Add(cmd);

            if (onRedoStateChanged != null)
                onRedoStateChanged(_redoList.Count > 0);
            if (onUndoStateChanged != null)
                onUndoStateChanged(_undoList.Count > 0);

            UnityEngine.Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 重做
        /// </summary>
        public void Redo()
        {
            if (_redoList.Count < 1)
            {
                return;
            }

            IUndoCommand cmd = _redoList[_redoList.Count - 1];
            if (cmd == null)
            {
                return;
            }

            // Same order as Undo: the command runs first, then moves to the undo list.
            cmd.Excute();

            _redoList.RemoveAt(_redoList.Count - 1);
            _undoList.Add(cmd);

            if (onRedoStateChanged != null)
                onRedoStateChanged(_redoList.Count > 0);
            if (onUndoStateChanged != null)
                onUndoStateChanged(_undoList.Count > 0);

            UnityEngine.Resources.UnloadUnusedAssets();
        }

        #endregion
    }
}
