/*
 * A MonoBehaviour whose Start is empty, so it adds no behavior.
 */
using UnityEngine;
using Framework.Event;
using Framework.Data;

public class LogManager :MonoBehaviour
{
    void Start()
    {

    }
}
