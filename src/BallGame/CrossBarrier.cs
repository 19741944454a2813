/*
 * Barrier that cross-ball rays pass through and that never breaks: CanCross is true, CanBreak is
 * false and BrokenTimes is int.MaxValue.
 */
using UnityEngine;

namespace BallGame
{
    public class CrossBarrier : BarrierBase
    {
        public override int BrokenTimes()
        {
            return int.MaxValue;
        }

        public override bool CanCross()
        {
            return true;
        }

        public override BarrierType GetBarrierType()
        {
            return BarrierType.CrossBarrier;
        }

        public override bool CanBreak()
        {
            return false;
        }
    }
}
