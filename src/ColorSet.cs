/**
	@file	ColorSet.cs
	@brief	誕生時と消滅時の色の組
*/

using UnityEngine;
using System;

/// <summary>
/// Colour at birth and at death of a particle. As with RangeF, GetLerp runs from birth at rate 0
/// to dead at rate 1, and GetReverseLerp the other way, so a life rate running from 1 down to 0
/// gives birth first.
/// </summary>
[Serializable]
public sealed class ColorSet {
    public Color		birth	= Color.white;
    public Color		dead	= Color.white;

    public Color GetLerp(float rate) {
        return ((dead - birth) * rate) + birth;
    }

    public Color GetReverseLerp(float rate) {
        return ((birth - dead) * rate) + dead;
    }
}
