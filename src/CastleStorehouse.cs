/*
 * Holds the rice and money that build up in the castle's storehouses until the player collects
 * them, and shows a button with a fill bar above the first storehouse of each kind. Setup loads
 * both pools from the selected castle's data. SetStoreObjectArray sorts the buildings into rice
 * and money lists, and UpdateStoreMax takes each cap from the first building's level. Add fills
 * the pools up to their caps, while PayMoney and PayRice move them into the player's totals within
 * level limits; each of these writes the new pool back to the castle data. Update drives the
 * buttons only after Disp has turned display on.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastleStorehouse : MonoBehaviour
{
  /// <summary>
  /// With the rate at zero, the test max * rate &lt; pool reduces to pool &gt; 0, so a button shows
  /// whenever its pool is not empty.
  /// </summary>
  const float ICON_DISP_RATE = 0.00f;//倉庫一杯値の何割を超えたらアイコンを見せるか
  /// <summary>
  /// Awake sets this, so the last instance to wake replaces any earlier one; DestructForReturnTitle
  /// clears it.
  /// </summary>
  public static CastleStorehouse mInstance = null;
  public static CastleStorehouse Instance
  {
    get { return mInstance; }
  }

  void Awake()
  {
    mInstance = this;
  }

  CastleDataManager m_DataManager;

  long m_MoneyPool = 0; //管理しとく銭の量
  long m_MoneyPoolMax = 0; //倉庫一杯値

  long m_RicePool = 0; //管理しとく米の量
  long m_RicePoolMax = 0; //倉庫一杯値

  public UISprite m_SpriteZeniIcon;
  public UISprite m_SpriteZeniBar;
  public GameObject m_ButtonZeni; //ボタン
  public UISprite m_SpriteKomeIcon;
  public UISprite m_SpriteKomeBar;
  public GameObject m_ButtonKome; //ボタン
  bool m_IconDispFlg = false;
  bool m_bRiseIconFlicker = false;
  bool m_bZeniIconFlicker = false;

  List<BuildingObject> m_KomeStoreList = new List<BuildingObject>();
  List<BuildingObject> m_ZeniStoreList = new List<BuildingObject>();

  public void Setup()
  {
    m_DataManager = UserDataManager.Instance.GetSelectedCastleDataManager();
    m_MoneyPool = m_DataManager.zeni;
    m_RicePool = m_DataManager.kome;
  }

  public void ClearPool()
  {
    m_MoneyPool = 0;
    m_RicePool = 0;
  }

  void Update()
  {
    if(!m_IconDispFlg)
    {
      return;//アイコン表示状態でないならば、ここで終わり
    }

    //倉庫がなかった場合、ここで終わり
    if(m_KomeStoreList.Count == 0
       ||m_ZeniStoreList.Count == 0)
    {
      return;
    }

    // A button is toggled only when its state changes, so a button already shown keeps its tween.
    // Turning one on resets its icon to white.
    if( !m_ButtonZeni.activeSelf
      && (m_MoneyPoolMax*ICON_DISP_RATE < m_MoneyPool) )//指定量以上で見せる
    {
      m_ButtonZeni.SetActive(true);
      m_SpriteZeniIcon.color = Color.white;
    }
    else if(m_ButtonZeni.activeSelf
            && (m_MoneyPoolMax*ICON_DISP_RATE >= m_MoneyPool) )//指定量以上で見せる
    {
      m_ButtonZeni.SetActive(false);
    }

    if( !m_ButtonKome.activeSelf 
      && (m_RicePoolMax*ICON_DISP_RATE < m_RicePool))//指定量以上で見せる
    {
      m_ButtonKome.SetActive(true);
      m_SpriteKomeIcon.color = Color.white;
    }
    else if(m_ButtonKome.activeSelf 
            && (m_RicePoolMax*ICON_DISP_RATE >= m_RicePool))//指定量以上で見せる
    {
      m_ButtonKome.SetActive(false);
    }


    // The money button follows the first money storehouse's sprite. While the pool is at or above
    // the cap, the icon flickers through tween group 51. Dropping below the cap stops the tween
    // and restores white. The flag keeps the tween from being restarted every frame.
    if(m_ButtonZeni.activeSelf && m_ZeniStoreList[0].m_Sprite)
    {
      if(m_MoneyPool >= m_MoneyPoolMax)
      {
        if(!m_bZeniIconFlicker)
        {
          CastleMainManager.PlayTween(m_SpriteZeniIcon.gameObject , true , 51);
          m_bZeniIconFlicker = true;
        }
      }
      else
      {
        if(m_bZeniIconFlicker)
        {
          CastleMainManager.StopTween(m_SpriteZeniIcon.gameObject , 51);
          m_bZeniIconFlicker = false;
          m_SpriteZeniIcon.color = Color.white;
        }
      }

      m_ButtonZeni.transform.position = m_ZeniStoreList[0].m_Sprite.transform.position;
      var pos_zeni = m_ButtonZeni.transform.localPosition;
      // After copying the building's world position, the button is lifted 60 units in local space
      // and its z is set to 0.
      pos_zeni.y = pos_zeni.y + 60.0f;
      pos_zeni.z = 0.0f;
      m_ButtonZeni.transform.localPosition = pos_zeni;

      // The fill is the fraction of capacity; for example, 300 of a 1200 cap gives 0.25.
      m_SpriteZeniBar.fillAmount = (float)m_MoneyPool/(float)m_MoneyPoolMax;
    }
    // Same handling as the money button, here for the first rice storehouse.
    if(m_ButtonKome.activeSelf && m_KomeStoreList[0].m_Sprite)
    {
      if(m_RicePool >= m_RicePoolMax)
      {
        if(!m_bRiseIconFlicker)
        {
          CastleMainManager.PlayTween(m_SpriteKomeIcon.gameObject , true , 51);
          m_bRiseIconFlicker = true;
        }
      }
      else
      {
        if(m_bRiseIconFlicker)
        {
          CastleMainManager.StopTween(m_SpriteKomeIcon.gameObject , 51);
          m_bRiseIconFlicker = false;
          m_SpriteKomeIcon.color = Color.white;
        }
      }

      m_ButtonKome.transform.position = m_KomeStoreList[0].m_Sprite.transform.position;
      var pos_kome = m_ButtonKome.transform.localPosition;
      pos_kome.y = pos_kome.y + 60.0f;
      pos_kome.z = 0.0f;
      m_ButtonKome.transform.localPosition = pos_kome;

      m_SpriteKomeBar.fillAmount = (float)m_RicePool/(float)m_RicePoolMax;
    }
  }

  public void Disp()
  {
    //チュートリアル中でかつ、倉庫のタップ場面でないならば、出さない
    if(TutorialMainManager.Instance != null 
      && TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.eCollect_01_TouchRiceHouse)
    {
      return;
    }

    // Both buttons are forced on here, and Update then hides any whose pool is empty.
    m_ButtonKome.SetActive(true);
    m_ButtonZeni.SetActive(true);
    m_IconDispFlg = true;

    m_SpriteZeniIcon.color = Color.white;
    m_SpriteKomeIcon.color = Color.white;
    // Pools that are already full start flickering at once. The flags are set so Update does not
    // play the tween a second time.
    if(m_RicePool >= m_RicePoolMax)
    {
      CastleMainManager.PlayTween(m_SpriteKomeIcon.gameObject , true , 51);
      m_bRiseIconFlicker = true;
    }
    if(m_MoneyPool >= m_MoneyPoolMax)
    {
      CastleMainManager.PlayTween(m_SpriteZeniIcon.gameObject , true , 51);
      m_bZeniIconFlicker = true;
    }
  }

  public void Hide()
  {
    m_ButtonKome.SetActive(false);
    m_ButtonZeni.SetActive(false);
    m_IconDispFlg = false;
  }

  /// <summary>
  /// Add returns false in these cases: adding is disabled in a friend's castle, no castle data is
  /// held (before Setup or after Clear), or both amounts are positive while both pools are already
  /// full. Otherwise it adds both amounts and clamps each pool to its cap; for example, pool 900,
  /// cap 1000 and money 250 give 1000. When only one pool is full, the call still succeeds and that
  /// pool stays at its cap.
  /// </summary>
  public bool Add(long money , long rice)
  {
    if(!IsEnableAdd()){return false;}
    if(m_DataManager == null){return false;}

    if(money > 0 && m_MoneyPool >= m_MoneyPoolMax
       && rice > 0 && m_RicePool >= m_RicePoolMax)
    {
      return false;
    }

    m_MoneyPool += money;
    if(m_MoneyPoolMax < m_MoneyPool)
    {
      m_MoneyPool = m_MoneyPoolMax;
    }
    m_DataManager.zeni = m_MoneyPool;

    m_RicePool += rice;
    if(m_RicePoolMax < m_RicePool)
    {
      m_RicePool = m_RicePoolMax;
    }
    m_DataManager.kome = m_RicePool;
    return true;
  }

  /// <summary>
  /// Returns false in any of the listed friend-castle states, so pools only grow while the player
  /// is in their own castle.
  /// </summary>
  private bool IsEnableAdd()
  {
    //フレンドの城にいた場合、加算を無効にする
    var state = CastleMainManager.Instance.GetState();
    if( state == CastleMainManager.eState.eFriendSetup
      || state == CastleMainManager.eState.eFriendMain
      || state == CastleMainManager.eState.eFriendWaitLoadAnim
      || state == CastleMainManager.eState.eFriendMapView
      || state == CastleMainManager.eState.eWaitFriendLordBG
      || state == CastleMainManager.eState.eFriendSpeciality
      || state == CastleMainManager.eState.eFriendWaitCreateBuildingReturn
      || state == CastleMainManager.eState.eWaitFriendOpenList
      || state == CastleMainManager.eState.eWaitFriendErrorWindow
      )
    {
      return false; 
    }

    return true;
  }

  /// <summary>
  /// PayMoney moves the whole pool into the player's money, then returns to the pool whatever goes
  /// past the level's trade_max. For example, with player 9000, pool 3000 and max 10000, the player
  /// reaches 12000. Then 2000 goes back to the pool, the player is set to 10000, and 1000 is
  /// returned as paid.
  /// </summary>
  public int PayMoney()
  {
    PlayerDataManager playerData = UserDataManager.Instance.GetPlayerDataManager();

    long before = m_MoneyPool;

    //増やす
    playerData.zeni += m_MoneyPool;

    //最大上限値を制限する処理
    if(m_MoneyPool >= m_MoneyPoolMax)
    {
      // A pool that was full before paying makes the object manager set up product times for the
      // money storehouses.
      CastleMainManager.Instance.GetObjectManager().SetupAllProductTimeForPayStore(BuildingParam.eBuildingClass.eMoneyStore);
    }
    var param_Mylevel = LevelParam.Get(playerData.level);
    if(playerData.zeni > param_Mylevel.trade_max)
    {
      m_MoneyPool = playerData.zeni - (long)param_Mylevel.trade_max;
      playerData.zeni = (long)param_Mylevel.trade_max;
      // The pool is capped at its earlier amount. For example, with player 11000, pool 500 and max
      // 10000, the pool stays 500 and the result is 0.
      if(m_MoneyPool > before)
      {
        m_MoneyPool = before;
      }
    }
    else
    {
      m_MoneyPool = 0;
    }

    //倉庫に溜まっている量を更新
    m_DataManager.zeni = m_MoneyPool;

    return (int)(before - m_MoneyPool);
  }

  /// <summary>
  /// Same flow as PayMoney, using kome and the level's food_max.
  /// </summary>
  public int PayRice()
  {
    PlayerDataManager playerData = UserDataManager.Instance.GetPlayerDataManager();

    long before = m_RicePool;

    //増やす
    playerData.kome += m_RicePool;

    //最大上限値を制限する処理
    if(m_RicePool >= m_RicePoolMax)
    {
      CastleMainManager.Instance.GetObjectManager().SetupAllProductTimeForPayStore(BuildingParam.eBuildingClass.eRiceStore);
    }
    var param_Mylevel = LevelParam.Get(playerData.level);
    if(playerData.kome > param_Mylevel.food_max)
    {
      m_RicePool = playerData.kome - (long)param_Mylevel.food_max;
      playerData.kome = (long)param_Mylevel.food_max;
      if(m_RicePool > before)
      {
        m_RicePool = before;
      }
    }
    else
    {
      m_RicePool = 0;
    }

    //倉庫に溜まっている量を更新
    m_DataManager.kome = m_RicePool;

    return (int)(before - m_RicePool);
  }

  /// <summary>
  /// Rebuilds both lists from the given buildings and ignores every other class, then refreshes the
  /// caps. Only the first entry of each list feeds the caps, the button position and the getters.
  /// </summary>
  public void SetStoreObjectArray(BuildingObject[] objectArray)
  {
    m_KomeStoreList.Clear();
    m_ZeniStoreList.Clear();

    foreach(var obj in objectArray)
    {
      BuildingParam.Element param = BuildingParam.Get(obj.GetID());
      if(param.m_Class == BuildingParam.eBuildingClass.eRiceStore)
      {
        m_KomeStoreList.Add(obj);
      }
      else if(param.m_Class == BuildingParam.eBuildingClass.eMoneyStore)
      {
        m_ZeniStoreList.Add(obj);
      }
    }

    UpdateStoreMax();
  }

  public void UpdateStoreMax()
  {
    if(m_KomeStoreList.Count > 0)
    {
      // A pool that is full under the old cap triggers the product-time setup before the cap is
      // replaced. A cap of 0 skips this check.
      if(m_RicePoolMax > 0 && m_RicePool >= m_RicePoolMax)
      {
        CastleMainManager.Instance.GetObjectManager().SetupAllProductTimeForPayStore(BuildingParam.eBuildingClass.eRiceStore);
      }

      BuildingData data = m_KomeStoreList[0].GetBuildingData();
      BuildingParam.Element param = BuildingParam.Get(data.GetID());
      // The rice cap depends only on the building level of the first rice storehouse.
      m_RicePoolMax = StoreParam.Get(param.m_BuildingLv,BuildingParam.eBuildingClass.eRiceStore).m_StoreMax;
    }
    if(m_ZeniStoreList.Count > 0)
    {
      if(m_MoneyPoolMax > 0 && m_MoneyPool >= m_MoneyPoolMax)
      {
        CastleMainManager.Instance.GetObjectManager().SetupAllProductTimeForPayStore(BuildingParam.eBuildingClass.eMoneyStore);
      }
      
      BuildingData data = m_ZeniStoreList[0].GetBuildingData();
      BuildingParam.Element param = BuildingParam.Get(data.GetID());
      m_MoneyPoolMax = StoreParam.Get(param.m_BuildingLv,BuildingParam.eBuildingClass.eMoneyStore).m_StoreMax;
    }
  }

  /// <summary>
  /// The list indexer throws when no storehouse of that kind has been registered.
  /// </summary>
  public BuildingObject GetKomeStore(){return m_KomeStoreList[0];}
  public BuildingObject GetZeniStore(){return m_ZeniStoreList[0];}
  /// <summary>
  /// Before any cap is set, both values are zero, so a pool counts as filled.
  /// </summary>
  public bool IsRicePoolFilled(){ return m_RicePool >= m_RicePoolMax;}
  public bool IsMoneyPooiFilled(){ return m_MoneyPool >= m_MoneyPoolMax;}

  /// <summary>
  /// Dropping the castle data makes Add return false until Setup runs again; the pools and caps are
  /// kept.
  /// </summary>
  public void Clear()
  {
    m_DataManager = null;
    m_KomeStoreList.Clear();
    m_ZeniStoreList.Clear();
  }

  public void DestructForReturnTitle()
  {
    mInstance = null;
  }
}
