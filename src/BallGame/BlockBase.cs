/*
 * Base for non-ball board objects: reports ObjectType.Block and a BlockType.
 */
using UnityEngine;

namespace BallGame
{
    public abstract class BlockBase : BallObjectBase
    {
        public override ObjectType GetObjectType()
        {
            return ObjectType.Block;
        }
        public abstract BlockType GetBlockType();
    }
}
