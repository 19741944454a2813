/*
 * Barrier that stops cross-ball rays and is never broken: CanCross and CanBreak are false and
 * BrokenTimes is int.MaxValue.
 */
using UnityEngine;

namespace BallGame
{
    public class IronBarrier : BarrierBase
    {
        public override int BrokenTimes()
        {
            return int.MaxValue;
        }

        public override bool CanCross()
        {
            return false;
        }

        public override BarrierType GetBarrierType()
        {
            return BarrierType.IronBarrier;
        }

        public override bool CanBreak()
        {
            return false;
        }
    }
}
