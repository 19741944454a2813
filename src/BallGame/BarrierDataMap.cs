/*
 * Plain data record of a barrier's position, rotation and icon; the constructor takes rotation
 * before icon and copies each value as given.
 */
using UnityEngine;

namespace BallGame
{
    public class BarrierDataMap
    {
        public float posX;
        public float posY;
        public float posZ;
        public BarrierIcon icon;
        public float rotation;

        public BarrierDataMap(float _posX, float _posY,float _posZ, float _rotation, BarrierIcon _icon)
        {
            posX = _posX;
            posY = _posY;
            posZ = _posZ;
            rotation = _rotation;
            icon = _icon;
        }
    }
}
