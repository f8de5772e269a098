using UnityEngine;

/// <summary>
/// MAX equals the number of modes (2). Add new modes before MAX so that it stays the count.
/// </summary>
public enum EFFECT_BLENDING_MODE {
	BLEND,		//ブレンド
	
	ADDITIVE,	//加算
	

	MAX,
}

/// <summary>
/// MAX equals 3, the number of write modes. Any new mode belongs before it.
/// </summary>
public enum EFFECT_WRITE_MODE {
	ZTEST_ON,	//Z有
	ZTEST_OFF,	//Z無
	SPRITE,		//スプライト
	
	MAX,
}

/// <summary>
/// The members keep their declaration order: PRE is 0, ORDINARY is 1 and DEFERRED is 2. MAX is the
/// count, 3.
/// </summary>
public enum EFFECT_RENDER_ORDER
{
	PRE,
	ORDINARY,
	DEFERRED,

	MAX,
}
