/*
 * Plays a building's sprite animation from one row of the animation table. Setup stores the
 * texture names and frame sets and leaves the component disabled, Begin enables it and calls
 * CorrectFrame, and End disables it. CorrectFrame chooses the sprite and frame, at random or in
 * step with a shared global frame counter, and SpriteHack sends that texture name to the owning
 * BuildingObject.
 */
using UnityEngine;

public class BuildingAnimation : MeteoAnimationNotEditor {

	int								m_TotalAnimFrame	= 0;	// スプライトアニメーションの１周期のフレーム数
	
	bool							m_bPlayable = false;		// このBuildingAnimationが使われるかどうか
	bool							m_bRandamPlay = false;		// 再生順が毎回ランダムかどうか

	BuildingObject					m_BuildingObject;	// テクスチャ名を通知する施設Instance
	
	public void						Setup(BuildingObject bo, int buildingSize, string[] spriteNameArray, MeteoAnimationNotEditor.clsAnimSet[] frameArray, bool bRandam) {
		m_AnimInfo			= frameArray;

		// Fewer than two textures or two frame sets counts as no animation; m_AnimInfo is still
		// assigned, but Begin and CorrectFrame then do nothing.
		if (spriteNameArray==null || spriteNameArray.Length<=1 || frameArray==null || frameArray.Length<=1) {
			//--------------------
			// 配列数が１以下ならば、このアニメーションはないとする

			m_bPlayable			= false;

			End();
			return;
		}else {
			m_bPlayable			= true;
		}

		// 0要素目から始める
		mAnimIdx			= 0;

		// アニメーション配置方式
		m_bRandamPlay		= bRandam;

		mSprite				= base.gameObject.GetComponent<UISprite>();
		m_BuildingObject	= bo;
		
		
		mSpriteName			= spriteNameArray;



		// アニメーションフレーム数加算
		m_TotalAnimFrame		= 0;
		// Cycle length used by CorrectFrame's modulo; only m_FrameFront is summed.
		foreach (MeteoAnimationNotEditor.clsAnimSet frame in frameArray) {
			m_TotalAnimFrame	+= frame.m_FrameFront;
		}

		// 一旦アニメーションはしないように止める
		enabled				= false;
	}	// public void Setup(BuildingObject bo, int buildingSize, string[] spriteNameArray, MeteoAnimationNotEditor.clsAnimSet[] frameArray, bool bRandam)

	/// <summary>
	/// 再生順によって、何フレーム目を指しているのかを合わせて、即座にテクスチャを変更
	/// </summary>
	public void		CorrectFrame() {
		// アニメーションしないやつならば、はじく
		if (!m_bPlayable) {
			return;
		}


		// 毎回どのアニメから再生するかがランダムかどうか
		if (m_bRandamPlay) {
			//--------------------
			// ランダム再生

			// アニメをランダム化して、
			mAnimIdx				= Helper.GetIRandom(0, mSpriteName.Length - 1);

			// フレーム数もランダム化する
			mFrameCount				= Helper.GetIRandom(0, m_AnimInfo[mAnimIdx].m_FrameFront-1);

			// 終了すべきフレーム数も記録しておく
			mEndFrame				= m_AnimInfo[mAnimIdx].m_FrameFront;

			// BuildingObjectに教えて
			SpriteHack();

			return;
		}else {

			//--------------------
			// 全体の再生フレームはAnimationFrameCounterが持っているので、それに合わせる
			int framecount			= (int)AnimationFrameCounter.GetFrameCount() % m_TotalAnimFrame;


			// Subtracts each segment length until the remainder falls inside one. Example: frames
			// 10, 20, 5 total 35; a counter of 47 becomes 12, passes segment 0 leaving 2, and
			// stops in segment 1 at frame 2.
			for (int i=0; i<m_AnimInfo.Length; i++) {
				if (framecount - m_AnimInfo[i].m_FrameFront < 0) {
					// どのアニメで何フレーム目から始めるかがわかったので設定
					mAnimIdx		= i;
					mFrameCount		= framecount;

					// 終了すべきフレーム数も記録しておく
					mEndFrame		= m_AnimInfo[mAnimIdx].m_FrameFront;


					break;
				}else {
					framecount		-= m_AnimInfo[i].m_FrameFront;
				}
			}

			// BuildingObjectに教えて
			SpriteHack();

			return;
		}

	}	// public void		CorrectFrame()

	/// <summary>
	/// 施設にテクスチャ名を通知し、終了フレームを設定
	/// </summary>
	protected override void		SpriteHack() {
		// Needs a prior playable Setup, which sets m_BuildingObject and mSpriteName.
		m_BuildingObject.UpdateTextureName(mSpriteName[mAnimIdx]);

		if (mAnimType == MeteoAnimationNotEditor.eAnimType.Loop || mAnimType == MeteoAnimationNotEditor.eAnimType.OneShot) {
			//--------------------
			mEndFrame	= m_AnimInfo[mAnimIdx].m_FrameFront;

		}else if (mAnimType == MeteoAnimationNotEditor.eAnimType.PingPong) {
			//--------------------
			// 折り返し中ならば後方のフレーム数、そうでなければ前方のフレーム数
			if (mAnimVec) {
				mEndFrame	= m_AnimInfo[mAnimIdx].m_FrameBack;
			}else {
				mEndFrame	= m_AnimInfo[mAnimIdx].m_FrameFront;
			}
		}

	}	// protected override void		SpriteHack()

	/// <summary>
	/// 再生開始
	/// </summary>
	public void		Begin() {
		// アニメーションしないやつならば、はじく
		if (!m_bPlayable) {
			return;
		}

		enabled			= true;

		CorrectFrame();
	}

	/// <summary>
	/// 再生終了
	/// </summary>
	public void		End() {
		enabled		= false;
	}

}	// public class BuildingAnimation : MeteoAnimationNotEditor
