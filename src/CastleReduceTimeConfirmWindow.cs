/*
 * Confirm window for spending gems on building, instant completion, extension, or buying a
 * background or effect. Each SetupData overload fills the labels and the cost for its case.
 * UpdateCostDisp shows the cost in red when it exceeds the player's ryo. OnClickButton records the
 * answer from the button name, BeforeOpen and BeforeClose reset it to eNone, and callers poll
 * GetAnswerState.
 */
using System.Collections.Generic;

using UnityEngine;
using RDHTypes;

public class CastleReduceTimeConfirmWindow : CommonWindowController {
	public enum eAnswerState
	{
		eNone,

		eYes,
		eClose,
	}
	
	public enum eDispState
	{
		eBuilding,
		eBG,
		eReduceTime,
		eExtention,
		eSearch,
	}
	
    public UILabel m_LabelSubTitle;
    
    public UILabel m_LabelExtention;

    public UILabel m_TextCost;
    
    public UIButton m_BackButton;
    
    private BuildingObject m_BuildingObject;
    private int m_UseRyoNum;
    
    private eAnswerState m_AnswerState;
    private eDispState m_DispState;
    
    public void SetupData( BuildingObject bo, eDispState state ) {
    	m_DispState = state;
    	
    	
        switch( state )
        {
		case eDispState.eReduceTime:{
                m_BuildingObject = bo;
				
                BuildingParam.Element param = BuildingParam.Get( bo.GetID() );
                
                m_LabelSubTitle.text = "すぐ完成";
                m_LabelExtention.text = "[209020]" + param.m_Name + "[-] を\nすぐに完成させますか？";

				// The cost is based on the remaining extension time when the building is waiting
				// for an extension, and on its building time otherwise.
				if( bo.GetState() == BuildingObject.eState.eWaitExtention ) {
	                m_UseRyoNum = BuildingUtil.CalcHoujuNumForReduceTime( (int)bo.CalcExtentionTime() );
				}
				else {
	                m_UseRyoNum = BuildingUtil.CalcHoujuNumForReduceTime( (int)bo.CalcBuildingTime() );
				}

                break;
            }
        case eDispState.eBuilding: {
                m_BuildingObject = bo;
                
                BuildingParam.Element param = BuildingParam.Get( bo.GetID() );
                
                m_LabelSubTitle.text = "建築確認";
                m_LabelExtention.text = "[209020]" + param.m_Name + "[-] を\n宝玉で建築しますか？";
                m_UseRyoNum = BuildingUtil.CalcHoujuNumForBuilding( param.m_Cost );
                
                break;
            }
        case eDispState.eExtention: {
                m_BuildingObject = bo;
                
                BuildingParam.Element param = BuildingParam.Get( bo.GetID() );
                m_LabelExtention.text = "両が足りません。\n[209020]" + param.m_Name + "[-] を\n宝玉で改築しますか？";
                m_LabelSubTitle.text = "改築確認";
                
                // The extension is priced from the BuildingParam entry whose ID is one above the
                // current one.
                BuildingParam.Element extentedParam = BuildingParam.Get((BuildingParam.eID)( (int)bo.GetID() + 1 ));
                
                m_UseRyoNum = BuildingUtil.CalcHoujuNumForBuilding( extentedParam.m_Cost );
                
                break;
            }
        }
        
        UpdateCostDisp();
    }
    /// <summary>
    /// Variant with a registration list: only eBuilding is supported, with its cost taken from
    /// GetBuildingCost over the list. The other cases assert.
    /// </summary>
    public void SetupData( BuildingObject bo, List<BuildingObjectList.RegistBuilding> buildingList, eDispState state ) {
        m_DispState = state;
        
        
        switch( state )
        {
		case eDispState.eReduceTime:{
                CommonDebug.Assert( false );
                break;
            }
        case eDispState.eBuilding: {
                m_BuildingObject = bo;
                
                BuildingParam.Element param = BuildingParam.Get( bo.GetID() );
                
                m_LabelSubTitle.text = "建築確認";
                m_LabelExtention.text = "[209020]" + param.m_Name + "[-] を\n宝玉で建築しますか？";
                m_UseRyoNum = BuildingUtil.CalcHoujuNumForBuilding( BuildingUtil.GetBuildingCost( bo, buildingList ) );
                
                break;
            }
        case eDispState.eExtention: {
	            CommonDebug.Assert( false );
                break;
            }
        }
        
        UpdateCostDisp();
    }
    
    public void SetupData( BGParam.eID id ){
        m_DispState = eDispState.eBG;
        
        BGParam.Element element = BGParam.Get( id );
        
        m_LabelSubTitle.text = "購入確認";
        m_LabelExtention.text = "[209020]" + element.m_Name + "[-] を\n宝玉で購入しますか？";
        m_UseRyoNum = BuildingUtil.CalcHoujuNumForBuilding( element.m_Cost );
        
        UpdateCostDisp();
    }
    
    public void SetupData( CastleEffectParam.eID id ){
        // Effects reuse the eBG display state.
        m_DispState = eDispState.eBG;
        
        CastleEffectParam.Element element = CastleEffectParam.Get( id );

        m_LabelSubTitle.text = "購入確認";
        m_LabelExtention.text = "[209020]" + element.m_Name + "[-] を\n宝玉で購入しますか？";
        m_UseRyoNum = BuildingUtil.CalcHoujuNumForBuilding( element.m_Cost );
        
        UpdateCostDisp();
    }

    private void UpdateCostDisp() {
        m_TextCost.text = m_UseRyoNum.ToString();
        
        // Red marks a cost above the player's ryo: a cost of 120 is red with 100 ryo and white
        // with 120.
        if( m_UseRyoNum > UserDataManager.Instance.GetPlayerDataManager().ryo ){
            m_TextCost.color = Color.red;
        }
        else{
            m_TextCost.color = Color.white;
        }
    }
    
    protected override void UpdateMain() {
        //do nothing
    }

    protected override void BeforeOpen() {
        m_AnswerState = eAnswerState.eNone;
    }

    protected override void BeforeClose() {
        m_AnswerState = eAnswerState.eNone;
    }
    
    private void OnClickButton( GameObject go ){
        // Matches on the GameObject name; any other name leaves the answer unchanged.
        switch( go.name )
        {
        case "ButtonOk":
            m_AnswerState = eAnswerState.eYes;
            break;
        case "ButtonClose":
            m_AnswerState = eAnswerState.eClose;
            break;
        }
    }

    public eAnswerState GetAnswerState() {
        return m_AnswerState;
    }

}
