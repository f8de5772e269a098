/*
 * Drives the battle's step-by-step flow and its computer-controlled turns, and also rolls defeat
 * drops and merges status changes. Each ProcessBase subclass is advanced by repeated Exec calls.
 * The first call runs Init once and sets m_init, and every call runs ExecLocal; isFinished and
 * reserved report progress back to the caller. All steps share the BattleMainManager held in a
 * static field. ProcessAI walks unit lists in a fixed job order and hands each living unit to its
 * own AI. CheckDrop and GetDropCardLevel draw rewards from the CPU battle tables, and the
 * AdjustStatusChange overloads fold skill effects and this turn's history into one StatusChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
    /// <summary>
    /// Base step. Subclasses override Init for one-time setup and ExecLocal for per-call work. They
    /// override isFinished when completion means more than "Init has run".
    /// </summary>
    private abstract class ProcessBase
    {
        /// <summary>
        /// Set by Exec only after Init returns. The base isFinished and reserved both read it, so a
        /// plain step counts as finished straight after its first Exec.
        /// </summary>
        protected bool m_init;

        /// <summary>
        /// Shared by every step. The first constructor that finds it null fills it from
        /// BattleMainManager.Instance, and later constructions reuse that same reference.
        /// </summary>
        protected static BattleMainManager s_battleMgr = null;

        public virtual BattleMainManager.eState state
        {
            get
            {
                return BattleMainManager.eState.None;
            }
        }

        /// <summary>
        /// True only before the first Exec, while isFinished is still false. With the base
        /// isFinished this is simply !m_init.
        /// </summary>
        public virtual bool reserved
        {
            get
            {
                return !this.m_init && !this.isFinished;
            }
        }

        public virtual bool isFinished
        {
            get
            {
                return this.m_init;
            }
        }

        public virtual int turn
        {
            get;
            set;
        }

        public virtual bool aborted
        {
            get;
            set;
        }

        public int group
        {
            get;
            set;
        }

        /// <summary>
        /// Base constructors run before a subclass constructor body, so s_battleMgr is already
        /// filled when PROC_StateChange, PROC_GridFocusing and PROC_SelectUnit use it in their own
        /// constructors.
        /// </summary>
        public ProcessBase()
        {
            if (BattleMainManager.ProcessBase.s_battleMgr == null)
            {
                BattleMainManager.ProcessBase.s_battleMgr = BattleMainManager.Instance;
            }
        }

        protected virtual void Init()
        {
        }

        /// <summary>
        /// Init runs on the same call as the first ExecLocal, and before it. m_init is set only
        /// after Init returns, so if Init throws, the next Exec calls Init again.
        /// </summary>
        public virtual void Exec()
        {
            if (!this.m_init)
            {
                this.Init();
                this.m_init = true;
            }
            this.ExecLocal();
        }

        protected virtual void ExecLocal()
        {
        }

        public virtual void Clear()
        {
        }

        public virtual void Back()
        {
        }

        /// <summary>
        /// Marks the step aborted and hides the movable, attack, skill and build overlays, the
        /// command lists and both status panels. It does not touch m_init, so isFinished keeps its
        /// current value.
        /// </summary>
        public virtual void Abort()
        {
            this.aborted = true;
            BattleMainManager.ProcessBase.s_battleMgr.HideMovableArea(false);
            BattleMainManager.ProcessBase.s_battleMgr.HideAttackRange(false);
            BattleMainManager.ProcessBase.s_battleMgr.HideSkillArea(false);
            BattleMainManager.ProcessBase.s_battleMgr.HideDecideCancelCommand();
            BattleMainManager.ProcessBase.s_battleMgr.HideTargetUnitStatus();
            BattleMainManager.ProcessBase.s_battleMgr.HideUnitStatus();
            BattleMainManager.ProcessBase.s_battleMgr.HideRootCommandList();
            BattleMainManager.ProcessBase.s_battleMgr.HideAttackCommandList();
            BattleMainManager.ProcessBase.s_battleMgr.HideBuildRange();
        }

        public virtual void Settle()
        {
        }

        /// <summary>
        /// Removes the nested-type prefix from the runtime type name. For example,
        /// "BattleMainManager+PROC_GridFocusing" becomes "GridFocusing".
        /// </summary>
        public override string ToString()
        {
            return base.GetType().ToString().Substring("BattleMainManager+PROC_".Length);
        }
    }

    /// <summary>
    /// Calls a delegate once, on the first Exec. Because isFinished is inherited, the step reports
    /// finished right after that call.
    /// </summary>
    private class PROC_Callback : ProcessBase
    {
        private Callback m_callback;

        public PROC_Callback(Callback cb)
        {
            this.m_callback = cb;
        }

        protected override void Init()
        {
            this.m_callback();
        }

        public override string ToString()
        {
            // Reports the delegate's method name instead of the stripped type name.
            return this.m_callback.Method.Name;
        }
    }

    /// <summary>
    /// The manager's state changes as soon as this step is constructed, not when it executes. Its
    /// Exec adds nothing, and it counts as finished after the first Exec.
    /// </summary>
    private class PROC_StateChange : ProcessBase
    {
        public PROC_StateChange(eState state)
        {
            BattleMainManager.ProcessBase.s_battleMgr.SetState(state);
        }
    }

    /// <summary>
    /// Scrolls the background panel so that a grid cell lands at a chosen fraction of the screen,
    /// easing in over a fixed time.
    /// </summary>
    private class PROC_GridFocusing : ProcessBase
    {
        private eLocalState m_localState;

        private Vector2 m_grid;

        private Vector2 m_bgMoveStartPos;

        private Vector2 m_bgMoveEndPos;

        /// <summary>
        /// Seconds elapsed since the scroll began. Init resets it, and ExecLocal adds
        /// Time.deltaTime to it on each call.
        /// </summary>
        private float focusingW;

        private float m_offsetX;
        private float m_offsetY;

        private float m_waitTime;

        /// <summary>
        /// The offsets are fractions of Screen.width and Screen.height that give the cell's target
        /// screen point. centeringEnd is cleared here and stays false until the first ExecLocal
        /// moves the panel.
        /// </summary>
        public PROC_GridFocusing(Vector2 grid, float x_Offset = 0.5f, float y_Offset = 0.25f, float waitTime = 0.25f)
        {
            this.m_localState = eLocalState.WaitFocusing;
            this.focusingW = 0f;
            this.m_grid = grid;
            this.m_offsetX = x_Offset;
            this.m_offsetY = y_Offset;
            this.m_waitTime = waitTime;
            BattleMainManager.ProcessBase.s_battleMgr.centeringEnd = false;
        }

        protected override void Init()
        {
            // Start and end points are taken on the first Exec rather than at construction, so the
            // scroll begins from wherever the panel sits at that moment.
            Vector2 screenPos = BattleMainManager.ProcessBase.s_battleMgr.GetGridManager().GridPosToScreenPos(this.m_grid);
            Vector2 clipScale = Vector2.zero;
            // Converts screen pixels into panel units by the ratio of clip size to screen size.
            // For example, a 640-wide clip on a 1280-wide screen gives 0.5, so a cell at x 400
            // with a target of 640 needs a 240 px move, which is 120 units.
            clipScale.x = BattleMainManager.ProcessBase.s_battleMgr.GetGridManager().m_RistrictPanel.clipRange.z / (float)Screen.width;
            clipScale.y = BattleMainManager.ProcessBase.s_battleMgr.GetGridManager().m_RistrictPanel.clipRange.w / (float)Screen.height;
            Vector2 target = new Vector2((float)Screen.width * this.m_offsetX, (float)Screen.height * this.m_offsetY);
            Vector2 delta = target - screenPos;
            delta.x *= clipScale.x;
            delta.y *= clipScale.y;
            // The panel is shifted by the converted delta so that the cell moves onto the target
            // point.
            Vector2 endValue = new Vector2(BattleMainManager.ProcessBase.s_battleMgr.m_bgPanel.transform.localPosition.x + delta.x, BattleMainManager.ProcessBase.s_battleMgr.m_bgPanel.transform.localPosition.y + delta.y);
            this.m_bgMoveStartPos = BattleMainManager.ProcessBase.s_battleMgr.m_bgPanel.transform.localPosition;
            this.m_bgMoveEndPos = endValue;
            this.focusingW = 0f;
        }

        /// <summary>
        /// Does work only while WaitFocusing. Once the scroll has finished, further Exec calls
        /// return at once.
        /// </summary>
        protected override void ExecLocal()
        {
            eLocalState localState = this.m_localState;
            if (localState != eLocalState.WaitFocusing)
            {
                return;
            }
            this.focusingW += Time.deltaTime;
            float duration = this.m_waitTime;
            // While a TutorialMainManager instance exists, the scroll always lasts 0.4 seconds,
            // whatever waitTime was passed in.
            if (TutorialMainManager.Instance != null)
            {
                duration = 0.4f;
            }
            float progress = this.focusingW / duration;
            progress = Mathf.Clamp(progress, 0f, 1f);
            // Applies a sine ease-out. For example, a raw progress of 0.5 maps to about 0.707, so
            // the motion is quick at first and slows near the end.
            progress = Mathf.Sin(progress * 3.14159274f / 2f);
            Vector2 position = Vector2.Lerp(this.m_bgMoveStartPos, this.m_bgMoveEndPos, progress);
            BattleMainManager.ProcessBase.s_battleMgr.m_bgPanel.transform.localPosition = position;
            UIPanel panel = BattleMainManager.ProcessBase.s_battleMgr.m_bgPanel.GetComponent<UIPanel>();
            // Moves the clip centre opposite to the panel's local position, so the clipped window
            // stays fixed on screen while the content under it scrolls.
            Vector4 clipRange = panel.clipRange;
            clipRange.x = -position.x;
            clipRange.y = -position.y;
            panel.clipRange = clipRange;
            // The frame that reaches the full duration already has progress clamped to 1. The
            // panel therefore sits exactly at the end point when the state flips.
            if (this.focusingW >= duration)
            {
                this.m_localState = eLocalState.FinishedFocusing;
            }
            // Set on every frame that moves the panel, so it is true from the first moving frame
            // onward.
            BattleMainManager.ProcessBase.s_battleMgr.centeringEnd = true;
        }

        /// <summary>
        /// Completion depends on the scroll time elapsing, not on Init having run.
        /// </summary>
        public override bool isFinished
        {
            get
            {
                return this.m_localState == eLocalState.FinishedFocusing;
            }
        }

        private enum eLocalState
        {
            WaitFocusing,
            FinishedFocusing
        }
    }

    private partial class PROC_SelectUnit : ProcessBase
    {
        private BattleUnit m_unit;

        private eLocalState m_localState;

        private bool m_resetDispState;

        private bool m_bFocus;

        private bool m_bDispStatus;

        private bool m_bActionable;

        private ProcessBase m_focusProc;

        private float m_StateCnt;

        /// <summary>
        /// Finds the unit by user and deck through the manager. Both constructors start in
        /// WaitUnitCentering with a zero state timer and enable the TweenScale component on the
        /// unit's commander object.
        /// </summary>
        public PROC_SelectUnit(int userID, int deckID, bool focus = true, bool dispStatus = true)
        {
            this.m_unit = BattleMainManager.ProcessBase.s_battleMgr.GetUnit(userID, deckID);
            this.m_localState = eLocalState.WaitUnitCentering;
            this.m_bFocus = focus;
            this.m_bDispStatus = dispStatus;
            this.m_StateCnt = 0f;
            this.m_unit.m_Commander.GetComponent<TweenScale>().enabled = true;
        }

        /// <summary>
        /// Does the same setup as the other constructor, for a unit the caller has already
        /// resolved.
        /// </summary>
        public PROC_SelectUnit(BattleUnit unit, bool focus = true, bool dispStatus = true)
        {
            this.m_unit = unit;
            this.m_localState = eLocalState.WaitUnitCentering;
            this.m_bFocus = focus;
            this.m_bDispStatus = dispStatus;
            this.m_StateCnt = 0f;
            this.m_unit.m_Commander.GetComponent<TweenScale>().enabled = true;
        }
    }

    /// <summary>
    /// Runs unit AI for one corps. Within a branch, each job type takes its own full pass over the
    /// list, so every unit of one job acts before any unit of the next.
    /// </summary>
    private void ProcessAI(BattleUtil.eCorps corps)
    {
        // When corps is the local side and player AI is off, only that side's towers act. Towers
        // are recognised by an invalid job type together with the Tower unit type.
        if (corps == this.ownCorps && !this.m_enablePlayerAI)
        {
            int i = 0;
            int count = this.m_unitManager.unitList.Count;
            // The count is read once before each pass, so units appended while this pass runs are
            // not visited by it.
            while (i < count)
            {
                BattleUnit battleUnit = this.m_unitManager.unitList[i];
                if (battleUnit.jobType == CardParam.eJobType.eInvalid && battleUnit.UnitType == BattleUnit.eUnitType.Tower)
                {
                    if (battleUnit.corps == corps)
                    {
                        this.ProcessAI(battleUnit);
                    }
                }
                i++;
            }
        }
        else if (corps == BattleUtil.eCorps.East)
        {
            // East side: the passes run in the order cavalry, lancer, archer, artillery, ninja,
            // gun cavalry, then towers. Each pass rescans the whole east list.
            int cavalryIndex = 0;
            int cavalryCount = this.m_unitManager.eastUnitList.Count;
            while (cavalryIndex < cavalryCount)
            {
                BattleUnit cavalry = this.m_unitManager.eastUnitList[cavalryIndex];
                if (cavalry.jobType == CardParam.eJobType.eCavalry)
                {
                    this.ProcessAI(cavalry);
                }
                cavalryIndex++;
            }
            int lancerIndex = 0;
            int lancerCount = this.m_unitManager.eastUnitList.Count;
            while (lancerIndex < lancerCount)
            {
                BattleUnit lancer = this.m_unitManager.eastUnitList[lancerIndex];
                if (lancer.jobType == CardParam.eJobType.eLancer)
                {
                    this.ProcessAI(lancer);
                }
                lancerIndex++;
            }
            int archerIndex = 0;
            int archerCount = this.m_unitManager.eastUnitList.Count;
            while (archerIndex < archerCount)
            {
                BattleUnit archer = this.m_unitManager.eastUnitList[archerIndex];
                if (archer.jobType == CardParam.eJobType.eArcher)
                {
                    this.ProcessAI(archer);
                }
                archerIndex++;
            }
            int artilleryIndex = 0;
            int artilleryCount = this.m_unitManager.eastUnitList.Count;
            while (artilleryIndex < artilleryCount)
            {
                BattleUnit artillery = this.m_unitManager.eastUnitList[artilleryIndex];
                if (artillery.jobType == CardParam.eJobType.eArtillery)
                {
                    this.ProcessAI(artillery);
                }
                artilleryIndex++;
            }
            int ninjaIndex = 0;
            int ninjaCount = this.m_unitManager.eastUnitList.Count;
            while (ninjaIndex < ninjaCount)
            {
                BattleUnit ninja = this.m_unitManager.eastUnitList[ninjaIndex];
                if (ninja.jobType == CardParam.eJobType.eNinja)
                {
                    this.ProcessAI(ninja);
                }
                ninjaIndex++;
            }
            int gunCavalryIndex = 0;
            int gunCavalryCount = this.m_unitManager.eastUnitList.Count;
            while (gunCavalryIndex < gunCavalryCount)
            {
                BattleUnit gunCavalry = this.m_unitManager.eastUnitList[gunCavalryIndex];
                if (gunCavalry.jobType == CardParam.eJobType.eGunCavalry)
                {
                    this.ProcessAI(gunCavalry);
                }
                gunCavalryIndex++;
            }
            int towerIndex = 0;
            int towerCount = this.m_unitManager.eastUnitList.Count;
            while (towerIndex < towerCount)
            {
                BattleUnit tower = this.m_unitManager.eastUnitList[towerIndex];
                if (tower.jobType == CardParam.eJobType.eInvalid && tower.UnitType == BattleUnit.eUnitType.Tower)
                {
                    this.ProcessAI(tower);
                }
                towerIndex++;
            }
            // Neutral towers act within East's processing only when it is not the local player's
            // turn and the local side is West.
            if (!this.isMyTurn && this.ownCorps == BattleUtil.eCorps.West)
            {
                int neutralIndex = 0;
                int neutralCount = this.m_unitManager.neutralUnitList.Count;
                while (neutralIndex < neutralCount)
                {
                    BattleUnit neutral = this.m_unitManager.neutralUnitList[neutralIndex];
                    if (neutral.jobType == CardParam.eJobType.eInvalid && neutral.UnitType == BattleUnit.eUnitType.Tower)
                    {
                        this.ProcessAI(neutral);
                    }
                    neutralIndex++;
                }
            }
        }
        else
        {
            // Any corps other than East, apart from the case handled first, uses the west list
            // with the same job order.
            int cavalryIndex = 0;
            int cavalryCount = this.m_unitManager.westUnitList.Count;
            while (cavalryIndex < cavalryCount)
            {
                BattleUnit cavalry = this.m_unitManager.westUnitList[cavalryIndex];
                if (cavalry.jobType == CardParam.eJobType.eCavalry)
                {
                    this.ProcessAI(cavalry);
                }
                cavalryIndex++;
            }
            int lancerIndex = 0;
            int lancerCount = this.m_unitManager.westUnitList.Count;
            while (lancerIndex < lancerCount)
            {
                BattleUnit lancer = this.m_unitManager.westUnitList[lancerIndex];
                if (lancer.jobType == CardParam.eJobType.eLancer)
                {
                    this.ProcessAI(lancer);
                }
                lancerIndex++;
            }
            int archerIndex = 0;
            int archerCount = this.m_unitManager.westUnitList.Count;
            while (archerIndex < archerCount)
            {
                BattleUnit archer = this.m_unitManager.westUnitList[archerIndex];
                if (archer.jobType == CardParam.eJobType.eArcher)
                {
                    this.ProcessAI(archer);
                }
                archerIndex++;
            }
            int artilleryIndex = 0;
            int artilleryCount = this.m_unitManager.westUnitList.Count;
            while (artilleryIndex < artilleryCount)
            {
                BattleUnit artillery = this.m_unitManager.westUnitList[artilleryIndex];
                if (artillery.jobType == CardParam.eJobType.eArtillery)
                {
                    this.ProcessAI(artillery);
                }
                artilleryIndex++;
            }
            int ninjaIndex = 0;
            int ninjaCount = this.m_unitManager.westUnitList.Count;
            while (ninjaIndex < ninjaCount)
            {
                BattleUnit ninja = this.m_unitManager.westUnitList[ninjaIndex];
                if (ninja.jobType == CardParam.eJobType.eNinja)
                {
                    this.ProcessAI(ninja);
                }
                ninjaIndex++;
            }
            int gunCavalryIndex = 0;
            int gunCavalryCount = this.m_unitManager.westUnitList.Count;
            while (gunCavalryIndex < gunCavalryCount)
            {
                BattleUnit gunCavalry = this.m_unitManager.westUnitList[gunCavalryIndex];
                if (gunCavalry.jobType == CardParam.eJobType.eGunCavalry)
                {
                    this.ProcessAI(gunCavalry);
                }
                gunCavalryIndex++;
            }
            int towerIndex = 0;
            int towerCount = this.m_unitManager.westUnitList.Count;
            while (towerIndex < towerCount)
            {
                BattleUnit tower = this.m_unitManager.westUnitList[towerIndex];
                if (tower.jobType == CardParam.eJobType.eInvalid && tower.UnitType == BattleUnit.eUnitType.Tower)
                {
                    this.ProcessAI(tower);
                }
                towerIndex++;
            }
            // This mirrors the East branch: neutral towers act here when it is not the local
            // player's turn and the local side is East.
            if (!this.isMyTurn && this.ownCorps == BattleUtil.eCorps.East)
            {
                int neutralIndex = 0;
                int neutralCount = this.m_unitManager.neutralUnitList.Count;
                while (neutralIndex < neutralCount)
                {
                    BattleUnit neutral = this.m_unitManager.neutralUnitList[neutralIndex];
                    if (neutral.jobType == CardParam.eJobType.eInvalid && neutral.UnitType == BattleUnit.eUnitType.Tower)
                    {
                        this.ProcessAI(neutral);
                    }
                    neutralIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Dead units are skipped, so each AI pass only ever calls AI on living units.
    /// </summary>
    private void ProcessAI(BattleUnit unit)
    {
        if (!unit.isDeadTSafe)
        {
            unit.AI();
        }
    }

    /// <summary>
    /// Thin wrapper over MathFunc's other-thread range draw. Both the card pick and the
    /// commander-level pick go through it.
    /// </summary>
    private int RandomRangeTSafe(int min, int max)
    {
        return MathFunc.RandomRangeToOtherThread(min, max);
    }

    private float RandomFloatTSafe()
    {
        return MathFunc.RandomValueToOtherThread();
    }

    /// <summary>
    /// Builds a single-element drop array for a defeated unit. At most one kind of reward results:
    /// a card is tried first, then zeni only if no card came out, then kome only if neither did.
    /// </summary>
    private RDHTypes.DropData[] CheckDrop(BattleUnit target)
    {
        RDHTypes.DropData dropData = new RDHTypes.DropData();
        RDHTypes.DropData[] drops = new RDHTypes.DropData[1];
        dropData.playerId = target.userID;
        dropData.deckId = target.deckID;
        dropData.cardId = 0;
        dropData.zeni = 0;
        dropData.kome = 0;
        // The current CPU battle's multiplier. It scales every card, zeni and kome rate below.
        float dropFactor = this.m_currentCPUBattle.m_DropFactor;
        // Units of the local side return an entry that carries their ids with zero card, zeni and
        // kome, and no random draw is made.
        if (target.corps == this.ownCorps)
        {
            drops[0] = dropData;
            return drops;
        }
        float bonusRate = 0f;
        // One roll is shared by all rarities, so the rarity chosen depends on which scaled rates
        // reach this single value.
        float roll = this.RandomFloatTSafe();
        cpu_battle_drop_card.Element cardDrop = cpu_battle_drop_card.Get((cpu_battle_drop_card.eID)this.m_currentCPUBattle.m_DropCardType);
        int rarity = -1;
        List<cpu_battle_drop_card.RarityRate> rarityRates = new List<cpu_battle_drop_card.RarityRate>();
        // Index i of m_rates is the rarity. The city skill adds a per-rarity bonus only when it
        // has a nonzero entry at that index.
        for (int i = 0; i < cardDrop.m_rates.Length; i++)
        {
            bonusRate = 0f;
            if (this.citySkillParam != null && this.citySkillParam.m_DropCardRate.Length > i && this.citySkillParam.m_DropCardRate[i] != 0f)
            {
                bonusRate = this.citySkillParam.m_DropCardRate[i];
            }
            cpu_battle_drop_card.RarityRate item = new cpu_battle_drop_card.RarityRate();
            // For example, a base of 0.2 plus a bonus of 0.05, with a factor of 2, gives a rate of
            // 0.5.
            item.rate = (cardDrop.m_rates[i] + bonusRate) * dropFactor;
            item.rarity = i;
            rarityRates.Add(item);
        }
        // Sorts descending by rate, compared in whole hundredths. Rates that differ by less than
        // 0.01 can end up in either order.
        rarityRates.Sort((cpu_battle_drop_card.RarityRate a, cpu_battle_drop_card.RarityRate b) => (int)(b.rate * 100f) - (int)(a.rate * 100f));
        List<int> candidates = new List<int>();
        CardParam.Element card = CardParam.Get((CardParam.eID)target.unitID);
        // Walks from the highest rate down. A rarity is eligible when its rate is at least the
        // roll, and the first eligible rarity that has any candidate wins. For example, rates 0.5
        // and 0.1 with a roll of 0.3 only ever consider the 0.5 rarity.
        for (int j = 0; j < rarityRates.Count; j++)
        {
            cpu_battle_drop_card.RarityRate rarityRate = rarityRates[j];
            if (rarityRate.rate >= roll)
            {
                rarity = rarityRate.rarity;
                card = CardParam.Get((CardParam.eID)target.unitID);
                if (card != null && !card.m_DropDisable && card.m_Rarity == rarity)
                {
                    candidates.Add(target.unitID);
                }
                // Member ids of zero are empty slots and are skipped.
                foreach (int memberID in target.membersID)
                {
                    if (memberID != 0)
                    {
                        card = CardParam.Get((CardParam.eID)memberID);
                        if (!card.m_DropDisable && card.m_Rarity == rarity)
                        {
                            candidates.Add(memberID);
                        }
                    }
                }
                if (candidates.Count > 0)
                {
                    break;
                }
            }
        }
        // rarity can be set without any candidates being found, so a card is picked only when the
        // candidate list is non-empty.
        if (rarity >= 0 && candidates.Count > 0)
        {
            int index = this.RandomRangeTSafe(0, candidates.Count - 1);
            dropData.cardId = candidates[index];
        }
        // This roll is drawn even when a card has already dropped, so every call for a non-local
        // unit makes three float draws.
        roll = this.RandomFloatTSafe();
        if (dropData.cardId == 0)
        {
            bonusRate = 0f;
            if (this.citySkillParam != null && this.citySkillParam.m_DropZeniRate != 0f)
            {
                bonusRate = this.citySkillParam.m_DropZeniRate;
            }
            // The first entry in GetIDList order whose type matches this battle and whose scaled
            // rate reaches the roll adds its zeni, and the loop stops there.
            foreach (int zeniID in cpu_battle_drop_zeni.GetIDList())
            {
                cpu_battle_drop_zeni.Element zeniDrop = cpu_battle_drop_zeni.Get((cpu_battle_drop_zeni.eID)zeniID);
                if (zeniDrop.m_Type == this.m_currentCPUBattle.m_DropZeniType)
                {
                    float zeniRate = (zeniDrop.m_Rate + bonusRate) * dropFactor;
                    if (zeniRate >= roll)
                    {
                        dropData.zeni += zeniDrop.m_Zeni;
                        break;
                    }
                }
            }
        }
        roll = this.RandomFloatTSafe();
        // Kome is rolled only when neither a card nor zeni came out. It uses the same first-match
        // rule as zeni.
        if (dropData.cardId == 0 && dropData.zeni == 0)
        {
            bonusRate = 0f;
            if (this.citySkillParam != null && this.citySkillParam.m_DropKomeRate != 0f)
            {
                bonusRate = this.citySkillParam.m_DropKomeRate;
            }
            foreach (int komeID in cpu_battle_drop_kome.GetIDList())
            {
                cpu_battle_drop_kome.Element komeDrop = cpu_battle_drop_kome.Get((cpu_battle_drop_kome.eID)komeID);
                if (komeDrop.m_Type == this.m_currentCPUBattle.m_DropKomeType)
                {
                    float komeRate = (komeDrop.m_Rate + bonusRate) * dropFactor;
                    if (komeRate >= roll)
                    {
                        dropData.kome += komeDrop.m_Kome;
                        break;
                    }
                }
            }
        }
        drops[0] = dropData;
        return drops;
    }

    /// <summary>
    /// Returns the level at which a card drops for a CPU party. The level is 1 when the party is
    /// not found or the card is not in the party.
    /// </summary>
    private int GetDropCardLevel(int partyID, int cardID)
    {
        int result = 1;
        cpu_party_list.Element party = cpu_party_list.Get((cpu_party_list.eID)partyID);
        if (party == null)
        {
            return result;
        }
        // A match on the leader takes priority over any commander slot.
        if (party.m_LeaderID == cardID)
        {
            result = party.m_LeaderLv;
        }
        else if (party.m_CommanderID != null)
        {
            // The same card may fill several commander slots. One of those slots is picked at
            // random, and its level is read from m_CommanderLv at the same index.
            List<int> slots = new List<int>();
            for (int i = 0; i < party.m_CommanderID.Length; i++)
            {
                if (party.m_CommanderID[i] == cardID)
                {
                    slots.Add(i);
                }
            }
            if (slots.Count > 0)
            {
                result = party.m_CommanderLv[slots[this.RandomRangeTSafe(0, slots.Count - 1)]];
            }
        }
        return result;
    }

    /// <summary>
    /// Merges one skill's effect into a previous StatusChange, index by index. The optional type
    /// limits the skill to one index, prevent lets prevention counters block state effects, and
    /// cancel enables the skill's cancel modes.
    /// </summary>
    public RDHTypes.StatusChange AdjustStatusChange(RDHTypes.StatusChange prevSC, BattleSkillParam.Element elem, BattleUnit target, bool prevent = false, BattleSkillParam.eValueType type = BattleSkillParam.eValueType.None, bool cancel = true)
    {
        RDHTypes.StatusChange result = new RDHTypes.StatusChange();
        // Holds 25 entries whose index is compared with eValueType. Indexes 0–11 are stat rates,
        // 12–17 are state flags, 18 is scout area, 19–20 are skill range and area, and 21–24 are
        // prevention counters. The flags hold the masked bit value, for example 8, and any nonzero
        // value means the skill sets that flag.
        float[] values = new float[]
        {
            (float)elem.m_Attack,
            (float)elem.m_Diffence,
            (float)elem.m_Move,
            (float)elem.m_Range,
            (float)elem.m_Archer,
            (float)elem.m_Lancer,
            (float)elem.m_Cavalry,
            (float)elem.m_Gunner,
            (float)elem.m_Ninja,
            (float)elem.m_GunCavalry,
            (float)elem.m_Skill,
            (float)elem.m_Cure,
            (float)(elem.m_StateChange & 1),
            (float)(elem.m_StateChange & 2),
            (float)(elem.m_StateChange & 8),
            (float)(elem.m_StateChange & 16),
            (float)(elem.m_StateChange & 32),
            (float)(elem.m_StateChange & 64),
            (float)elem.m_ScoutArea,
            (float)elem.m_ChangeSRange,
            (float)elem.m_ChangeSArea,
            (float)elem.m_PreventSealSkill,
            (float)elem.m_PreventDisCounter,
            (float)elem.m_PreventDisAttack,
            (float)elem.m_PreventDeadlyBlow
        };
        // Cancel mode for each index: 1 clears a buff, 2 clears a debuff, and 3 clears any nonzero
        // previous value. Indexes with zero have no cancel.
        int[] cancelTypes = new int[]
        {
            elem.m_AtkCngCancel,
            elem.m_DefCngCancel,
            elem.m_MovCngCancel,
            elem.m_RanCngCancel,
            elem.m_ArcCngCancel,
            elem.m_LanCngCancel,
            elem.m_CavCngCancel,
            elem.m_GunCngCancel,
            elem.m_NinCngCancel,
            elem.m_GCaCngCancel,
            elem.m_SklCngCancel,
            elem.m_RecCngCancel,
            elem.m_SSkCngCancel,
            elem.m_DCtCngCancel,
            elem.m_DAkCngCancel,
            elem.m_DomCngCancel,
            elem.m_AmbCngCancel,
            elem.m_DRcCngCancel,
            0,
            elem.m_SRgCngCancel,
            elem.m_SArCngCancel,
            0,
            0,
            0,
            0
        };
        // The previous values, in the same index order as values.
        float[] prevValues = new float[]
        {
            prevSC.atk,
            prevSC.def,
            prevSC.mobility,
            prevSC.range,
            prevSC.archer,
            prevSC.spear,
            prevSC.horse,
            prevSC.gun,
            prevSC.ninja,
            prevSC.gun_horse,
            prevSC.skill,
            prevSC.recovery,
            (float)prevSC.seal_skill,
            (float)prevSC.disable_counter,
            (float)prevSC.disable_attack,
            (float)prevSC.doomCnt,
            (float)prevSC.ambush,
            (float)prevSC.disable_recovery,
            (float)prevSC.scoutArea,
            (float)prevSC.skill_range,
            (float)prevSC.skill_area,
            (float)prevSC.prevent_seal_skill,
            (float)prevSC.prevent_disable_counter,
            (float)prevSC.prevent_disable_attack,
            (float)prevSC.prevent_deadly_blow
        };
        // A skill with zero turns adds no new values. Its cancel modes still act on the previous
        // values, and scout area is read from elem directly, so it is not zeroed here.
        if (elem.m_Turn == 0)
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = 0f;
            }
        }
        bool sealPrevented = false;
        bool attackPrevented = false;
        bool counterPrevented = false;
        for (int j = 0; j < values.Length; j++)
        {
            float value = 0f;
            // The neutral point for an index: 1 for multiplicative rates, and 0 for the additive
            // mobility, range and recovery. Above the threshold is a buff and below 0 is a debuff.
            float threshold = 1f;
            if (j == 2 || j == 3 || j == 11)
            {
                threshold = 0f;
            }
            // When a single type is requested, every other index simply passes its previous value
            // through.
            if (type != BattleSkillParam.eValueType.None && j != (int)type)
            {
                value = prevValues[j];
            }
            else if (j == 18)
            {
                // The skill's raw scout area replaces the previous value without merging, and the
                // final switch is skipped.
                result.scoutArea = elem.m_ScoutArea;
                continue;
            }
            else if (j >= 12 && j <= 17)
            {
                // A flag is on if the skill sets it and otherwise keeps its previous value. Cancel
                // modes 2 and 3 turn a set flag off.
                value = ((values[j] > 0f) ? 1f : prevValues[j]);
                if (cancel && value == 1f && cancelTypes[j] >= 2)
                {
                    value = 0f;
                }
                switch (j)
                {
                case 12:
                    // When prevention is active and the target still holds a charge, the flag is
                    // not written and one charge is consumed after the loop.
                    if (prevent && values[j] > 0f && prevSC.prevent_seal_skill > 0)
                    {
                        sealPrevented = true;
                    }
                    else
                    {
                        result.seal_skill = (int)value;
                    }
                    break;
                case 13:
                    if (prevent && values[j] > 0f && prevSC.prevent_disable_counter > 0)
                    {
                        counterPrevented = true;
                    }
                    else
                    {
                        result.disable_counter = (int)value;
                    }
                    break;
                case 14:
                    if (prevent && values[j] > 0f && prevSC.prevent_disable_attack > 0)
                    {
                        attackPrevented = true;
                    }
                    else
                    {
                        result.disable_attack = (int)value;
                    }
                    break;
                case 15:
                    result.doomCnt = (int)value;
                    break;
                case 16:
                    result.ambush = (int)value;
                    break;
                case 17:
                    result.disable_recovery = (int)value;
                    break;
                }
                continue;
            }
            else if (cancel)
            {
                // The cancel mode acts on the previous value only. The skill's own value for this
                // index is not merged in.
                if (cancelTypes[j] > 0)
                {
                    switch (cancelTypes[j])
                    {
                    case 1:
                        if (prevValues[j] > threshold)
                        {
                            prevValues[j] = 0f;
                        }
                        break;
                    case 2:
                        if (prevValues[j] < 0f)
                        {
                            prevValues[j] = 0f;
                        }
                        break;
                    case 3:
                        if (prevValues[j] != 0f)
                        {
                            prevValues[j] = 0f;
                        }
                        break;
                    }
                    value = prevValues[j];
                }
                else if (values[j] != 0f)
                {
                    // A buff and a debuff pointing in opposite directions cancel each other out to
                    // 0.
                    if ((values[j] > threshold && prevValues[j] < 0f) || (values[j] < 0f && prevValues[j] > threshold))
                    {
                        value = 0f;
                    }
                    else if (prevValues[j] != 0f)
                    {
                        if (j == 2 || j == 3 || j == 11)
                        {
                            // Additive stats sum. For example, mobility +2 merged with +1 gives 3.
                            value = values[j] + prevValues[j];
                        }
                        else if (values[j] > 1f && prevValues[j] > 1f)
                        {
                            // Two multiplicative buffs multiply. For example, 1.2 and 1.5 give
                            // 1.8.
                            value = values[j] * prevValues[j];
                        }
                        else if (values[j] < 0f && prevValues[j] < 0f)
                        {
                            // Two debuffs compound as reductions. For example, -0.2 and -0.3 give
                            // -(1 - 0.8 × 0.7) = -0.44. The clamp stops the result below -1.
                            value = (1f - (1f + values[j]) * (1f + prevValues[j])) * -1f;
                            if (value < -1f)
                            {
                                value = -1f;
                            }
                        }
                    }
                    else
                    {
                        value = values[j];
                    }
                }
                else
                {
                    value = prevValues[j];
                }
            }
            else if (values[j] != 0f)
            {
                if ((values[j] > threshold && prevValues[j] < 0f) || (values[j] < 0f && prevValues[j] > threshold))
                {
                    value = 0f;
                }
                else if (prevValues[j] != 0f)
                {
                    if (j == 2 || j == 3 || j == 11)
                    {
                        value = values[j] + prevValues[j];
                    }
                    else if (values[j] > 1f && prevValues[j] > 1f)
                    {
                        value = values[j] * prevValues[j];
                    }
                    else if (values[j] < 0f && prevValues[j] < 0f)
                    {
                        value = (1f - (1f + values[j]) * (1f + prevValues[j])) * -1f;
                        if (value < -1f)
                        {
                            value = -1f;
                        }
                    }
                }
                else
                {
                    value = values[j];
                }
            }
            else
            {
                value = prevValues[j];
            }
            // Writes each merged value to its field. Flag and counter indexes are truncated to
            // int.
            switch (j)
            {
            case 0:
                result.atk = value;
                break;
            case 1:
                result.def = value;
                break;
            case 2:
                result.mobility = value;
                break;
            case 3:
                result.range = value;
                break;
            case 4:
                result.archer = value;
                break;
            case 5:
                result.spear = value;
                break;
            case 6:
                result.horse = value;
                break;
            case 7:
                result.gun = value;
                break;
            case 8:
                result.ninja = value;
                break;
            case 9:
                result.gun_horse = value;
                break;
            case 10:
                result.skill = value;
                break;
            case 11:
                result.recovery = value;
                break;
            case 12:
                result.seal_skill = (int)value;
                break;
            case 13:
                result.disable_counter = (int)value;
                break;
            case 14:
                result.disable_attack = (int)value;
                break;
            case 15:
                result.doomCnt = (int)value;
                break;
            case 16:
                result.ambush = (int)value;
                break;
            case 17:
                result.disable_recovery = (int)value;
                break;
            case 18:
                result.scoutArea = (int)value;
                break;
            case 19:
                result.skill_range = (int)value;
                break;
            case 20:
                result.skill_area = (int)value;
                break;
            case 21:
                result.prevent_seal_skill = (int)value;
                break;
            case 22:
                result.prevent_disable_counter = (int)value;
                break;
            case 23:
                result.prevent_disable_attack = (int)value;
                break;
            case 24:
                result.prevent_deadly_blow = (int)value;
                break;
            }
        }
        // Caps attack and defence at the job's maximum rates. Only the upper bound is enforced.
        float maxAtkRate = BattleJobParam.Get(target.jobType, 0).m_MaxAtkRate;
        float maxDefRate = BattleJobParam.Get(target.jobType, 0).m_MaxDefRate;
        if (result.atk > maxAtkRate)
        {
            result.atk = maxAtkRate;
        }
        if (result.def > maxDefRate)
        {
            result.def = maxDefRate;
        }
        // One prevention charge is removed per blocked effect. This runs after the loop, so it
        // applies to the counter values written at indexes 21–23.
        if (sealPrevented)
        {
            result.prevent_seal_skill--;
        }
        if (counterPrevented)
        {
            result.prevent_disable_counter--;
        }
        if (attackPrevented)
        {
            result.prevent_disable_attack--;
        }
        return result;
    }

    /// <summary>
    /// Rebuilds a unit's status from an empty StatusChange. Stored change records are folded in
    /// first, then this turn's skill actions that hit the unit.
    /// </summary>
    public RDHTypes.StatusChange AdjustStatusChange(int turn, BattleUnit unit)
    {
        RDHTypes.StatusChange result = new RDHTypes.StatusChange();
        if (unit.statusChangeRecord != null)
        {
            for (int i = 0; i < unit.statusChangeRecord.Length; i++)
            {
                // When turn is negative, records whose turn is 1 or less are skipped.
                if (unit.statusChangeRecord[i].turn <= 1 && turn < 0)
                {
                    continue;
                }
                // Each record reapplies the caster's first skill at the caster's intelligence. It
                // is limited to the recorded change type, with prevention off.
                BattleUnit caster = this.GetUnit(unit.statusChangeRecord[i].user_id, unit.statusChangeRecord[i].deck_id);
                BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)caster.GetSkill1ID(), caster.intelligence);
                result = this.AdjustStatusChange(result, skill, unit, false, (BattleSkillParam.eValueType)unit.statusChangeRecord[i].changeType, true);
            }
        }
        // Reads the history at turnCount. The turn parameter only filters the records above.
        BattleEntryInfo.TurnHistory turnHistory = this.turnHistories[this.turnCount];
        int actionCount = turnHistory.actions.Length;
        for (int j = 0; j < actionCount; j++)
        {
            RDHTypes.BattleHistory battleHistory = turnHistory.actions[j];
            if (battleHistory.results == null || battleHistory.results.Length == 0)
            {
                continue;
            }
            BattleUnit actor = this.GetUnit(battleHistory.playerId, battleHistory.deckId);
            for (int k = 0; k < battleHistory.results.Length; k++)
            {
                RDHTypes.ActResult actResult = battleHistory.results[k];
                if (actResult != null)
                {
                    if (actResult.playerId == unit.userID && actResult.deckId == unit.deckID)
                    {
                        // Only actions with act code 2 count. Their skill is looked up from
                        // actParam at the acting unit's intelligence.
                        if (battleHistory.act.act == 2)
                        {
                            BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)battleHistory.act.actParam, actor.intelligence);
                            if (skill != null)
                            {
                                // Only skills that last at least one turn, or skills that cancel
                                // changes, contribute to the result.
                                if (skill.m_Turn > 0 || BattleSkillParam.IsChangeCancelSkill(skill))
                                {
                                    // A skill that carries state bit 16 is skipped once the doom
                                    // count is already positive.
                                    bool doomBlocked = result.doomCnt > 0 && (skill.m_StateChange & 16) > 0;
                                    if (!doomBlocked)
                                    {
                                        // This is merged with prevention on, so the unit's
                                        // prevention charges can block these effects.
                                        result = this.AdjustStatusChange(result, skill, unit, true, BattleSkillParam.eValueType.None, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns sc1, except that a field is zeroed where sc2 points the opposite way. Values from
    /// sc2 are never copied into the result.
    /// </summary>
    private RDHTypes.StatusChange AdjustStatusChange(RDHTypes.StatusChange sc1, RDHTypes.StatusChange sc2)
    {
        RDHTypes.StatusChange result = new RDHTypes.StatusChange();
        // Rates use the same thresholds as the skill merge. For example, sc1 atk 1.3 against sc2
        // atk -0.2 gives 0.
        if ((sc1.atk > 1f && sc2.atk < 0f) || (sc1.atk < 0f && sc2.atk > 1f))
        {
            result.atk = 0f;
        }
        else
        {
            result.atk = sc1.atk;
        }
        if ((sc1.def > 1f && sc2.def < 0f) || (sc1.def < 0f && sc2.def > 1f))
        {
            result.def = 0f;
        }
        else
        {
            result.def = sc1.def;
        }
        if ((sc1.def > 1f && sc2.def < 0f) || (sc1.def < 0f && sc2.def > 1f))
        {
            result.def = 0f;
        }
        else
        {
            result.def = sc1.def;
        }
        if ((sc1.skill > 1f && sc2.skill < 0f) || (sc1.skill < 0f && sc2.skill > 1f))
        {
            result.skill = 0f;
        }
        else
        {
            result.skill = sc1.skill;
        }
        if ((sc1.spear > 1f && sc2.spear < 0f) || (sc1.spear < 0f && sc2.spear > 1f))
        {
            result.spear = 0f;
        }
        else
        {
            result.spear = sc1.spear;
        }
        if ((sc1.horse > 1f && sc2.horse < 0f) || (sc1.horse < 0f && sc2.horse > 1f))
        {
            result.horse = 0f;
        }
        else
        {
            result.horse = sc1.horse;
        }
        if ((sc1.archer > 1f && sc2.archer < 0f) || (sc1.archer < 0f && sc2.archer > 1f))
        {
            result.archer = 0f;
        }
        else
        {
            result.archer = sc1.archer;
        }
        if ((sc1.gun > 1f && sc2.gun < 0f) || (sc1.gun < 0f && sc2.gun > 1f))
        {
            result.gun = 0f;
        }
        else
        {
            result.gun = sc1.gun;
        }
        if ((sc1.ninja > 1f && sc2.ninja < 0f) || (sc1.ninja < 0f && sc2.ninja > 1f))
        {
            result.ninja = 0f;
        }
        else
        {
            result.ninja = sc1.ninja;
        }
        if ((sc1.gun_horse > 1f && sc2.gun_horse < 0f) || (sc1.gun_horse < 0f && sc2.gun_horse > 1f))
        {
            result.gun_horse = 0f;
        }
        else
        {
            result.gun_horse = sc1.gun_horse;
        }
        // Range, mobility and the skill range and area use a sign test around 0, since they are
        // additive.
        if ((sc1.range > 0f && sc2.range < 0f) || (sc1.range < 0f && sc2.range > 0f))
        {
            result.range = 0f;
        }
        else
        {
            result.range = sc1.range;
        }
        if ((sc1.mobility > 0f && sc2.mobility < 0f) || (sc1.mobility < 0f && sc2.mobility > 0f))
        {
            result.mobility = 0f;
        }
        else
        {
            result.mobility = sc1.mobility;
        }
        if ((sc1.scoutArea > 0 && sc2.scoutArea <= 1) || (sc1.scoutArea <= 1 && sc2.scoutArea > 0))
        {
            result.scoutArea = 0;
        }
        else
        {
            result.scoutArea = sc1.scoutArea;
        }
        if ((sc1.skill_range > 0 && sc2.skill_range < 0) || (sc1.skill_range < 0 && sc2.skill_range > 0))
        {
            result.skill_range = 0;
        }
        else
        {
            result.skill_range = sc1.skill_range;
        }
        if ((sc1.skill_area > 0 && sc2.skill_area < 0) || (sc1.skill_area < 0 && sc2.skill_area > 0))
        {
            result.skill_area = 0;
        }
        else
        {
            result.skill_area = sc1.skill_area;
        }
        // The flags, counters and recovery are copied from sc1 without comparison.
        result.recovery = sc1.recovery;
        result.seal_skill = sc1.seal_skill;
        result.disable_counter = sc1.disable_counter;
        result.disable_attack = sc1.disable_attack;
        result.doomCnt = sc1.doomCnt;
        result.ambush = sc1.ambush;
        result.disable_recovery = sc1.disable_recovery;
        result.prevent_seal_skill = sc1.prevent_seal_skill;
        result.prevent_disable_counter = sc1.prevent_disable_counter;
        result.prevent_disable_attack = sc1.prevent_disable_attack;
        result.prevent_deadly_blow = sc1.prevent_deadly_blow;
        return result;
    }
}
