/*
 * Shows a commander card's detail panel. UpdateData fills labels and gauges from the card's data
 * and picks the character, background and frame images, and Disp or DispWithAtlasCopy then start
 * loading those images as atlases. Update polls the loads each frame; once all are ready it
 * assigns the atlases to the sprites, hides the loading indicator and reveals the panel.
 * UpdateData must run before either Disp method, because they read the texture records it stores.
 * Hide destroys the atlases, and GetAnswer hands a close click to the caller once.
 */
using UnityEngine;

public class CommanderDetailController : MonoBehaviour
{
  //-------------------------------------------------------
  //外部公開使用型宣言
  public enum eAnswer
  {
    eNone = 0,
    eBack,
  }

  //-------------------------------------------------------
  //singleton化
  public static CommanderDetailController mInstance = null;
  public static CommanderDetailController Instance { get { return mInstance; } }
  /// <summary>
  /// The last instance to wake replaces mInstance.
  /// </summary>
  private void Awake()
  {
    mInstance = this;
  }
    
  //-------------------------------------------------------
  eAnswer m_Answer;
 
  //-------------------------------------------------------
  //伯爵の画像データ
  readonly string[] JOB_ICON_NAME_ARRAY =
  {
    "card_frame_01_00a",
    "card_frame_00_00a",  
    "card_frame_02_00a",  
    "card_frame_03_00a",  
    "card_frame_04_00a",  
    "card_frame_05_00a",  
  };
 
  /// <summary>
  /// Set by both Disp methods and cleared by Update once every requested atlas has loaded; while it
  /// is false, Update does nothing.
  /// </summary>
  bool                  m_bLoadTexture;            //テクスチャを読み込んでるかどうかのフラグ
  ABVersionParam.Element m_CharaTextureData;        //キャラ画像のデータ
  ABVersionParam.Element m_BGTextureData;            //背景画像のデータ
  ABVersionParam.Element m_FrameTextureData;        //隊列画像のデータ
  uint                   m_CharaAtlasHandle;//キャラ画像のハンドル
  uint                   m_BGAtlasHandle    = 0xffffffff;//背景画像のハンドル
  uint                   m_FrameAtlasHandle = 0xffffffff;//隊列画像のハンドル
  bool                   m_bLoadCharaTexture;            //キャラ画像のファイルを読み込んでるかどうかのフラグ(1つのファイルに複数のキャラが入っているからキャラ毎にファイルを読み込むか判定するために毎回読み込まないようにしてる)
  bool                   m_bLoadBGTexture;              //背景画像のファイルを読み込んでるかどうかのフラグ(1つのファイルに複数のキャラが入っているからキャラ毎にファイルを読み込むか判定するために毎回読み込まないようにしてる)
  bool                   m_bLoadFrameTexture;            //隊列画像のファイルを読み込んでるかどうかのフラグ(1つのファイルに複数のキャラが入っているからキャラ毎にファイルを読み込むか判定するために毎回読み込まないようにしてる)
  //-------------------------------------------------------
 
  //-------------------------------------------------------
  //inspectorで設定するもの
  public GameObject        m_UIObject;
  public UISprite           m_SpriteBG;
  public UISprite         m_SpriteFrame;
  public UISprite          m_SpriteChara;
  public UISprite          m_SpriteShadow;
  public UILabel           m_LabelNameCard;
  public UISprite           m_SpriteJob;
  public UILabel           m_LabelCostFront;
  public UILabel           m_LabelName;
  public UILabel           m_LabelFamily;
  public UILabel           m_LabelCost;
  public UILabel           m_LabelJob;
 
  public UILabel           m_LabelLv;
 
  public UILabel           m_LabelEXP;
  public CommonGageController  m_GageEXP;
  public UISprite           m_SpriteEXP;
 
  public UILabel           m_LabelSoldier;
  public CommonGageController  m_GageSoldier;
  public UILabel           m_LabelAttack;
  public CommonGageController  m_GageAttack;
  public UILabel           m_LabelDefence;
  public CommonGageController  m_GageDefence;
  public UILabel           m_LabelInteligence;
  public CommonGageController  m_GageInteligence;

  public UILabel            m_LabelBattleSkillName;  
  public UILabel            m_LabelBattleSkillExplain;
  public UILabel            m_LabelCastleSkillName;
  public UILabel            m_LabelCastleSkillExplain;

  public UILabel            m_LabelCardExplainTitle;
  public UILabel            m_LabelCardExplain;
  //-------------------------------------------------------

  //-------------------------------------------------------
  void Start()
  {
    m_GageEXP.SetUp();
    m_GageAttack.SetUp();
    m_GageDefence.SetUp();
    m_GageInteligence.SetUp();
  
    clsNguiRenderSupport.DispOn(gameObject);
  
    //最初は隠しておく
    gameObject.SetActive( false );
  }
 

 
  //-------------------------------------------------------
  public void UpdateData( CardData data )
  {
    // The card's master data drives nearly everything below. The next evolution row is chosen by
    // rarity + 1, so rarity 2 reads evolution ID 3.
    CardParam.Element cardParamData     = CardParam.Get( data.cardID );
    CardEvolutionParam.Element evoData_next  = CardEvolutionParam.Get( (commander_evolution.eID)( cardParamData.m_Rarity+1 ) );
    // Level cap = the next evolution's required level plus 5 per limit break; with m_LvRequire 40
    // and two breaks, the cap is 50. cardData_cap builds the same card at that level, and its
    // stats serve as the full-gauge denominators.
    int lvCap = evoData_next.m_LvRequire + ( data.limitBreakNum * 5 );
    CardData cardData_cap = new CardData( data.cardID , lvCap , data.limitBreakNum );

    m_LabelNameCard.text    = cardParamData.m_Name;
    m_LabelName.text      = cardParamData.m_Name;
    m_LabelFamily.text      = ClanParam.Get( cardParamData.m_Family1 );
    m_LabelCostFront.text    = cardParamData.m_Cost.ToString();
    // JOB_ICON_NAME_ARRAY is indexed by the job type's int value, so its order must match that
    // enum; a value outside 0 to 5 throws IndexOutOfRangeException.
    m_SpriteJob.spriteName    = JOB_ICON_NAME_ARRAY[ (int)cardParamData.m_JobType ];
  
    //正しいキャップを求めるため、もう一回呼び出す。上のは常にSRキャップになるので。
    CardParam.Element cardParamData2 = CardParam.Get( data.cardID );
    CardEvolutionParam.Element evoData2 = CardEvolutionParam.Get( (commander_evolution.eID)( cardParamData2.m_Rarity+1 ) );
    // Row for the card's current level from its level-up table; the EXP display below reads
    // m_ExpNext from it.
    CardLevelParam.Element lvParamData = CardLevelParam.Get( evoData2.m_levelupTableId , data.lv );
    m_LabelLv.text      = data.lv.ToString();

   

    m_LabelCost.text    = data.cost.ToString();
    m_LabelJob.text      = CardUtil.JOB_NAME[ (int)cardParamData.m_JobType ];

    //経験値。入手Exclude品の場合はレベルアップしない
    if( lvParamData.m_ExpNext - data.CalcRequireEXPForLvUp() >= 0 && data.managementID != 0 )
    {
      // EXP is shown only when the remaining requirement does not exceed m_ExpNext and
      // managementID is non-zero. With m_ExpNext 100 and 30 still required, the label reads
      // "70/100" and the gauge fills to 1 − 30/100 = 0.7.
      m_LabelEXP.text      = ( lvParamData.m_ExpNext - data.CalcRequireEXPForLvUp() ).ToString() + "/" + lvParamData.m_ExpNext.ToString();
      m_GageEXP.AdjustSize( 1.0f - ((float)data.CalcRequireEXPForLvUp()/(float)lvParamData.m_ExpNext) );
      m_GageEXP.m_Back.color = Color.white;
      m_SpriteEXP.color = Color.white;
    }
    else
    {
      // Otherwise the label is blanked, and the gauge and icon are greyed at zero fill.
      m_LabelEXP.text      = string.Empty;
      m_GageEXP.AdjustSize( 0.0f );
      m_GageEXP.m_Back.color = Color.gray;
      m_SpriteEXP.color = Color.gray;
    }
 
    m_LabelSoldier.text = data.soldier.ToString();
    // Each stat gauge is the current stat over the same stat at the level cap; attack 120 against
    // a capped 200 fills 0.6.
    m_GageSoldier.AdjustSize( ((float)data.soldier / (float)cardData_cap.soldier ) );
    m_LabelAttack.text = data.attack.ToString();
    m_GageAttack.AdjustSize( ((float)data.attack / (float)cardData_cap.attack ) );
    m_LabelDefence.text = data.defence.ToString();
    m_GageDefence.AdjustSize( ((float)data.defence / (float)cardData_cap.defence ) );
    m_LabelInteligence.text = data.inteligence.ToString();
    m_GageInteligence.AdjustSize( ((float)data.inteligence / (float)cardData_cap.inteligence ) );

    // The three image records chosen here are only read later, by Disp, DispWithAtlasCopy, Update
    // and GetFileName.
    m_CharaTextureData = ABVersionParam.Get( cardParamData.m_CardTextureID );
    // Background and frame IDs are found by offsetting a base enum member by rarity, so they rely
    // on those eABVersion members being consecutive per rarity. Limit-broken cards start from
    // BG001 instead of BG000; for rarity 2 that gives BG001 + 2 rather than BG000 + 2.
    if( data.limitBreakNum > 0 )
    {
      //限界突破してるならカードの1ランク上の背景画像データを得る
      m_BGTextureData = ABVersionParam.Get( (ABVersionParam.eID)( (int)ABVersionParam.eID.eABVersion_CommanderBG001 + cardParamData.m_Rarity ) );
    }
    else
    {
      //キャラのレアリティに対応した背景画像を得る
      m_BGTextureData = ABVersionParam.Get(  (ABVersionParam.eID)( (int)ABVersionParam.eID.eABVersion_CommanderBG000 + cardParamData.m_Rarity ) );
    }
    // The frame uses the same rarity offset from Frame001 whether or not the card is limit broken.
    m_FrameTextureData = ABVersionParam.Get( (ABVersionParam.eID)( (int)ABVersionParam.eID.eABVersion_CommanderFrame001 + cardParamData.m_Rarity ) );

    m_LabelCardExplainTitle.text     = cardParamData.m_Title;
    m_LabelCardExplain.text         = cardParamData.m_Explanation;
    //戦闘スキルの情報
    BattleSkillParam.Element battleSkillData = BattleSkillParam.GetByIntelligence( cardParamData.m_BattleSkill1 , data.inteligence );
    // The battle skill level is picked by the card's current intelligence. When no skill matches,
    // the name shows なし and the explanation is cleared.
    if( battleSkillData != null )
    {
      m_LabelBattleSkillName.text      = string.Format( "{0} Lv.{1}  ターン:{2}" , battleSkillData.m_Name , battleSkillData.m_Lv , battleSkillData.m_SkillPoint );
      m_LabelBattleSkillExplain.text    = battleSkillData.m_Explanation;
    }
    else
    {
      m_LabelBattleSkillName.text  = "なし";
      m_LabelBattleSkillExplain.text   = string.Empty;
    }
  
    //都市スキルの情報
    if( (int)cardParamData.m_PoliticsSkill1 < 10001001 )
    {
      //通常VersionCitySkill
      CitySkillParam.Element politicsSkillData = CitySkillParam.GetByIntelligence( (CitySkillParam.eID)cardParamData.m_PoliticsSkill1 , data.inteligence );
      // IDs below 10001001 are looked up in CitySkillParam and the rest in CitySkillParam_Battle;
      // 10001000 takes this branch and 10001001 takes the other. Both branches render the same
      // name, level and explanation fields.
      if( politicsSkillData != null )
      {
        m_LabelCastleSkillName.text    = string.Format( "{0} Lv.{1}" , politicsSkillData.m_Name , politicsSkillData.m_Lv );
        m_LabelCastleSkillExplain.text  = politicsSkillData.m_Explanation;
      }
      else
      {
        m_LabelCastleSkillName.text    = "なし";
        m_LabelCastleSkillExplain.text   = string.Empty;
      }
    }
    else
    {
      // Same display and same empty fallback as the branch above, but read from the other table.
      CitySkillParam_Battle.Element politicsSkillData = CitySkillParam_Battle.GetByIntelligence( (CitySkillParam_Battle.eID)cardParamData.m_PoliticsSkill1 , data.inteligence );
      if( politicsSkillData != null )
      {
        m_LabelCastleSkillName.text    = string.Format( "{0} Lv.{1}" , politicsSkillData.m_Name , politicsSkillData.m_Lv );
        m_LabelCastleSkillExplain.text  = politicsSkillData.m_Explanation;
      }
      else
      {
        m_LabelCastleSkillName.text    = "なし";
        m_LabelCastleSkillExplain.text   = string.Empty;
      }
    }
  }
 
  //-------------------------------------------------------
  void Update()
  {
    if( m_bLoadTexture == false ){ return; }
  
    //キャラ画像の読み込み
    if( m_bLoadCharaTexture == true )
    {
      // Each stage returns while its atlas is still loading and retries on the next frame. Because
      // of that early return, background and frame are assigned only after the character, and the
      // panel appears only once every requested atlas is ready.
      if( DynamicAssetMaker.Instance.Sync( m_CharaAtlasHandle ) == false ){ return; }
      // Character and shadow both take the first atlas of the same handle, and both use the sprite
      // named by the file name plus "0000".
      m_SpriteChara.atlas    = DynamicAssetMaker.Instance.GetAtlasArray( m_CharaAtlasHandle )[ 0 ];
      m_SpriteShadow.atlas  = DynamicAssetMaker.Instance.GetAtlasArray( m_CharaAtlasHandle )[ 0 ];
      m_SpriteChara.spriteName  = m_CharaTextureData.m_FileName + "0000";
      m_SpriteShadow.spriteName  = m_CharaTextureData.m_FileName + "0000";
      m_SpriteChara.atlas.spriteMaterial.renderQueue = 3110;
      m_SpriteShadow.atlas.spriteMaterial.renderQueue = 3110;
      // Clearing the flag stops later frames from reassigning this atlas while the other loads
      // finish.
      m_bLoadCharaTexture = false;
    }
    //背景画像の読み込み
    if( m_bLoadBGTexture == true )
    {
      if( DynamicAssetMaker.Instance.Sync( m_BGAtlasHandle ) == false ){ return; }
      m_SpriteBG.atlas  = DynamicAssetMaker.Instance.GetAtlasArray( m_BGAtlasHandle )[ 0 ];
      m_SpriteBG.spriteName = m_BGTextureData.m_FileName + "0000";
      m_bLoadBGTexture = false;
    }
    //隊列画像の読み込み
    if( m_bLoadFrameTexture == true )
    {
      if( DynamicAssetMaker.Instance.Sync( m_FrameAtlasHandle ) == false ){ return; }
      m_SpriteFrame.atlas  = DynamicAssetMaker.Instance.GetAtlasArray( m_FrameAtlasHandle )[ 0 ];
      m_SpriteFrame.spriteName = m_FrameTextureData.m_FileName + "0000";
      m_bLoadFrameTexture = false;
    }
  
    // Reached only when no stage is pending. The indicator activated in Disp is released here and
    // the panel is shown.
    LoadingIndicater.Instance.Deactivate();
    m_UIObject.SetActive( true );
    m_bLoadTexture = false;
  }
 
  //-------------------------------------------------------
  public void Disp()
  {
    gameObject.SetActive( true );
    m_UIObject.SetActive( false );

    LoadingIndicater.Instance.Activate( true );

    // Each CreateAtlas call returns a handle at once, and the matching flag marks that load as
    // pending for Update. All three load from an asset-bundle path built from folder plus file
    // name, at the record's version.
    m_CharaAtlasHandle = DynamicAssetMaker.Instance.CreateAtlas( m_CharaTextureData.m_FolderName + m_CharaTextureData.m_FileName ,
                                          m_CharaTextureData.m_Version ,
                                          AtlasDynamicMaker.eLoadType.ABundle ,
                                          clsCommonDefine.eRenderOrder.GeneralIconLow,
                                          512.0f,
                                          512.0f,
                                          0,
                                          AtlasDynamicMaker.eShader.ZOff );
    m_bLoadCharaTexture = true;
    m_BGAtlasHandle    = DynamicAssetMaker.Instance.CreateAtlas( m_BGTextureData.m_FolderName + m_BGTextureData.m_FileName ,
                                          m_BGTextureData.m_Version ,
                                          AtlasDynamicMaker.eLoadType.ABundle ,
                                          clsCommonDefine.eRenderOrder.GeneralBackLow,
                                          480.0f,
                                          512.0f,
                                          0,
                                          AtlasDynamicMaker.eShader.ZOff );
    m_bLoadBGTexture = true;
    m_FrameAtlasHandle = DynamicAssetMaker.Instance.CreateAtlas( m_FrameTextureData.m_FolderName + m_FrameTextureData.m_FileName ,
                                          m_FrameTextureData.m_Version ,
                                          AtlasDynamicMaker.eLoadType.ABundle ,
                                          clsCommonDefine.eRenderOrder.GeneralFrameLow,
                                          480.0f,
                                          512.0f,
                                          0,
                                          AtlasDynamicMaker.eShader.ZOff );
    m_bLoadFrameTexture = true;
    // Turns on Update's polling; the panel stays hidden, with m_UIObject off, until polling
    // completes.
    m_bLoadTexture = true;
  
  }

  //-------------------------------------------------------
  public void DispWithAtlasCopy( uint handle )
  {
    gameObject.SetActive( true );
    m_UIObject.SetActive( false );

    // Copies an already-loaded character atlas instead of loading it, so the character sprites are
    // set at once and m_bLoadCharaTexture is not set here. Update then waits only for the
    // background and frame. No loading indicator is activated here, yet Update still calls
    // Deactivate when done.
    m_CharaAtlasHandle = DynamicAssetMaker.Instance.AtlasCopy( handle , clsCommonDefine.eRenderOrder.GeneralIconLow , AtlasDynamicMaker.eShader.ZOff );
    m_SpriteChara.atlas     = DynamicAssetMaker.Instance.GetAtlasArray( m_CharaAtlasHandle )[ 0 ];
    m_SpriteChara.spriteName  = m_CharaTextureData.m_FileName + "0000";

    m_SpriteShadow.atlas    = DynamicAssetMaker.Instance.GetAtlasArray( m_CharaAtlasHandle )[ 0 ];
    m_SpriteShadow.spriteName  = m_CharaTextureData.m_FileName + "0000";

    m_BGAtlasHandle     = DynamicAssetMaker.Instance.CreateAtlas( m_BGTextureData.m_FolderName + m_BGTextureData.m_FileName ,
                                          m_BGTextureData.m_Version ,
                                          AtlasDynamicMaker.eLoadType.ABundle ,
                                          clsCommonDefine.eRenderOrder.GeneralBackLow,
                                          480.0f,
                                          512.0f,
                                          0,
                                          AtlasDynamicMaker.eShader.ZOff );
    m_bLoadBGTexture = true;
    m_FrameAtlasHandle     = DynamicAssetMaker.Instance.CreateAtlas( m_FrameTextureData.m_FolderName + m_FrameTextureData.m_FileName ,
                                          m_FrameTextureData.m_Version ,
                                          AtlasDynamicMaker.eLoadType.ABundle ,
                                          clsCommonDefine.eRenderOrder.GeneralFrameLow,
                                          480.0f,
                                          512.0f,
                                          0,
                                          AtlasDynamicMaker.eShader.ZOff );
    m_bLoadFrameTexture = true;
    m_bLoadTexture = true;
  
  }
 
  //-------------------------------------------------------
  public void Hide()
  {
    Hide(true);
  }
   
  /// <summary>
  /// Passing false keeps the character atlas alive, so a handle taken from GetAtlasHandle stays
  /// usable after the panel hides. Background and frame atlases are destroyed in both cases.
  /// </summary>
  public void Hide(bool bDestroyTexture)
  {
    gameObject.SetActive( false );
    if(bDestroyTexture)
    {
      DynamicAssetMaker.Instance.DestroyAsset( m_CharaAtlasHandle );
    }
    DynamicAssetMaker.Instance.DestroyAsset( m_BGAtlasHandle );
    DynamicAssetMaker.Instance.DestroyAsset( m_FrameAtlasHandle );
  }
 
  //-------------------------------------------------------
  public uint GetAtlasHandle()
  {
    // Handle of the character atlas from the last Disp or DispWithAtlasCopy.
    return m_CharaAtlasHandle;
  }
 
  //-------------------------------------------------------
  public string GetFileName()
  {
    // The same sprite name that the character and shadow sprites use.
    return m_CharaTextureData.m_FileName + "0000";
  }
 
  //-------------------------------------------------------
  private void OnClickCloseButton()
  {
    // Only records the click; the caller sees it through GetAnswer.
    m_Answer = eAnswer.eBack;
  }
 
  //-------------------------------------------------------
  public eAnswer GetAnswer()
  {
    // Read-and-clear: a close click is reported by exactly one call, and later calls return eNone
    // until another click.
    eAnswer retval = m_Answer;
    m_Answer = eAnswer.eNone;
    return retval;
  }

  //==============================================
  //シミュレータ用---------------------------------
 
  //-------------------------------------------------------
  public void OnClickCloseButton_Proc()
  {
    // Public entry to the private close handler, with the same effect as clicking close.
    OnClickCloseButton();
  }

  //シミュレータ用=================================

}
