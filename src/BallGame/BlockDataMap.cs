/*
 * Plain data record of a map object's 2D position, its BallMapObjType and two integer arguments,
 * each copied from the constructor unchanged.
 */
using UnityEngine;

namespace BallGame
{
    public class BlockDataMap
    {
        public float posX;
        public float posY;
        public BallMapObjType ballMapObjType;
        public int arg1;
        public int arg2;
        public BlockDataMap(float _posX, float _posY,  BallMapObjType _type, int _arg1, int _arg2)
        {
            posX = _posX;
            posY = _posY;
            ballMapObjType = _type;
            arg1 = _arg1;
            arg2 = _arg2;
        }
    }
}
