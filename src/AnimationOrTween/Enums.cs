/*
 * Enumerations that steer animation playback: Direction gives the play direction as a signed
 * value, while EnableCondition and DisableCondition choose whether the GameObject is activated
 * before playing and deactivated after finishing.
 */
using UnityEngine;

namespace AnimationOrTween
{
    // 动画执行的方向
    public enum Direction
    {
        /// <summary>
        /// Reverse and Forward use the same values, -1 and 1, as DisableAfterReverse and
        /// DisableAfterForward.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    // 通过ActiveAnimation处理Animation时激活和不激活GameObject的方式
    public enum EnableCondition
    {
        DoNothing = 0, // 执行动画前不检查GameObject是否激活

        EnableThenPlay = 1, // 若GameObject未激活，执行动画前激活GameObject

        IgnoreDisabledState = 2, // 执行动画，无论GameObject是否激活
    }

    // 通过ActiveAnimation处理Animation结束后是否激活GameObject
    public enum DisableCondition
    {
        /// <summary>
        /// 反向动画执行后关闭GameObject
        /// </summary>
        DisableAfterReverse = -1,

        /// <summary>
        /// 动画执行后保持GameObject为激活状态
        /// </summary>
        DoNotDisable = 0,

        /// <summary>
        /// 正向动画执行后关闭GameObject
        /// </summary>
        DisableAfterForward = 1,
    }
}
