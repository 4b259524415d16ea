/*
 * Runs MainGUI's multi-step battle and menu flows as enumerators that are stepped through
 * coroutines. Each MoveNext switches on _state to resume after its last Yield: unmatched states
 * run the entry code, and state 1 means finished. The result flows submit the fight outcome and
 * draw the reward or failure panel. The war flows fetch lists before switching menu state. The
 * fight flows load the arena, deal a five-card hand, replace chosen cards, show and clear the
 * opponent's cards, and play one attack exchange. They share state through MainGUI fields and
 * static Client fields such as Client.you, Client.win, Client.myHandCards and Client.yourCards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class MainGUI : BasicView
{
    internal sealed partial class BattleResultSequence : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal sealed partial class BattleResultSequenceEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Chooses the path by Client.you and Client.win. An exploration win fetches the result
            /// for the stage, waits 0.5 s and plays "win". An exploration loss waits 2.2 s and
            /// plays "lose". A war fetches its result, waits 0.5 s and plays "suppress_final".
            /// Every path ends in EnterReward.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    // State 1 is the finished state set by EnterReward, so later calls end the
                    // sequence.
                    case 1:
                        return false;
                    case 2:
                        // Resumes once getExploreWinResult's coroutine has finished, then pauses
                        // 0.5 s before the win music.
                        return Yield(3, new UnityEngine.WaitForSeconds(0.5f));
                    case 3:
                        Owner.PlayMusic("win", false);
                        return EnterReward();
                    case 4:
                        Owner.PlayMusic("lose", false);
                        return EnterReward();
                    case 5:
                        return Yield(6, new UnityEngine.WaitForSeconds(0.5f));
                    case 6:
                        Owner.PlayMusic("suppress_final", false);
                        return EnterReward();
                }

                // Any mode other than EXPLORE or WAR, and an exploration result that is neither
                // RIGHT nor LEFT, falls through to EnterReward at once, with no server call and no
                // music.
                if (Client.you == "EXPLORE")
                {
                    if (Client.win == (int)Enum.Finish.RIGHT)
                    {
                        System.Object stageFightValue = MainGUI.currentStageInfo["StageFightID"];
                        // StageFightID is used as is when it is already a string; otherwise the
                        // runtime coerces it to one before it is passed to getExploreWinResult.
                        this.StageFightId = stageFightValue is string ? (string)stageFightValue : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(stageFightValue, typeof(string));
                        return Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.globals.getExploreWinResult(this.StageFightId)));
                    }
                    else if (Client.win == (int)Enum.Finish.LEFT)
                    {
                        return Yield(4, new UnityEngine.WaitForSeconds(2.2f));
                    }
                }
                else if (Client.you == "WAR")
                {
                    // The starting HP is read by turning currentStageInfo["HP"] into text and
                    // parsing it as an int. It is then used to work out the damage dealt in this
                    // war fight.
                    WarStartHP = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(String.Empty, MainGUI.currentStageInfo["HP"]));
                    System.Object battleIdValue = MainGUI.currentStageInfo["BattleID"];
                    string battleId = battleIdValue is string ? (string)battleIdValue : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(battleIdValue, typeof(string));
                    // The second argument is the HP the enemy lost in this fight. For example, a
                    // starting HP of 1200 with Client.yourMonInfo.HP at 300 sends 900.
                    return Yield(5, this.Owner.StartCoroutine_Auto(this.Owner.globals.getWarResult(battleId, WarStartHP - Client.yourMonInfo.HP)));
                }

                return EnterReward();
            }

            /// <summary>
            /// Switches the menu to the reward screen and marks the enumerator finished. Returning
            /// false ends the iteration in the same call, so nothing more is yielded.
            /// </summary>
            private bool EnterReward()
            {
                Owner.currentState = MenuState.Reward;
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Draws the post-fight panel. Each fresh enumeration draws the panel once and ends, unless a
    /// button starts a scene load. In that case it waits on the load and applies the matching menu
    /// setup when it resumes.
    /// </summary>
    [System.Serializable]
    internal sealed class ResultPanelGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;

        public ResultPanelGenerator(MainGUI self)
        {
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.ResultPanelGenerator.ResultPanelEnumerator(this.owner);
        }

        [System.Serializable]
        internal sealed class ResultPanelEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Screen rect of the drawn report image. Every text field and the exp bar on the panel
            /// is placed by offsets from its corner.
            /// </summary>
            internal UnityEngine.Rect reportRect;

            internal float expPercent;

            internal float dimAlpha;

            internal UnityEngine.Color savedColor;

            internal int fullAlpha;

            internal UnityEngine.Color savedColorFull;

            internal MainGUI owner;

            public ResultPanelEnumerator(MainGUI self)
            {
                this.owner = self;
            }

            /// <summary>
            /// Resume states are tied to the button that was pressed. 2 is OK after an exploration
            /// win, 3 is exit, 4 is monster and 5 is summon. Each waits for loadScene, clears
            /// Client.you, then runs the matching setting method.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.exploreSetting();
                        Client.you = null;
                        return Finish();
                    case 3:
                        Client.you = null;
                        owner.exploreSetting();
                        // After the exit load finishes, the flow goes on into the monster and
                        // summon button checks instead of ending.
                        return CheckMonsterButton();
                    case 4:
                        Client.you = null;
                        owner.towerSetting();
                        return CheckSummonButton();
                    case 5:
                        Client.you = null;
                        owner.summonSetting();
                        return Finish();
                }

                // The two monster info boxes and the health display are drawn under the dim
                // overlay on every pass.
                owner.toggleInfo1 = owner.drawMonsterInfo(6, 46, Client.myMonInfo, owner.toggleInfo1);
                owner.toggleInfo2 = owner.drawMonsterInfo(-6, 46, Client.yourMonInfo, owner.toggleInfo2);
                owner.drawHealthPoint();
                // Draws texture "00" at half alpha over an area that reaches past every edge of
                // the screen, dimming the battle behind the panel. The alpha is then set back to
                // 1. savedColorFull is copied from the dimmed colour, so only the alpha changes.
                dimAlpha = 0.5f;
                savedColor = UnityEngine.GUI.color;
                savedColor.a = dimAlpha;
                UnityEngine.GUI.color = savedColor;
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(-500, -500, 3000, 3000), owner.uiTex("00"));
                fullAlpha = 1;
                savedColorFull = UnityEngine.GUI.color;
                savedColorFull.a = fullAlpha;
                UnityEngine.GUI.color = savedColorFull;
                // The report panel is shown for an exploration win and for every war result, win
                // or lose. An exploration loss gets the fail image instead. The FIVECARD state
                // draws neither.
                if (Client.win == (int)Enum.Finish.RIGHT || Client.you == "WAR")
                {
                    reportRect = owner.drawImage(owner.screenWidth / 2, owner.screenHeight / 2, owner.uiTex("UI_fight_report1"), UnityEngine.TextAnchor.MiddleCenter);
                    // A war fight and a win get different heading texts, drawn at size 43 in
                    // yellow at the top of the report.
                    if (Client.you == "WAR") owner.Label(reportRect, "\n參戰獎勵", UnityEngine.Color.yellow, 43f, UnityEngine.TextAnchor.UpperCenter);
                    else owner.Label(reportRect, "\n勝利", UnityEngine.Color.yellow, 43f, UnityEngine.TextAnchor.UpperCenter);
                    UnityEngine.GUI.color = UnityEngine.Color.cyan;
                    // The cyan subtitle names the stage root and the small stage plus fight name
                    // in exploration, or the level and name from currentStageInfo in a war. Other
                    // modes get no subtitle.
                    if (Client.you == "EXPLORE")
                    {
                        UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 140f, reportRect.y + 136f, 300, 50), Boo.Lang.Runtime.RuntimeServices.op_Addition(String.Empty, MainGUI.topLevelInfo["StageRootName"]));
                        UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 440f, reportRect.y + 136f, 300, 50), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(String.Empty, owner.stageSmallInfo["StageSmallName"]), " "), MainGUI.currentStageInfo["StageFightName"]));
                    }
                    else if (Client.you == "WAR")
                        UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 140f, reportRect.y + 136f, 300, 50), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("LV.", MainGUI.currentStageInfo["LV"]), " "), MainGUI.currentStageInfo["Name"]));
                    // Gold, exp, action points and level are drawn in white after the cyan
                    // subtitle.
                    UnityEngine.GUI.color = UnityEngine.Color.white;
                    UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 260f, reportRect.y + 195f, 200, 40), Boo.Lang.Runtime.RuntimeServices.op_Addition(String.Empty, Globals.win_gold));
                    UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 260f, reportRect.y + 245f, 200, 40), Boo.Lang.Runtime.RuntimeServices.op_Addition(String.Empty, Globals.win_exp));
                    // Action points are shown as current/maximum, where the maximum is
                    // Globals.levelPoint looked up by the user's level.
                    UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 560f, reportRect.y + 195f, 200, 40), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Globals.user_ActionPoint, "/"), Globals.levelPoint[Globals.user_LV]));
                    UnityEngine.GUI.Label(new UnityEngine.Rect(reportRect.x + 360f, reportRect.y + 380f, 200, 40), Boo.Lang.Runtime.RuntimeServices.op_Addition("LV.", owner.globals.getLevelByExp(owner.userExp)));
                    // Only the target is set here. The level label and the exp bar are computed
                    // from owner.userExp.
                    owner.userExpTarget = Globals.user_EXP;
                    expPercent = owner.globals.getExpPercentage(owner.userExp);
                    // Width and texture coordinates both scale with the percentage, so the bar is
                    // cropped rather than stretched. At 0.4 it is 173.2 px wide and shows the left
                    // 40 % of the texture. At 0 nothing is drawn.
                    if (expPercent > 0) UnityEngine.GUI.DrawTextureWithTexCoords(new UnityEngine.Rect(reportRect.x + owner.expPos.x, reportRect.y + owner.expPos.y, 433f * expPercent, 19), owner.uiTex("UI_monster_mix_expbar_2"), new UnityEngine.Rect(0, 0, 1f * expPercent, 1), true);
                    // The percentage is rounded down, so 0.456 shows as "45%". This label's x is a
                    // fixed 280 rather than an offset from reportRect.
                    UnityEngine.GUI.Label(new UnityEngine.Rect(280, reportRect.y + 310f + 30, 400, 50), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(String.Empty, UnityEngine.Mathf.FloorToInt(expPercent * 100)), "%"), owner.middleCenterStyle);
                    if (owner.Button(reportRect.x + 594f, reportRect.y + 395, owner.uiTex("btn_ok2")))
                    {
                        // Exploration checks for a card reward first. If there is one, Client.win
                        // becomes FIVECARD so later passes skip this panel. If not, the scene
                        // reloads and state 2 applies exploreSetting afterwards.
                        if (Client.you == "EXPLORE")
                        {
                            if (owner.showRecieveCard())
                                Client.win = (int)Enum.Finish.FIVECARD;
                            else
                                return Yield(2, owner.StartCoroutine_Auto(owner.loadScene(null, UnityEngine.Vector3.zero)));
                        }
                        else if (Client.you == "WAR")
                            owner.StartCoroutine_Auto(owner.warSetting());
                        else owner.StartCoroutine_Auto(owner.backMenu());
                        // Clearing Client.you on the OK press changes how later passes choose
                        // their branch. For example, a war panel is not drawn again once the mode
                        // is null.
                        Client.you = null;
                    }
                }
                else if (Client.win != (int)Enum.Finish.FIVECARD)
                {
                    // Only an exploration loss shows the fail screen and its exit, monster and
                    // summon buttons. Any other non-winning result draws nothing but the overlay
                    // and info boxes.
                    if (Client.win == (int)Enum.Finish.LEFT && Client.you == "EXPLORE")
                    {
                        owner.drawImage(owner.screenWidth / 2, owner.screenHeight / 2, owner.uiTex("UI_fight_fail"), UnityEngine.TextAnchor.MiddleCenter);
                        if (owner.Button(90f, 510f, "btn_exit"))
                        {
                            // Exit reloads the scene. After it resumes, state 3 clears the mode
                            // and applies exploreSetting.
                            return Yield(3, owner.StartCoroutine_Auto(owner.loadScene(null, UnityEngine.Vector3.zero)));
                        }

                        return CheckMonsterButton();
                    }
                }

                return Finish();
            }

            /// <summary>
            /// Draws the monster button. Pressing it reloads the scene and resumes in state 4 with
            /// towerSetting. Otherwise it goes on to the summon button.
            /// </summary>
            private bool CheckMonsterButton()
            {
                if (owner.Button(480f, 510f, "btn_monster", UnityEngine.TextAnchor.UpperCenter))
                {
                    return Yield(4, owner.StartCoroutine_Auto(owner.loadScene(null, UnityEngine.Vector3.zero)));
                }

                return CheckSummonButton();
            }

            /// <summary>
            /// Draws the summon button. Pressing it reloads the scene and resumes in state 5 with
            /// summonSetting. Otherwise the pass ends.
            /// </summary>
            private bool CheckSummonButton()
            {
                if (owner.Button(670f, 510f, "btn_summon"))
                {
                    return Yield(5, owner.StartCoroutine_Auto(owner.loadScene(null, UnityEngine.Vector3.zero)));
                }

                return Finish();
            }

            /// <summary>
            /// Marks the enumerator finished and ends it in the same call.
            /// </summary>
            private bool Finish()
            {
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Opens the war menu. It sets the background, menu state, styles and music, then waits for the
    /// war list before resetting the war state.
    /// </summary>
    [System.Serializable]
    internal sealed class WarMenuGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;

        public WarMenuGenerator(MainGUI self)
        {
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.WarMenuGenerator.WarMenuEnumerator(this.owner);
        }

        [System.Serializable]
        internal sealed class WarMenuEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal MainGUI owner;

            public WarMenuEnumerator(MainGUI self)
            {
                this.owner = self;
            }

            /// <summary>
            /// State 2 runs after getWarList's coroutine is done. The help entry is started only
            /// when the fetched list is not empty.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.warState = 0;
                        Client.you = null;
                        if (Globals.warList.Count != 0)
                        {
                            owner.helper.initHelp(55);
                        }

                        YieldDefault(1);
                        return false;
                }

                owner.backgroundSrc = "UI_crusade_bg";
                // The scene load is started but not waited on. The flow waits only on the war list
                // fetch below.
                owner.StartCoroutine_Auto(owner.loadScene(null, UnityEngine.Vector3.zero));
                owner.currentState = MenuState.War;
                // The rank board uses the "rank_board1" texture with a 25 px border on each side.
                // FightStart sets a different texture and border on the same style.
                owner.rankBoardStyle.normal.background = owner.uiTex("rank_board1");
                owner.rankBoardStyle.border = new UnityEngine.RectOffset(25, 25, 25, 25);
                owner.ResetScrollView();
                owner.PlayMusic("suppress_bgm", true);
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getWarList()));
            }
        }
    }

    /// <summary>
    /// Shows a loading indicator while the details for currentStageInfo are fetched. After that it
    /// switches to the war detail menu and clears the indicator.
    /// </summary>
    [System.Serializable]
    internal sealed class WarDetailGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;

        public WarDetailGenerator(MainGUI self)
        {
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.WarDetailGenerator.WarDetailEnumerator(this.owner);
        }

        [System.Serializable]
        internal sealed class WarDetailEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal MainGUI owner;

            public WarDetailEnumerator(MainGUI self)
            {
                this.owner = self;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The state change, loadingComplete and scroll reset happen only after
                        // getWarDetail's coroutine finishes, so the detail view opens with the
                        // fetched data.
                        owner.currentState = MenuState.WarDetail;
                        owner.loadingComplete();
                        owner.ResetScrollView();
                        YieldDefault(1);
                        return false;
                }

                owner.nowLoading();
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getWarDetail(MainGUI.currentStageInfo)));
            }
        }
    }

    /// <summary>
    /// Prepares a fight. It resets battle state, picks music and an enemy head, loads the arena
    /// scene at towerPos, then spawns the player's monster and deals the opening hand.
    /// </summary>
    [System.Serializable]
    internal sealed class FightStartGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;

        public FightStartGenerator(MainGUI self)
        {
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.FightStartGenerator.FightStartEnumerator(this.owner);
        }

        [System.Serializable]
        internal sealed class FightStartEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal int cardIndex;

            internal MainGUI owner;

            public FightStartEnumerator(MainGUI self)
            {
                this.owner = self;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        return PlaceMonsterAndCards();
                }

                Client.gameState = 0;
                owner.rankBoardStyle.normal.background = owner.uiTex("UI_fight_top03b_2");
                owner.rankBoardStyle.border = new UnityEngine.RectOffset(15, 10, 15, 15);
                // Wars always play "suppress_fight". Other fights pick "fight0" to "fight3",
                // because Random.Range with int bounds excludes the upper bound.
                if (Client.you == "WAR")
                    owner.PlayMusic("suppress_fight", true);
                else
                    owner.PlayMusic(Boo.Lang.Runtime.RuntimeServices.op_Addition("fight", UnityEngine.Random.Range(0, 4)), true);
                // Int Random.Range(1, 6) gives a head from 1 to 5.
                owner.enemyHead = UnityEngine.Random.Range(1, 6);
                Client.yourCards = null;
                // The moving position starts 5 * fscale above and 5 * fscale ahead of the tower,
                // while the slow position is the tower itself.
                owner.movingPos = owner.towerPos.position + new UnityEngine.Vector3(0, 5f * owner.fscale, 5f * owner.fscale);
                owner.slowlyPos = owner.towerPos.position;
                owner.currentState = MenuState.Fighting;
                // The menu state switches to Fighting before the load. Monster placement waits
                // until the scene load coroutine completes.
                return Yield(2, owner.StartCoroutine_Auto(owner.loadScene(owner.SceneFbxName, owner.towerPos.position)));
            }

            /// <summary>
            /// Runs after the arena has loaded. It spawns the monster, refills the deck from
            /// Globals.getHandCards and pops five cards into the player's hand.
            /// </summary>
            private bool PlaceMonsterAndCards()
            {
                System.Object prefabIdValue = Globals.CurrentMonsterInfo["MonsterID"];
                string prefabId = prefabIdValue is string ? (string)prefabIdValue : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(prefabIdValue, typeof(string));
                // The prefab from monsterFBX for the current MonsterID is placed at monsterPos1.
                // The object is named after the ID and stored as monsterObjects[0].
                owner.myMonObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)owner.monsterFBX(prefabId), owner.monsterPos1.position, owner.monsterPos1.rotation);
                System.Object nameValue = Globals.CurrentMonsterInfo["MonsterID"];
                owner.myMonObj.name = nameValue is string ? (string)nameValue : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(nameValue, typeof(string));
                owner.monsterObjects[0] = owner.myMonObj;
                owner.myMonObj.animation.CrossFade("ready");
                owner.showEffect("Conjuring", owner.monsterPos1);
                owner.handCards = Globals.getHandCards();
                ((System.Collections.CollectionBase)Client.myHandCards).Clear();
                // Exactly five cards are popped here. This matches the five slots set up in the
                // loop below.
                Client.myHandCards.Push(owner.handCards.Pop());
                Client.myHandCards.Push(owner.handCards.Pop());
                Client.myHandCards.Push(owner.handCards.Pop());
                Client.myHandCards.Push(owner.handCards.Pop());
                Client.myHandCards.Push(owner.handCards.Pop());
                cardIndex = 0;
                // Slot i starts unselected and off to the right at x = 980 + i * 1000, so slot 2
                // starts at 2980. Its target is handcardPos.x + i * handcardPos.z, so z is the
                // spacing between cards in the hand.
                while (cardIndex < 5)
                {
                    owner.deside[cardIndex] = 0;
                    owner.cardPos[cardIndex] = new UnityEngine.Vector2(980f + cardIndex * 1000, owner.screenHeight - owner.handcardPos.y);
                    owner.targetPos[cardIndex] = new UnityEngine.Vector2(owner.handcardPos.x + cardIndex * owner.handcardPos.z, owner.screenHeight + owner.frameAdjust.y - owner.handcardPos.y);
                    cardIndex++;
                }

                // Both sides' HP, maximum and displayed HP are reset to 0 for the new fight.
                owner.hp2max = 0;
                owner.hp2 = 0;
                owner.hp2Displayed = 0;
                owner.hp1max = 0;
                owner.hp1 = 0;
                owner.hp1Displayed = 0;
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed partial class DesideCardsIterator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal MainGUI owner;

        public DesideCardsIterator(MainGUI self)
        {
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            return new MainGUI.DesideCardsIterator.DesideCardsEnumerator(this.owner);
        }

        [System.Serializable]
        internal sealed partial class DesideCardsEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            internal int cardIndex;

            internal int intValueB;

            internal System.String cardId;

            internal MainGUI owner;

            public DesideCardsEnumerator(MainGUI self)
            {
                this.owner = self;
            }

            /// <summary>
            /// The entry code starts a fresh Client.myCards and scans from slot 0. Resuming in
            /// state 2 moves past the slot just replaced before scanning again.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        cardIndex++;
                        return PlayCards();
                }

                Client.myCards = new UnityScript.Lang.Array();
                cardIndex = 0;
                return PlayCards();
            }

            // 選中的手牌成為 Client.myCards，由牌組補牌，再進行下一步
            private bool PlayCards()
            {
                // Each selected card produces one 0.1 s pause. With two of five cards selected,
                // the enumerator yields twice before nextStep starts.
                while (cardIndex < Client.myHandCards.length)
                {
                    if (owner.deside[cardIndex] != 0)
                    {
                        // Only the ID of the chosen card is recorded, through GetID.
                        cardId = MainGUI.GetID(Client.myHandCards[cardIndex]);
                        Client.myCards.Push(cardId);
                        owner.deside[cardIndex] = 0;
                        // When the deck runs out, a new one is fetched from Globals.getHandCards
                        // so Pop always has a card to take.
                        if (owner.handCards.length == 0) owner.handCards = Globals.getHandCards();
                        Client.myHandCards[cardIndex] = owner.handCards.Pop();
                        // The replacement card is moved back to its off-screen start x and keeps
                        // its current y, so it slides into the slot again.
                        owner.cardPos[cardIndex] = new UnityEngine.Vector2(980f + cardIndex * 1000, owner.cardPos[cardIndex].y);
                        owner.PlaySound("movecards");
                        return Yield(2, new UnityEngine.WaitForSeconds(0.1f));
                    }

                    cardIndex++;
                }

                // nextStep is started only after every selected card has been replaced, and it is
                // not waited on.
                owner.StartCoroutine_Auto(owner.client.nextStep());
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Shows the opponent's cards in display slots 5 to 9, waits long enough to read them, then
    /// sends each one off screen and clears Client.yourCards.
    /// </summary>
    [System.Serializable]
    internal sealed class CardMoveGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal MainGUI owner;

        public CardMoveGenerator(MainGUI self)
        {
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            return new MainGUI.CardMoveGenerator.CardMoveEnumerator(this.owner);
        }

        [System.Serializable]
        internal sealed class CardMoveEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            internal int cardIndex;

            internal MainGUI owner;

            public CardMoveEnumerator(MainGUI self)
            {
                this.owner = self;
            }

            /// <summary>
            /// States 2 and 3 follow the display wait and begin moving cards out from slot 5. State
            /// 4 follows one card's 0.1 s pause and moves on to the next slot.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                    case 3:
                        owner.animeState = 1;
                        cardIndex = 5;
                        return MoveCardsOut();
                    case 4:
                        cardIndex++;
                        return MoveCardsOut();
                }

                // The isAnimate flag makes this one-at-a-time. A call made while an animation is
                // running ends at once, and the flag is cleared only at the end of MoveCardsOut.
                if (owner.isAnimate) return false;
                owner.isAnimate = true;
                owner.animeState = 0;
                cardIndex = 5;
                while (cardIndex < 10)
                {
                    // Slot i goes to displayCardPos.x + (i - 5) * displayCardPos.z, so slot 5 sits
                    // at displayCardPos.x and each later slot is one step of z to the right.
                    // cardPos is set to the target, so the cards appear there with no travel.
                    owner.targetPos[cardIndex] = new UnityEngine.Vector2(owner.displayCardPos.x - 5f * owner.displayCardPos.z + cardIndex * owner.displayCardPos.z, owner.displayCardPos.y);
                    owner.cardPos[cardIndex] = owner.targetPos[cardIndex];
                    cardIndex++;
                }

                if (Client.isAuto)
                {
                    return Yield(2, new UnityEngine.WaitForSeconds(0.5f));
                }
                else
                {
                    // Manual play waits longer with more opponent cards. For example, three cards
                    // give 0.5 + 3 * 0.5 = 2 s, while auto play always waits 0.5 s.
                    return Yield(3, new UnityEngine.WaitForSeconds(0.5f + Client.yourCards.length * 0.5f));
                }
            }

            /// <summary>
            /// Every slot from the current index to 9 is sent above the top-right corner. Only
            /// slots that hold an opponent card play the sound and pause 0.1 s, and empty slots
            /// move without a delay.
            /// </summary>
            private bool MoveCardsOut()
            {
                while (cardIndex < 10)
                {
                    owner.targetPos[cardIndex] = new UnityEngine.Vector2(960f + owner.smallCardSize.x, 0f - owner.smallCardSize.y);
                    if (cardIndex - 5 < Client.yourCards.length)
                    {
                        owner.PlaySound("movecards");
                        return Yield(4, new UnityEngine.WaitForSeconds(0.1f));
                    }

                    cardIndex++;
                }

                // The cards are cleared, the animation flags reset and timeStamp records when the
                // move finished.
                Client.yourCards = null;
                owner.isAnimate = false;
                owner.animeState = 0;
                MainGUI.timeStamp = UnityEngine.Time.time;
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Plays one attack exchange between two monsters and their scene objects. It handles magic,
    /// special move and plain attack paths, the hit or defence reaction, HP sync and the defender's
    /// death.
    /// </summary>
    [System.Serializable]
    internal sealed class MonsterAttackGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal oneMonster attackerInfo;

        internal oneMonster defenderInfo;

        internal UnityEngine.GameObject attackerFbx;

        internal UnityEngine.GameObject defenderFbx;

        internal MainGUI owner;

        public MonsterAttackGenerator(
            oneMonster atkInfo, 
            oneMonster defInfo, 
            UnityEngine.GameObject atkFbx, 
            UnityEngine.GameObject defFbx, 
            MainGUI self)
        {
            this.attackerInfo = atkInfo;
            this.defenderInfo = defInfo;
            this.attackerFbx = atkFbx;
            this.defenderFbx = defFbx;
            this.owner = self;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            // Each enumeration gets a new enumerator with the same attacker, defender, objects and
            // owner, so the exchange can be replayed from the start.
            return new MainGUI.MonsterAttackGenerator.MonsterAttackEnumerator(this.attackerInfo, this.defenderInfo, this.attackerFbx, this.defenderFbx, this.owner);
        }

        [System.Serializable]
        internal sealed class MonsterAttackEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int stuntIndex;

            internal System.String attackEffect;

            internal System.String defendEffect;

            internal oneMonster attacker;

            internal oneMonster defender;

            internal UnityEngine.GameObject attackerObj;

            internal UnityEngine.GameObject defenderObj;

            internal MainGUI owner;

            public MonsterAttackEnumerator(
                oneMonster atkInfo, 
                oneMonster defInfo, 
                UnityEngine.GameObject atkFbx, 
                UnityEngine.GameObject defFbx, 
                MainGUI self)
            {
                this.attacker = atkInfo;
                this.defender = defInfo;
                this.attackerObj = atkFbx;
                this.defenderObj = defFbx;
                this.owner = self;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    // After the opening 0.5 s wait there are three paths. Magic loads its texture,
                    // a special move starts its display and an effect named from its attribute,
                    // and a plain attack waits only 0.1 s.
                    case 2:
                        if (attacker.useMagic)
                        {
                            owner.loadMagicTex(attacker.magicID);
                            return Yield(3, new UnityEngine.WaitForSeconds(0.5f));
                        }
                        else if (attacker.useStunt)
                        {
                            stuntIndex = 2;
                            if (stuntIndex == 1) owner.StartCoroutine_Auto(owner.displayStunt1(attacker.StuntName, attacker.Attribute));
                            else if (stuntIndex == 2) owner.StartCoroutine_Auto(owner.displayStunt2(attacker.StuntName, attacker.Attribute));
                            else if (stuntIndex == 3) owner.StartCoroutine_Auto(owner.displayStunt3(attacker.StuntName, attacker.Attribute));
                            else if (stuntIndex == 4) owner.StartCoroutine_Auto(owner.displayStunt4(attacker.StuntName, attacker.Attribute));
                            else if (stuntIndex == 5) owner.StartCoroutine_Auto(owner.displayStunt5(attacker.StuntName, attacker.Attribute));
                            else owner.StartCoroutine_Auto(owner.displayStunt5(attacker.StuntName, attacker.Attribute));
                            // The effect name is "Attack_" followed by the attacker's Attribute,
                            // shown on the attacker. The special move display above runs in
                            // parallel and is not waited on.
                            owner.showEffect(Boo.Lang.Runtime.RuntimeServices.op_Addition("Attack_", attacker.Attribute), attackerObj.transform);
                            return Yield(6, new UnityEngine.WaitForSeconds(0.8f));
                        }

                        return Yield(7, new UnityEngine.WaitForSeconds(0.1f));
                    case 3:
                        owner.showEffect("Magic", attackerObj.transform);
                        attackerObj.animation.CrossFade("magic");
                        attackerObj.animation.CrossFadeQueued("ready");
                        // The magic animation goes back to "ready" by itself, and the 1.5 s wait
                        // lets it play before the magic display starts.
                        return Yield(4, new UnityEngine.WaitForSeconds(1.5f));
                    case 4:
                        // The exchange waits for the displayMagic coroutine to finish before
                        // health is shown and the result applied.
                        return Yield(5, owner.StartCoroutine_Auto(owner.displayMagic()));
                    case 5:
                        owner.displayHealth();
                        return ShowAttackResult();
                    case 6:
                    case 7:
                        owner.displayHealth();
                        // The "run" animation is played only when the object has that clip. The
                        // move forward by 0.4 * fscale over 1 s happens either way.
                        if ((bool)attackerObj.animation["run"]) attackerObj.animation.CrossFade("run");
                        iTween.MoveBy(attackerObj, iTween.Hash("z", 0.4f * owner.fscale, "easeType", "easeInOutExpo", "loopType", "none", "time", 1f));
                        return Yield(8, new UnityEngine.WaitForSeconds(0.5f));
                    case 8:
                        attackerObj.animation.CrossFade("attack");
                        attackerObj.animation.CrossFadeQueued("ready");
                        return ShowAttackResult();
                    case 9:
                        // The blood effect comes 0.5 s after a non-magic hit lands. Magic hits
                        // show "Claw" at once instead.
                        owner.showEffect("Blood", defenderObj.transform);
                        return ShowHurt();
                    case 10:
                        owner.tintColor = UnityEngine.Color.white;
                        return Yield(11, new UnityEngine.WaitForSeconds(0.5f));
                    case 11:
                        return FinishExchange();
                    case 12:
                        // The defence path is used when Client.myValue is not positive. The
                        // defence animation plays only when the clip exists.
                        if ((bool)defenderObj.animation["defence"]) defenderObj.animation.CrossFade("defence");
                        if (Client.isAttack) owner.hp2alpha = -100;
                        else owner.hp1alpha = -100;
                        // Magic attacks skip the knockback and wait only 0.3 s. Other attacks push
                        // the defender back 0.2 * fscale, return it after a 1 s delay and wait 1.2
                        // s for both moves.
                        if (attacker.useMagic)
                        {
                            return Yield(13, new UnityEngine.WaitForSeconds(0.3f));
                        }

                        iTween.MoveBy(defenderObj, iTween.Hash("z", -0.2f * owner.fscale, "loopType", "none", "time", 0.5f));
                        iTween.MoveBy(defenderObj, iTween.Hash("z", 0.2f * owner.fscale, "loopType", "none", "time", 0.5f, "delay", 1f));
                        return Yield(14, new UnityEngine.WaitForSeconds(1.2f));
                    case 13:
                    case 14:
                        defenderObj.animation.CrossFade("ready");
                        return FinishExchange();
                    case 15:
                        return CheckDefeat();
                    case 16:
                        owner.showEffect("Death", defenderObj.transform);
                        return Yield(17, new UnityEngine.WaitForSeconds(1f));
                    case 17:
                        attackerObj.animation.CrossFade("victory");
                        return Finish();
                }

                return Yield(2, new UnityEngine.WaitForSeconds(0.5f));
            }

            /// <summary>
            /// Shows the attacker's "Make" effect when getEffect returns text. A positive
            /// Client.myValue counts as a hit and leads to ShowHurt; zero or less leads to the
            /// defence reaction in state 12.
            /// </summary>
            private bool ShowAttackResult()
            {
                attackEffect = attacker.getEffect();
                if (!String.IsNullOrEmpty(attackEffect)) owner.showEffect(Boo.Lang.Runtime.RuntimeServices.op_Addition("Make", attackEffect), attackerObj.transform);
                if (Client.myValue > 0)
                {
                    if (attacker.useMagic)
                    {
                        owner.showEffect("Claw", defenderObj.transform);
                        return ShowHurt();
                    }

                    return Yield(9, new UnityEngine.WaitForSeconds(0.5f));
                }

                return Yield(12, new UnityEngine.WaitForSeconds(0.3f));
            }

            private bool ShowHurt()
            {
                // Client.isAttack decides which HP bar flashes: bar 2 when it is true, bar 1
                // otherwise. The red tint lasts 0.5 s, returns to white in state 10, and 0.5 s
                // later the exchange is finished.
                if (Client.isAttack) owner.hp2alpha = -100;
                else owner.hp1alpha = -100;
                defenderObj.animation.CrossFade("hurt");
                defenderObj.animation.CrossFadeQueued("ready");
                owner.tintColor = UnityEngine.Color.red;
                return Yield(10, new UnityEngine.WaitForSeconds(0.5f));
            }

            /// <summary>
            /// Shows the defender's effect and copies both monsters' current HP into hp1 and hp2.
            /// The client's next step starts here without waiting for the rest of the exchange.
            /// </summary>
            private bool FinishExchange()
            {
                defendEffect = defender.getEffect();
                if (!String.IsNullOrEmpty(defendEffect)) owner.showEffect(Boo.Lang.Runtime.RuntimeServices.op_Addition("Make", defendEffect), defenderObj.transform);
                owner.hp1 = Client.myMonInfo.HP;
                owner.hp2 = Client.yourMonInfo.HP;
                owner.StartCoroutine_Auto(owner.client.nextStep());
                // Non-magic attackers walk back the 0.4 * fscale they moved forward, and the
                // defeat check waits 1 s for that. Magic attackers never moved, so the check runs
                // at once.
                if (!attacker.useMagic)
                {
                    iTween.MoveBy(attackerObj, iTween.Hash("z", -0.4f * owner.fscale, "easeType", "easeInOutExpo", "loopType", "none", "time", 1f));
                    return Yield(15, new UnityEngine.WaitForSeconds(1f));
                }

                return CheckDefeat();
            }

            /// <summary>
            /// A defender at 0 HP or less plays "dead". After 1 s the death effect shows, and after
            /// 1 s more the attacker plays "victory".
            /// </summary>
            private bool CheckDefeat()
            {
                if (defender.HP <= 0)
                {
                    defenderObj.animation.CrossFade("dead");
                    return Yield(16, new UnityEngine.WaitForSeconds(1f));
                }

                return Finish();
            }

            /// <summary>
            /// Marks the enumerator finished and ends it in the same call.
            /// </summary>
            private bool Finish()
            {
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed partial class PushSetupGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;

        public PushSetupGenerator(MainGUI self)
        {
            this.owner = self;
        }

        /// <summary>
        /// Each enumeration gets a new PushSetupEnumerator bound to the same owner.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.PushSetupGenerator.PushSetupEnumerator(this.owner);
        }
    }

}
