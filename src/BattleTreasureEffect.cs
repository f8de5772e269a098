/*
 * Plays a treasure-open effect that is driven by a frame counter rather than by time. SetPos
 * stores the zoom scale, and Activate reads that scale, so SetPos has to be called first. Activate
 * hides the two glow meshes at indices 2 and 3 by zeroing their alpha. Each Update call then
 * advances one step: it plays three sounds, fades the glow in, scrolls the glow texture and sets
 * killRequest at step 59.
 */
using UnityEngine;

public class BattleTreasureEffect : AnimEffectBase
{
    private const int LIGHT_INDEX = 2;
    private const float scroll_speed = 0.0005f;

    public SkinnedMeshRenderer[] m_SkinMeshRenderer;
    public MeshRenderer m_MeshRenderer;

    float m_scale;

    int	m_StateCnt;

    public override void Activate()
    {
        m_StateCnt = 0;
        m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.color = new Color(1, 1, 1, 0);
        m_SkinMeshRenderer[3].renderer.material.color = new Color(1, 1, 1, 0);

        gameObject.transform.localScale = new Vector3(1, 1, 1);
        // Lifts the object by 48 units times the stored zoom, so a zoom of 0.5 raises it by 24.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 48 * m_scale, gameObject.transform.localPosition.z);
    }

    public void SetPos(Vector3 pos, float zoom_scale)
    {
        gameObject.transform.position = pos;
        m_scale = zoom_scale;
    }

    void Update()
    {
        if (killRequest == true)
        {
            return;
        }

        // Steps count Update calls, not seconds, so the timing of the sounds follows the frame
        // rate.
        if (m_StateCnt == 3)
        {
            SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_EFF_TREASURE_OPEN, 1, 1);
        }
        else if (m_StateCnt == 25)
        {
            SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_EFF_TREASURE_SCROLL, 1, 1);
        }
        else if (m_StateCnt == 29)
        {
            SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_EFF_TREASURE_FLOWER, 1, 1);
        }

        if (m_StateCnt >= 29 && m_StateCnt <= 33)
        {
             //发光
            m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.color = new Color(1, 1, 1, (m_StateCnt-29) * 0.2f);
            m_SkinMeshRenderer[3].renderer.material.color = new Color(1, 1, 1, (m_StateCnt - 29) * 0.2f);
        }
        if (m_StateCnt >= 30 && m_StateCnt <= 90)
        {
            //scroll
            m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.mainTextureOffset = new Vector2(m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.mainTextureOffset.x - (m_StateCnt - 29) * scroll_speed, 0);
            m_SkinMeshRenderer[3].renderer.material.mainTextureOffset = new Vector2(m_SkinMeshRenderer[3].renderer.material.mainTextureOffset.x - (m_StateCnt - 29) * scroll_speed, 0);
        }

        //終了
        if (m_StateCnt >= 59)
        {
            // This is set after step 59 has done its work, so the next Update returns at the top.
            killRequest = true;
        }

        m_StateCnt++;
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
