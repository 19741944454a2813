// Stand-in for tk2d (2D Toolkit): the type tk2dSpriteCollectionData, named by src/tk2dRuntime.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
