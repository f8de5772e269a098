/*
 * Keeps one shared frame count that callers advance with UpdateCounter and read with
 * GetFrameCount.
 */
using System;

public static class AnimationFrameCounter
{ 
    private static System.UInt32 m_FrameCounter = 0;

    public static void UpdateCounter()
    {
        ++m_FrameCounter;
    }

    public static System.UInt32 GetFrameCount()
    {
        return m_FrameCounter;
    }
}
