/*
 * Barrier that blocks cross-ball rays and breaks after BallGameDefine.StoneBarrierBreakTimes Break
 * calls; CanBreak being true lets crosses report it.
 */
using UnityEngine;

namespace BallGame
{
    public class StoneBarrier : BarrierBase
    {
        public override int BrokenTimes()
        {
            return BallGameDefine.StoneBarrierBreakTimes;
        }

        public override bool CanCross()
        {
            return false;
        }

        public override BarrierType GetBarrierType()
        {
            return BarrierType.StoneBarrier;
        }

        public override bool CanBreak()
        {
            return true;
        }
    }
}
