/*
 * Flags stored in bits 24 to 26, combined with bitwise OR; None is zero.
 */
using System;
[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 1 << 24,
    FlipY = 1 << 25,
    Rot90 = 1 << 26
};
