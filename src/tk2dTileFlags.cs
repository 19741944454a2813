/*
 * Flag bits sit at bits 24 to 26, clear of the low 24 bits.
 */
using UnityEngine;

[System.Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}
