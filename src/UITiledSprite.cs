/*
 * Reuses the sliced sprite's behaviour but reports its type as Tiled.
 */
using UnityEngine;

//タイル貼りするスプライトを実装したクラス
[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
    public override Type type { get { return Type.Tiled; } }
}
