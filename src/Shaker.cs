/*
 * Shakes a GameObject's local position around where it stood when the shake began, for a set time,
 * then puts it back. Static Activate helpers find or add the component and start it. Activate
 * stores the parameters and resets the counters. Update then advances a timer, waits out any delay
 * and calls CalcShake each frame to pick a new target near the opposite side, with random spread
 * in angle and size, shrinking as an attenuation weight is multiplied down. With m_autoKill set,
 * the component removes itself when finished.
 */
using System;
using UnityEngine;

public class Shaker : MonoBehaviour
{
    public enum eDirection
    {
        OmniDirection = 0,
        Vertical = 1,
        Horizontal = 2
    }

    /// <summary>
    /// True while a shake or its delay is running; Update does nothing while it is false.
    /// </summary>
    public bool isActive { get; set; }
    public eDirection m_shakeDirection;
    public float m_amplitude = 3f;
    public float m_shakeTime = 0.2f;
	/// <summary>
	/// Multiplies the per-frame target weight. At 1 every swing is full; at 0.5 the weights run 1,
	/// 0.5, 0.25 and so on.
	/// </summary>
	public float m_attenuationRate = 1.0f;
	/// <summary>
	/// Spread of the swing size: with an amplitude of 3 and a rate of 0.3, each swing is random
	/// between 2.1 and 3.9.
	/// </summary>
	public float m_scatteringRate = 0.3f;
    public bool m_autoKill = false;

    private Vector3 m_ShakePos;
    private Vector3 m_ShakePosPrev;
    /// <summary>
    /// Rest position, captured when a shake starts from idle and restored when it ends.
    /// </summary>
    private Vector3 m_originalPos;

    /// <summary>
    /// Counts swings; its parity picks the side for vertical and horizontal shakes.
    /// </summary>
    private int m_swing = 0;			
	private float m_shakeRad = 0f;
	/// <summary>
	/// Elapsed shake time. It starts at minus the delay, so a negative value means the shake is
	/// still waiting.
	/// </summary>
	private float m_shakeTimeCnt = 0f;			
	private float m_currentAmplitude = 0f;
	private float m_currentAttenuationRate = 0f;
	private float m_delay = 0f;					

	private Transform m_transform;

    /// <summary>
    /// Reuses an existing Shaker on go or adds one.
    /// </summary>
    public static Shaker RegistObject(GameObject go)
    {
        Shaker shaker = go.GetComponent<Shaker>();
        if (shaker == null)
        {
            shaker = go.AddComponent<Shaker>();
        }
        return shaker;
    }

    public static Shaker Activate(GameObject go, bool autoKill)
    {
        Shaker shaker = RegistObject(go);
        shaker.m_autoKill = autoKill;
        shaker.Activate();
        return shaker;
    }

    public static Shaker Activate(GameObject go, bool autoKill, float time, float amplitude)
    {
        return Activate(go, autoKill, eDirection.OmniDirection, time, amplitude, 1.0f, 0);
    }

    public static Shaker Activate(GameObject go, bool autoKill, float time, float amplitude, float attenuation)
    {
        return Activate(go, autoKill, eDirection.OmniDirection, time, amplitude, attenuation, 0f);
    }

    public static Shaker Activate(GameObject go, bool autoKill, float time, float amplitude, float attenuation, float delay)
    {
        return Activate(go, autoKill, eDirection.OmniDirection, time, amplitude, attenuation, delay);
    }

    /// <summary>
    /// Returns null without adding a component if go is inactive in its hierarchy; the two-argument
    /// overload above has no such check.
    /// </summary>
    public static Shaker Activate(GameObject go, bool autoKill, eDirection type, float time, float amplitude, float attenuation, float delay)
    {
        if (!go.activeInHierarchy)
        {
            return null;
        }
        Shaker shaker = RegistObject(go);
        shaker.m_autoKill = autoKill;
        shaker.Activate(type, time, amplitude, attenuation, delay);
        return shaker;
    }

    private void Awake()
    {
        this.m_transform = this.transform;

    }


    void Update()
    {
        if (this.isActive)
        {
            this.m_shakeTimeCnt = this.m_shakeTimeCnt + Time.deltaTime;
            if (this.m_shakeTimeCnt < 0f)
            {
				return;
            }
            // t stays 1.0, so the move uses the full step from m_ShakePosPrev to m_ShakePos.
            float t = 1.0f;
            // Example: with a time of 0.2 and a delay of 0.5, the counter starts at -0.5, motion
            // begins after 0.5 s, and the object snaps back once the counter passes 0.2, about 0.7
            // s after Activate.
            if (this.m_shakeTimeCnt > this.m_shakeTime)
            {
                this.isActive = false;
                this.m_transform.localPosition = this.m_originalPos;

                if (this.m_autoKill)
                {
                    // Destroys only this component; the GameObject stays.
                    UnityEngine.Object.Destroy(this);
                }
                return;
            }
            this.CalcShake();
            this.m_swing++;
            Vector3 position = MathFunc.Lerp(ref this.m_ShakePosPrev, ref this.m_ShakePos, t);
			this.m_transform.localPosition =position;
        }
    }

	/// <summary>
	/// Remaining seconds, which includes any unexpired delay because the counter is negative then;
	/// returns 0 when idle.
	/// </summary>
	public float GetLestShakeCnt()
	{
		if( this.isActive )
		{
			return this.m_shakeTime - this.m_shakeTimeCnt;
		}
		return 0f;
	}


    /// <summary>
    /// Uses the inspector fields; this path always sets m_delay to 0.
    /// </summary>
    public void Activate()
    {
        this.Activate(this.m_shakeDirection, this.m_shakeTime, this.m_amplitude , this.m_attenuationRate);
    }


    public void Activate(eDirection dir, float time, float amplitude, float attenuation)
    {
        this.Activate(dir, time, amplitude, attenuation, 0f);
    }


    /// <summary>
    /// Calling this during a shake keeps the first rest position, because m_originalPos is only
    /// captured while idle.
    /// </summary>
    public void Activate(eDirection dir, float time, float amplitude, float attenuation, float delay)
    {

        this.m_shakeDirection = dir;
        this.m_amplitude = amplitude;
        this.m_attenuationRate = attenuation;
        this.m_shakeTime = time;

        this.m_delay = delay;
		this.m_shakeTimeCnt = 0f - this.m_delay;



		this.m_swing = 0;			
		// The weight starts at 1, so the first target is reached in full.
		this.m_currentAttenuationRate = 1;

        this.m_transform = this.transform;



        if ( !this.isActive )
        {
            this.m_originalPos = this.m_transform.localPosition;
        }
        this.isActive = true;
    }

    protected void CalcShake()
    {
        float num;
        switch (this.m_shakeDirection)
        {
            case eDirection.Vertical:
                {
                    // Vertical alternates a base angle of π/2 and -π/2, horizontal alternates π
                    // and 0, and omni starts from the last chosen angle.
                    if (this.m_swing % 2 == 0)
                    {
                        num = 1.57079637f;
                    }
                    else
                    {
                        num = -1.57079637f;
                    }
                    break;
                }
            case eDirection.Horizontal:
                {
                    if (this.m_swing % 2 == 0)
                    {
                        num = 3.14159274f;
                    }
                    else
                    {
                        num = 0f;
                    }
                    break;
                }
            default:
                {
                    num = this.m_shakeRad;
                    break;
                }
        }
        this.m_currentAmplitude = Mathf.Lerp(this.m_amplitude * (1 - this.m_scatteringRate), this.m_amplitude * (1 + this.m_scatteringRate), UnityEngine.Random.value);
        // The new angle is drawn between 0.8π and 1.2π past the base, roughly the opposite side,
        // which gives a back-and-forth jitter.
        num = Helper.GetFRandom(num + 2.51327419f, num + 3.76991129f);
        this.m_ShakePos = new Vector3(Mathf.Cos(num), Mathf.Sin(num), 0f);
        // The XY offset is turned about the up axis by the object's world Y rotation, scaled by
        // the swing size and added to the rest position.
        Quaternion rotation = Quaternion.AngleAxis(this.m_transform.eulerAngles.y, Vector3.up);
        this.m_ShakePos = rotation * this.m_ShakePos * this.m_currentAmplitude;
        this.m_ShakePos += this.m_originalPos;
        this.m_ShakePosPrev = this.m_transform.localPosition;
        // If the next frame would pass m_shakeTime, the target becomes the rest position, so the
        // shake ends there.
        if (this.m_shakeTime < this.m_shakeTimeCnt + Time.deltaTime)
        {
            this.m_ShakePos = this.m_originalPos;
        }
        else
        {
            // The shrinking weight pulls the target toward the current position, so later swings
            // get smaller.
            this.m_ShakePos = MathFunc.Lerp(ref this.m_ShakePosPrev, ref this.m_ShakePos, this.m_currentAttenuationRate);
        }
        // Subtracts one full turn to keep the stored angle near the 0 to 2π range.
        if (num > 6.28318548f)
        {
            num -= 6.28318548f;
        }
        this.m_shakeRad = num;
        this.m_currentAttenuationRate *= this.m_attenuationRate;
    }
}
