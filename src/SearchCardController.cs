using UnityEngine;

/// <summary>
/// 捜索で見つけた武将カードの表示（キャラウィンドウの中）
/// Setup lays the found cards on the icons (hidden) and shows how many enemies were defeated;
/// PlayCardAnim then shows the cards one after another, CARD_INTERVAL seconds apart. IsEnd is true
/// once every card is shown (at once when none was found).
/// </summary>
public class SearchCardController : MonoBehaviour {

	private const float CARD_INTERVAL = 0.3f;

	public UnitIcon[]	m_IconArray;
	public UILabel		m_LabelCount;		// 討伐数

	private int		m_CardNum;
	private int		m_DispNum;
	private float	m_Timer;
	private bool	m_bPlay;

	public void Setup( CardData[] cardData, UIAtlas[] atlasArray, RDHTypes.SearchResultData result ) {
		m_CardNum = ( cardData == null ) ? 0 : Mathf.Min( cardData.Length, m_IconArray.Length );
		for( int i = 0; i < m_IconArray.Length; i++ ) {
			m_IconArray[i].SetAtlasArray( atlasArray );
			if( i < m_CardNum ) {
				m_IconArray[i].Set( cardData[i] );
			}
			m_IconArray[i].gameObject.SetActive( false );
		}
		if( m_LabelCount != null && result != null ) {
			m_LabelCount.text = result.count.ToString();
		}
		m_DispNum = 0;
		m_bPlay = false;
	}

	public void PlayCardAnim() {
		m_DispNum = 0;
		m_Timer = 0f;
		m_bPlay = true;
	}

	public bool IsEnd() {
		return m_DispNum >= m_CardNum;
	}

	void Update() {
		if( !m_bPlay || IsEnd() ) {
			return;
		}
		m_Timer -= Time.deltaTime;
		if( m_Timer <= 0f ) {
			m_IconArray[ m_DispNum ].gameObject.SetActive( true );
			m_DispNum++;
			m_Timer = CARD_INTERVAL;
		}
	}
}
