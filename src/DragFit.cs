using UnityEngine;

/// <summary>
/// ドラック終了時にグリッドにフィットさせる処理
/// </summary>
public class DragFit 
{
  /// <summary>
  /// Snaps a dragged panel along x to the nearest cell step from the base position over FIT_TIME
  /// seconds.
  /// </summary>
  const float FIT_TIME = 0.2f;//フィットさせる時間の長さ
  public const float START_FIT_DIFF = 5.0f;//フィットさせ始める際の差分

  private bool m_bStart = false;
  private bool m_bFinished = false;
  private float m_fTimer = 0.0f;
  private Vector3 m_SrcPos = Vector3.zero;
  private Vector3 m_DstPos = Vector3.zero;
  private UIDraggablePanel m_DraggablePanel;
  private Vector3 m_CurrentPos = Vector3.zero;
  private float m_CellHeight = 0.0f;
  private Vector3 m_BaseLocalPosition = Vector3.zero;//セルテーブルが最初に生成された位置
  private Vector3 m_Offset = Vector3.zero;
  private Vector4 m_InitClipRange = Vector4.zero;

  public void Initialize(Vector3 localPosition)
  {
    m_BaseLocalPosition = localPosition;
  }

  public Vector3 GetBasePos(){return m_BaseLocalPosition;}

  public bool IsStart(){return m_bStart;}
  public void Off(){m_bStart = false;}//強制的に終了

  public bool IsFinished(){return m_bFinished;}
  /// <summary>
  /// Resets the clip range x to 0 and the other components to the values captured in
  /// SetDraggablePanel; it needs that call first.
  /// </summary>
  public void ResetFinished()
  {
    var clipRange = m_DraggablePanel.panel.clipRange;//描画領域を初期値に戻す
    clipRange.x = 0;
    clipRange.y = m_InitClipRange.y;
    clipRange.z = m_InitClipRange.z;
    clipRange.w = m_InitClipRange.w;
    m_DraggablePanel.panel.clipRange = clipRange;
    m_bFinished = false;
  }

  public Vector3 GetOffset(){return m_Offset;}

  public void SetCellHeight(float cellHeight){m_CellHeight = cellHeight;}
  public float GetCellHeight(){return m_CellHeight;}

  public void SetDraggablePanel(UIDraggablePanel DraggablePanel)
  {
    m_DraggablePanel = DraggablePanel;
    m_InitClipRange.x = m_DraggablePanel.panel.clipRange.x;
    m_InitClipRange.y = m_DraggablePanel.panel.clipRange.y;
    m_InitClipRange.z = m_DraggablePanel.panel.clipRange.z;
    m_InitClipRange.w = m_DraggablePanel.panel.clipRange.w;
  }

  public void Start(Vector3 SrcPos)
  {
    m_CurrentPos = SrcPos;
    m_SrcPos = SrcPos;
    // C# % keeps the sign of the dividend, and a remainder past half a cell is shifted by one cell
    // so the snap goes to the nearest grid line; e.g. offset 130 with cell 100 gives diff 30 and a
    // target 30 units back, -130 moves 30 forward. A cell height of 0 yields NaN.
    float diff = (SrcPos.x - m_BaseLocalPosition.x)%(m_CellHeight);//どの程度パネル毎に用意されたグリッド位置から離れているか
    if(Mathf.Abs(diff) > Mathf.Abs(m_CellHeight)*0.5f){diff -= Mathf.Sign(diff)*Mathf.Abs(m_CellHeight);}
    Vector3 pos = m_CurrentPos;
    pos.x -= diff;//最も近いグリッド位置をセット
    m_DstPos = pos; 
    m_bStart = true;
    m_fTimer = 0.0f;
    m_Offset = Vector3.zero;
  }

  public void UpdateMain()
  {
    if(!m_bStart){return;}

    m_fTimer += Time.deltaTime;
    // rate past 1 is clamped so the final frame lands exactly on the target and marks the fit
    // finished.
    var rate = m_fTimer/FIT_TIME;
    if(rate > 1.0f)
    {
      rate = 1.0f;
      m_bStart = false;
      m_bFinished = true;
    }

    var pos = Vector3.Lerp(m_SrcPos,m_DstPos,rate);
    // m_Offset is this frame's movement, read by callers through GetOffset.
    m_Offset = m_CurrentPos - pos;
    m_CurrentPos = pos;
    m_DraggablePanel.SetPos(pos);
  }
}
