/*
 * Runs two MainGUI menu transitions as hand-written generator state machines that Unity can drive
 * as coroutines. Each enumerator first yields a data-fetch coroutine started through globals. Only
 * on the next step does it change the menu. The rank path resets the scroll view, switches to the
 * rank menu and restyles the rank board. The login-award path opens the gift menu only if a daily
 * gift list exists, and it resets the shared timestamp.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Boo.Lang;

public partial class MainGUI : BasicView
{
        internal sealed partial class RankBoardGenerator : GenericGenerator<Coroutine>
        {
                /// <summary>
                /// Each enumeration gets a new enumerator that starts at the default state, so the
                /// generator can be run more than once.
                /// </summary>
                public override IEnumerator<Coroutine> GetEnumerator()
                {
                        return new RankBoardEnumerator(MainView);
                }

                [Serializable]
                internal sealed class RankBoardEnumerator : GenericGeneratorEnumerator<Coroutine>
                {
                        internal MainGUI MainView;

                        public RankBoardEnumerator(MainGUI self_)
                        {
                                MainView = self_;
                        }

                        /// <summary>
                        /// The initial state falls to default, which yields the rank fetch and
                        /// moves to state 2. State 2 applies the rank UI once and moves to state 1.
                        /// State 1 ends the sequence, so each enumerator does the work at most
                        /// once.
                        /// </summary>
                        public override bool MoveNext()
                        {
                                switch (_state)
                                {
                                case 1:
                                        return false;
                                case 2:
                                        MainView.ResetScrollView();
                                        MainView.currentState = MenuState.Rank;
                                        MainView.rankBoardStyle.normal.background = MainView.uiTex("rank_board1");
                                        // A 20-pixel border on each side keeps the board texture's
                                        // edges unstretched when the style is scaled to fit its
                                        // rect.
                                        MainView.rankBoardStyle.border = new RectOffset(20, 20, 20, 20);
                                        YieldDefault(1);
                                        return false;
                                default:
                                        // Yield stores the started coroutine as the current value
                                        // and returns true, so the caller waits on the fetch
                                        // before state 2 runs.
                                        return Yield(2, MainView.StartCoroutine_Auto(MainView.globals.getRank(1)));
                                }
                        }
                }
        }

        [Serializable]
        internal sealed class LoginAwardGenerator : GenericGenerator<Coroutine>
        {
                internal MainGUI MainView;

                public LoginAwardGenerator(MainGUI self_)
                {
                        MainView = self_;
                }

                public override IEnumerator<Coroutine> GetEnumerator()
                {
                        return new LoginAwardEnumerator(MainView);
                }

                [Serializable]
                internal sealed class LoginAwardEnumerator : GenericGeneratorEnumerator<Coroutine>
                {
                        internal MainGUI MainView;

                        public LoginAwardEnumerator(MainGUI self_)
                        {
                                MainView = self_;
                        }

                        /// <summary>
                        /// This has the same three-state flow as the rank enumerator, but it yields
                        /// the login-award fetch first.
                        /// </summary>
                        public override bool MoveNext()
                        {
                                switch (_state)
                                {
                                case 1:
                                        return false;
                                case 2:
                                        // The gift menu opens only if the fetch left a daily gift
                                        // list; otherwise the current menu state is kept.
                                        if (Globals.dailyGiftList != null)
                                                MainView.currentState = MenuState.Gift;
                                        // timeStamp is static, so this reset to -1 affects every
                                        // MainGUI, and it happens whether or not gifts exist.
                                        MainGUI.timeStamp = -1;
                                        // YieldDefault records state 1 so that a later MoveNext
                                        // ends at once, and returning false ends this step without
                                        // a further value.
                                        YieldDefault(1);
                                        return false;
                                default:
                                        return Yield(2, MainView.StartCoroutine_Auto(MainView.globals.getLoginAward()));
                                }
                        }
                }
        }
}
