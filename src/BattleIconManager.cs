/*
 * Keeps four icon GameObjects per unit (low, general, hi and font) in parallel lists that share an
 * index, with each unit's userID at the same index in m_IDList. Add registers a unit and sets up
 * each component, passing text widths measured by the font icon on to the hi icon. Later calls
 * find the objects by userID and forward to the matching component, doing nothing or returning
 * null or false when the ID is not registered. SetAtlasArray must be called before Add, and Setup
 * or Delete destroys and clears everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleIconManager : MonoBehaviour
{
    /// <summary>
    /// These values match the slot order of the obj array passed to Add: 0 low, 1 general, 2 hi, 3
    /// font.
    /// </summary>
    public enum eAtlasType
    {
        low,
        general,
        hi,
        font
    }

    private UIAtlas[] m_atlasArray;

    /// <summary>
    /// All five lists grow together in Add and are cleared together in Delete, so one index refers
    /// to one unit in each list.
    /// </summary>
    private List<int> m_IDList = new List<int>();
    private List<GameObject> m_LowList = new List<GameObject>();
    private List<GameObject> m_GeneList = new List<GameObject>();
    private List<GameObject> m_HiList = new List<GameObject>();
    private List<GameObject> m_FontList = new List<GameObject>();

    public void Setup()
    {
        Delete();
    }

    public void SetAtlasArray(UIAtlas[] atlas)
    {
        m_atlasArray = atlas;
    }

    //生成
    public void Add(BattleUnit unit ,GameObject[] obj)
    {
        m_IDList.Add(unit.userID);
        m_LowList.Add(obj[0]);
        m_GeneList.Add(obj[1]);
        m_HiList.Add(obj[2]);
        m_FontList.Add(obj[3]);

        //低アイコン設定
        BattleIconLow lowObj = obj[0].GetComponent<BattleIconLow>();
        lowObj.SetUp(unit);


        //一般アイコン設定
        BattleIconGene geneObj = obj[1].GetComponent<BattleIconGene>();
        CardParam.Element f_target = CardParam.Get((CardParam.eID)unit.unitID);
        // Reads m_atlasArray[0], so SetAtlasArray must already have run.
        geneObj.SetUp(m_atlasArray, m_atlasArray[0].texture.name ,unit.userID);

        //[細]アイコンの設定
        BattleIconFont altObj = obj[3].GetComponent<BattleIconFont>();
        // The font icon measures the rendered name and message, and the hi icon sizes its plate
        // and window from those widths, so the hi icon is set up last.
        float name_width = altObj.SetName(unit.userName, unit.userID);
        float mes_width = altObj.SetMessage(string.Empty);


        //[粗]アイコン設定
        BattleIconHi hiObj = obj[2].GetComponent<BattleIconHi>();
        hiObj.SetUp(unit, name_width, mes_width);
    }

    //削除
    public void Delete()
    {

        m_IDList.Clear();

        foreach (GameObject obj in m_LowList)
        {
            Destroy(obj);
        }
        m_LowList.Clear();


        foreach (GameObject obj in m_GeneList)
        {
            Destroy(obj);
        }
        m_GeneList.Clear();

        foreach (GameObject obj in m_HiList)
        {
            Destroy(obj);
        }
        m_HiList.Clear();

        foreach (GameObject obj in m_FontList)
        {
            Destroy(obj);
        }
        m_FontList.Clear();
    }

    //オブジェクトの取得
    public GameObject GetObject(int userID , eAtlasType type)
    {
        // Linear search; the first matching entry wins, and IndexOf returns the same first
        // position.
        int index = -1;
        foreach(int obj in m_IDList)
        {
            if(obj == userID)
            {
                index = m_IDList.IndexOf(obj);
                break;
            }
        }

        if(index == -1)
        {
            return null;
        }

        GameObject tarObj = null;

        switch (type)
        {
            case eAtlasType.low:
                // ToArray copies the list on each lookup, and the index is valid because the lists
                // run in parallel.
                tarObj = m_LowList.ToArray()[index];
                break;
            case eAtlasType.general:
                tarObj = m_GeneList.ToArray()[index];
                break;
            case eAtlasType.hi:
                tarObj = m_HiList.ToArray()[index];
                break;
            case eAtlasType.font:
                tarObj = m_FontList.ToArray()[index];
                break;
        }

        return tarObj;
    }

    //ＵＩの位置設定
    public bool SetPos(BattleUnit unit, float x_offset=0)
    {
        GameObject tarObjLow = GetObject(unit.userID, eAtlasType.low);
        GameObject tarObjGen = GetObject(unit.userID, eAtlasType.general);
        GameObject tarObjHi = GetObject(unit.userID, eAtlasType.hi);
        GameObject tarObjFont = GetObject(unit.userID, eAtlasType.font);

        //なかった
        if (tarObjLow == null)
        {
            return false;
        }

        tarObjLow.SetActive(true);
        tarObjGen.SetActive(true);
        tarObjHi.SetActive(true);
        tarObjFont.SetActive(true);

        // Icon position is the unit's local position plus its root's local position, shifted 28 up
        // and by x_offset. All four icons get the same point so they stack.
        Vector3 vec = new Vector3(unit.gameObject.transform.localPosition.x + unit.root.gameObject.transform.localPosition.x + x_offset,
                                    unit.gameObject.transform.localPosition.y + unit.root.gameObject.transform.localPosition.y + 28f,
                                    unit.gameObject.transform.localPosition.z + unit.root.gameObject.transform.localPosition.z);

            tarObjLow.transform.localPosition = vec;
            tarObjGen.transform.localPosition = vec;
            tarObjHi.transform.localPosition = vec;
        tarObjFont.transform.localPosition = vec;

        return true;
    }

    //アルファ設定
    public bool SetAlpha(BattleUnit unit ,float alpha)
    {
        // A dead unit's icons are always made invisible, whatever alpha is passed in.
        if(unit.isDead)
        {
            alpha = 0.0f;
        }

        GameObject tarObjLow = GetObject(unit.userID, eAtlasType.low);
        GameObject tarObjGen = GetObject(unit.userID, eAtlasType.general);
        GameObject tarObjHi = GetObject(unit.userID, eAtlasType.hi);
        GameObject tarObjFont = GetObject(unit.userID, eAtlasType.font);

        //なかった
        if (tarObjLow == null)
        {
            return false;
        }

        // Sprites under the low, general and hi objects and labels under the font object all get
        // the same alpha.
        UISprite[] s = tarObjLow.GetComponentsInChildren<UISprite>();
        foreach (UISprite ss in s)
        {
            ss.alpha = alpha;
        }
        UISprite[] ss2 = tarObjGen.GetComponentsInChildren<UISprite>();
        foreach (UISprite ss in ss2)
        {
            ss.alpha = alpha;
        }

        UISprite[] ss3 = tarObjHi.GetComponentsInChildren<UISprite>();
        foreach (UISprite ss in ss3)
        {
            ss.alpha = alpha;
        }

        UILabel[] lss = tarObjFont.GetComponentsInChildren<UILabel>();
        foreach (UILabel ss in lss)
        {
            ss.alpha = alpha;
        }

        return true;
    }


    //[粗]アイコンのステータスアップ
    public void SetPUPIcon(BattleUnit unit,RDHTypes.StatusChange sc, float value)
    {
        GameObject tarObjHi = GetObject(unit.userID, eAtlasType.hi);

        //なかった
        if (tarObjHi == null)
        {
            return;
        }

        tarObjHi.GetComponent<BattleIconHi>().SetPUPIcon(sc,value);
    }

    //［細］アイコンのメッセージの変更と連動しいて@Hi@の幅も修正
    public void SetMessage(BattleUnit unit , string message)
    {
        GameObject tarObjHi = GetObject(unit.userID, eAtlasType.hi);
        GameObject tarObjFont = GetObject(unit.userID, eAtlasType.font);

        //なかった
        if (tarObjHi == null)
        {
            return;
        }

        // The font icon lays out the new text first, and its width then sizes the hi icon's
        // window; a null message hides that window.
        float mes_width = tarObjFont.GetComponent<BattleIconFont>().SetMessage(message);
        tarObjHi.GetComponent<BattleIconHi>().SetMessage(message , mes_width);
    }

    public void ChangeGageDisp(BattleUnit unit)
    {
        GameObject tarObjHi = GetObject(unit.userID, eAtlasType.hi);

        //なかった
        if (tarObjHi == null)
        {
            return;
        }

        // The gauge is animated to HP/maxHP, whereas SetHPGageDisp writes the ratio at once.
        tarObjHi.GetComponent<BattleIconHi>().ChangeGageDisp((float)unit.HP / (float)unit.maxHP);
    }

    // ゲージを変更するのではなくて値をボッコ代入
    public void SetHPGageDisp(BattleUnit unit)
    {
        GameObject tarObjHi = GetObject(unit.userID, eAtlasType.hi);

        //なかった
        if (tarObjHi == null)
        {
            return;
        }

        tarObjHi.GetComponent<BattleIconHi>().SetHPGageDisp((float)unit.HP / (float)unit.maxHP);
    }

    public void SetTargetDisp(BattleUnit unit,bool flg,bool isTweenAlpha)
    {
        GameObject tarObjLow = GetObject(unit.userID, eAtlasType.low);

        //なかった
        if (tarObjLow == null)
        {
            return;
        }

        tarObjLow.GetComponent<BattleIconLow>().SetTargetDisp(unit,flg,isTweenAlpha);
    }
}
