/*
 * Defines the undo/redo command contract and a manager interface that raises events when undo or
 * redo availability changes. StepExcute pops the top item of one stack, runs the action on it, and
 * pushes it onto the other stack. This suits moving a command from an undo stack to a redo stack
 * and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 支持Undo和Redo的命令接口， 子类需实现Excute和Undo步骤。
    /// Excute和Undo不应当依赖于外部的逻辑，需要子类自身具备保证可逆逻辑的一致性。
    /// </summary>
    public interface IUndoCommand
    {
        void Excute();
        void Undo();
    }

    /// <summary>
    /// 提供支持Undo和Redo的命令管理器抽象接口
    /// </summary>
    public interface IUndoCommandManager
    {
        /// <summary>
        /// 监听Undo状态改变事件
        /// </summary>
        event Action<bool> onUndoStateChanged;

        /// <summary>
        /// 监听Redo状态改变事件
        /// </summary>
        event Action<bool> onRedoStateChanged;

        /// <summary>
        /// 记录Undo命令
        /// </summary>
        /// <param name="command"></param>
        void RecordCommand(IUndoCommand command);

        /// <summary>
        /// 撤销一步Undo命令
        /// </summary>
        void Undo();

        /// <summary>
        /// 恢复至一步同上次Undo命令的Redo命令
        /// </summary>
        void Redo();
    }

    public sealed class UndoUtility
    {
        #region PUBLIC
        public static void StepUndo()
        {

        }

        public static void StepRedo()
        {

        }

        public static void StepExcute<T>(Stack<T> source, Stack<T> destination, Action<T> action)
        {
            // An empty source returns without calling the action or touching the destination.
            if (source.Count == 0)
            {
                return;
            }

            var command = source.Pop();
            // If the action throws, the item has already been popped and is not pushed to the
            // destination.
            action(command);

            // The push comes after the action, so the destination gains the item only once the
            // action has completed.
            destination.Push(command);
        }
        #endregion
    }
}
