/*
 * Runs the main menu's deck, store and equipment screens, which are drawn every frame with Unity's
 * immediate-mode GUI. The setup methods deckSetting, storeSetting and equipSetting set
 * currentState, cardList, selectedCard and the scroll position, and the matching draw methods read
 * those shared fields on each frame. Entries in cardList are either Hashtables or card-id strings
 * that are looked up in Globals.all_card_info. Purchases and sales run as coroutines. Confirmation
 * dialogs name their follow-up method by string (for example "BuyItem", "SellItem" or
 * "deckSetting"), so any state those methods need is stored in fields before the dialog opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class MainGUI : BasicView
{
    /// <summary>
    /// Casts a ray from the main camera through originTouchPos with unlimited distance. It returns
    /// the collider that was hit, or null when the ray hits nothing.
    /// </summary>
    public virtual Collider getRaycastObject()
    {
        var hit = new RaycastHit();
        var ray = Camera.main.ScreenPointToRay((Vector3)this.originTouchPos);
        return Physics.Raycast(ray, out hit, float.PositiveInfinity) ? hit.collider : null;
    }

    /// <summary>
    /// Opens the deck screen on deck type 0.
    /// </summary>
    public virtual void deckSetting() { this.deckSetting(0); }

    /// <summary>
    /// Until the tutorial has passed step 18, this only forces help step 18 and changes no state.
    /// Otherwise it enters Deck state on page 1. Type 0 re-sorts Globals.ocards by the spinner
    /// choice and type 1 sorts Globals.ecards. Each sorted list is written back to Globals and also
    /// becomes cardList. Any other type leaves cardList unchanged.
    /// </summary>
    public virtual void deckSetting(int type)
    {
        if (helper.helpStep <= 18) { helper.forceHelp(18); return; }
        helper.initHelp(32);
        cardPage = 1;
        this.currentDeck = type;
        currentState = MenuState.Deck;
        if (this.currentDeck == 0)
        {
            // spinner_select 0 to 3 picks the sort key, and any other value keeps the current
            // order. OrderByDescending is a stable sort, so cards with equal keys keep their
            // earlier relative order.
            switch (spinner_select)
            {
                case 0: Globals.ocards = Globals.ocards.OrderByDescending(CompareHandCard).ToList(); break;
                case 1: Globals.ocards = Globals.ocards.OrderByDescending(this.CompareStar).ToList(); break;
                case 2: Globals.ocards = Globals.ocards.OrderByDescending(this.CompareATKVal).ToList(); break;
                case 3: Globals.ocards = Globals.ocards.OrderByDescending(this.CompareDEFVal).ToList(); break;
            }
            cardList = Globals.ocards;
        }
        else if (this.currentDeck == 1)
        {
            Globals.ecards = Globals.ecards.OrderByDescending(CompareHandCard).ToList();
            cardList = Globals.ecards;
            helper.initHelp(37);
        }
    }

    public virtual void drawDeck()
    {
        backgroundSrc = "UI_card_bg";
        drawImage(0, 0, uiTex("UI_cardmenu_title"));
        GUI.Box(deckBoxRect, string.Empty);

        // The content height is the card count rounded up to whole rows of four. For example, 9
        // cards give (9+3)/4 = 3 rows.
        BeginScrollView(deckScrollViewRect, new Vector2(deckScrollViewRect.width, (cardList.Count + 3) / 4 * smallCardSpace.y));
        int numHandcard = 0;

        for (int i = 0; i < cardList.Count; i++)
        {
            var card = (Hashtable) cardList[i];
            // Cards go into a four-column grid. For example, i = 6 lands in column 2 of row 1.
            var p = new Vector2(i % 4 * smallCardSpace.x, i / 4 * smallCardSpace.y);

            if (drawSmallCard(p.x, p.y, card["CardID"])) selectedCard = i;
            // A HandCard value of 1 marks a card that is in the hand. Such a card is counted and
            // gets the equip icon on its top-right corner. When nothing is selected, the first
            // hand card in list order becomes the selection.
            if (RuntimeServices.EqualityOperator(card["HandCard"], 1))
            {
                numHandcard++;
                drawImage(p.x + smallCardSize.x, p.y, uiTex("UI_equip_icon2"),TextAnchor.UpperRight);
                if (selectedCard == -1) selectedCard = i;
            }
        }
        EndScrollView();

        Rect textRect = new Rect(10, 96, 260, 102);
        GUI.Box(textRect, string.Empty);
        GUI.BeginGroup(textRect);
        GUI.contentColor = Color.white;
        // The first line shows the hand and total counts across all cards. The second line shows
        // the current deck's title with its hand-card count out of that deck's size.
        GUI.Label(new Rect(16, 16, textRect.width, textRect.height), 
            "全部卡片 " + globals.getHandCardNum() + "/" + globals.getCardNum());
        GUI.Label(new Rect(16, 58, textRect.width, textRect.height),
            "" + deckTitle[this.currentDeck] + " " + numHandcard + "/" + cardList.Count);
        GUI.contentColor = Color.white;
        GUI.EndGroup();

        // Keeps the selection inside the list after the list shrinks. On an empty list the
        // selection becomes -1 and no detail card is drawn.
        if (selectedCard >= cardList.Count) selectedCard = cardList.Count - 1;
        if (selectedCard >= 0) drawCard(23, 213, cardList[selectedCard], true);

		// The sort spinner appears only for deck 0. When it returns true, deckSetting runs again
		// on the same deck so the list is re-sorted by the new spinner_select.
		if (this.currentDeck == 0 && Spinner(678, 16, DECK_SORT_TYPE_STR)) { this.deckSetting(currentDeck); }

        // Texture suffix 1 marks the active tab. Resetting the scroll view makes the newly loaded
        // list start at the top.
        if (this.Button(294, 0, uiTex("UI_cardmenu_a" + (this.currentDeck != 0 ? 0 : 1))))
        {
            this.deckSetting(0);
            ResetScrollView();
        }

        // The second deck tab appears only from tutorial step 36 onward. At exactly step 36, while
        // the helper is not shown, a guide arrow points at the tab, and its image alternates with
        // help_arrow_index.
        if(helper.helpStep >= 36)
		{
	        if(this.Button(474, 0, uiTex("UI_cardmenu_b" + (this.currentDeck != 1 ? 0 : 1))))
	        {
	            this.deckSetting(1);
	            ResetScrollView();
	            
	        }
			
			if (helper.helpStep == 36 && !helper.enabled) drawImage(474 + arrow_pos_ary[4].x, arrow_pos_ary[4].y, help_arrow_index != 1 ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[4].z, 1);
		}

        // Leaving this screen is allowed only when CheckHandCardNum returns 0. Otherwise a dialog
        // asks for 20 equipped cards. The hand-card upload and backMenu start as separate
        // coroutines, so the menu does not wait for the upload to finish.
        if (Button(960, 0, uiTex("btn_back"), TextAnchor.UpperRight))
        {
            if (globals.CheckHandCardNum() == 0)
            {
                StartCoroutine(globals.updateHandCard());
                StartCoroutine(this.backMenu());
            }
            else
            {
                showDialog(Globals.HanCardErrorMessage + "，請裝備至20張再離開。");
            }

        }
    }
    
    /// <summary>
    /// Passes only when CheckMonsterMax returns a negative value. Otherwise it shows the error
    /// dialog, whose second button calls towerSetting, and returns false.
    /// </summary>
    public virtual bool checkMonsterMax()
    {
        if (globals.CheckMonsterMax() >= 0)
        {
            showDialog(Globals.HanCardErrorMessage, new string[] { null, "towerSetting" });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes only when CheckHandCardMax returns a negative value. Otherwise the error dialog's
    /// second button opens deckSetting and this returns false.
    /// </summary>
    public virtual bool checkCardMax()
    {
        if (globals.CheckHandCardMax() >= 0)
        {
            showDialog(Globals.HanCardErrorMessage, new string[] { null, "deckSetting" });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Opens store 1 with the extra-store list. storeSetting does not read currentStore or
    /// equipType, so setting them afterwards is enough for the next drawn frame.
    /// </summary>
    public virtual void gotoItemStore()
    {
        this.storeSetting(Globals.ExtraStore);
        currentStore = 1;
        equipType = 6;
    }

    public virtual void gotoTokenStore() { StartCoroutine(gotoTokenStoreThread()); }
    /// <summary>
    /// Shows a "not open" dialog when paid content is unavailable. Otherwise it waits for
    /// getStoreList to finish before loading TokenStore, so the list shown is the refreshed one.
    /// The sale view opens once, guarded by saleShowed, and only when RefilltType is 1 or 2.
    /// </summary>
    public virtual IEnumerator gotoTokenStoreThread()
    {
        if (MainGUI.PAID_AVAILIBLE == false) showDialog("目前未開放");
        else
        {
            currentStore = 2;
            equipType = 7;
            yield return StartCoroutine(globals.getStoreList());
            this.storeSetting(Globals.TokenStore);
			if(Globals.RefilltType > 0 && Globals.RefilltType <= 2 && saleShowed == false)
			{
				saleShowed = true;
				openView("SaleInfoView");
			}
        }
    }

    /// <summary>
    /// Requires player level 10. It then opens store 3 on equipment tab 0 by looking up EquiStore
    /// under EQUIP_TYPE_NAME[0].
    /// </summary>
    public virtual void gotoEquipStore()
    {
        if (Globals.user_LV < 10)
            showDialog("人物等級需達10級才能購買裝備");
        else
        {
            equipType = 0;
            this.storeSetting((IList)Globals.EquiStore[Globals.EQUIP_TYPE_NAME[this.equipType]]);
            currentStore = 3;
            helper.initHelp(47);
        }
    }

    /// <summary>
    /// Enters Store state and puts the highlight box back at 0, so it does not slide over from the
    /// previous list. The products become cardList, the first row is selected, and the store music
    /// starts.
    /// </summary>
    public virtual void storeSetting(IList products)
    {
        this.currentState = MenuState.Store;

        this.ResetScrollView();

        this.box_current_y = 0;
        this.box_target_y = 0;

        this.cardList = ListX.ToList(products);

        this.selectedCard = 0;

        PlayMusic("Store", false);
    }

    public virtual void drawStore()
    {
        // In the equipment store, bgy becomes -63, which shortens the main panel and its scroll
        // view to make room for the tab row.
        int bgy = 0;

        if (this.Button(960, 0, uiTex("btn_back"), TextAnchor.UpperRight))
        {
            StartCoroutine(this.backMenu());
        }

        // The active store's header is drawn as a plain image and sets the background. The other
        // two headers are buttons that switch stores.
        if (this.currentStore == 1)
        {
            backgroundSrc = "UI_shop_bg_a";
            drawImage(19, -2, uiTex("UI_shopmenu_a"));
        }
        else
        {
            if (this.Button(19, -2, uiTex("UI_shopmenu_a2"))) this.gotoItemStore();
        }

        if (this.currentStore == 3)
        {
            backgroundSrc = "UI_shop_bg_c";
            drawImage(222, -2, uiTex("UI_shopmenu_c"));
            // Each equipment tab sits at store_tab_pos.x plus index times store_tab_pos.z.
            // Clicking a tab sets equipType and reloads that type's products. Texture suffix 1
            // marks the active tab and 2 the inactive ones.
            if (this.Button(store_tab_pos.x + 0 * store_tab_pos.z, store_tab_pos.y, uiTex("UI_shoptab_a" + (this.equipType != 0 ? 2 : 1))))
            {
                this.equipType = 0;
                this.storeSetting((IList)Globals.EquiStore[Globals.EQUIP_TYPE_NAME[this.equipType]]);
            }
            if (this.Button(store_tab_pos.x + 1 * store_tab_pos.z, store_tab_pos.y, uiTex("UI_shoptab_b" + (this.equipType != 1 ? 2 : 1))))
            {
                this.equipType = 1;
                this.storeSetting((IList)Globals.EquiStore[Globals.EQUIP_TYPE_NAME[this.equipType]]);
            }
            if (this.Button(store_tab_pos.x + 2 * store_tab_pos.z, store_tab_pos.y, uiTex("UI_shoptab_c" + (this.equipType != 2 ? 2 : 1))))
            {
                this.equipType = 2;
                this.storeSetting((IList)Globals.EquiStore[Globals.EQUIP_TYPE_NAME[this.equipType]]);
            }
            if (this.Button(store_tab_pos.x + 3 * store_tab_pos.z, store_tab_pos.y, uiTex("UI_shoptab_d" + (this.equipType != 3 ? 2 : 1))))
            {
                this.equipType = 3;
                this.storeSetting((IList)Globals.EquiStore[Globals.EQUIP_TYPE_NAME[this.equipType]]);
            }
            
            bgy = -63;
        }
        else if(this.Button(222, -2, uiTex("UI_shopmenu_c2"))) this.gotoEquipStore();

        if (this.currentStore == 2)
        {
            backgroundSrc = "UI_shop_bg_b";
            drawImage(426, -2, uiTex("UI_shopmenu_b"));
			// The prepaid-offer label is a button only for RefilltType 1 or 2, and its texture
			// name ends in that type number.
			if(Globals.RefilltType > 0 && Globals.RefilltType <= 2 && Button(640, 5, "UI_shop_Prepaid_label_" + Globals.RefilltType))
			{
				openView("SaleInfoView");
			}
        }
        else
        {
            if (this.Button(426, -2, uiTex("UI_shopmenu_b2"))) this.gotoTokenStore();
        }

        GUI.Box(new Rect(10, 78, 260, 102), string.Empty);
        drawImage(17, 83, uiTex("Char_m_" + Globals.user_gender));

        this.textStyle.alignment = TextAnchor.MiddleLeft;
        this.drawImage(100, 84, uiTex("money_a"));
        this.BlackBorderLabel(new Rect(150, 84, 150, 45), "" + Globals.user_gold, this.textStyle);
        this.drawImage(100, 129, uiTex("money_b"));
        this.BlackBorderLabel(new Rect(150, 129, 150, 45), "" + globals.user_token, this.textStyle);

        // The detail panel first looks for a truthy Description in all_card_info for the entry's
        // id and shows it at font size 16. If there is none and the entry is itself a Hashtable,
        // the entry's own Description is shown at size 20.
        if (this.cardList != null && this.selectedCard < this.cardList.Count)
        {
            this.drawCard(24, 192, this.cardList[this.selectedCard], false);

            GUI.Box(new Rect(10, 534, 260, 102), string.Empty);

            GUI.color = Color.white;
            this.jStyle_Description.alignment = TextAnchor.UpperLeft;
            Hashtable card_info = (Hashtable)Globals.all_card_info[GetID(this.cardList[this.selectedCard])];
            if (card_info != null && RuntimeServices.ToBool(card_info["Description"]))
            {
                this.jStyle_Description.fontSize = 16;
                GUI.Label(new Rect(23, 548, 240, 115), "" + card_info["Description"], this.jStyle_Description);
            }
            else if (this.cardList[this.selectedCard] is Hashtable)
            {
                Hashtable sItem = (Hashtable)this.cardList[this.selectedCard];
                this.jStyle_Description.fontSize = 20;
                GUI.Label(new Rect(23, 548, 240, 115), "" + sItem["Description"], this.jStyle_Description);
            }
        }

        GUI.Box(new Rect(278, 78, 675, 560 + bgy), string.Empty);

        var gamePageScrollview_pos = new Rect(282, 82, 660, 540 + bgy);
        if (this.cardList != null)
        {
            // Each product row is 80 pixels high, so the content height is the row count times 80.
            int scrollViewHeight = this.cardList.Count * 80;
            var textPos = new Rect(30, 0, 220, 80);

            this.BeginScrollView(gamePageScrollview_pos, new Vector2(620, scrollViewHeight));

            // The selection highlight is drawn at the eased box_current_y, not directly at the
            // row's y.
            drawImage(10, this.box_current_y + 8, uiTex("UI_shop_select"));

            for (int i = 0; i < this.cardList.Count; i++)
            {
                var product_y = 80 * i;
                Hashtable card;
                // String entries are resolved through all_card_info, and other entries are used as
                // Hashtables directly. An entry with no info found leaves card null.
                if (this.cardList[i] is string)
                {
                    card = (Hashtable)Globals.all_card_info[this.cardList[i]];
                }
                else
                {
                    card = (Hashtable)this.cardList[i];
                }

                if (card != null)
                {
                    if (i == this.selectedCard)
                    {
                        this.box_target_y = product_y;
                        // On each frame the highlight moves 10 percent of the remaining gap. For
                        // example, going from 0 toward 160 it reaches 16, then 30.4, and so on.
                        // The other rows act as invisible full-width buttons, which are ignored
                        // while a dialog is shown.
                        this.box_current_y += (this.box_target_y - this.box_current_y) * 0.1f;
                    }
                    else if (this.isShowDialog == false && GUI.Button(new Rect(5, product_y, 627, 80), string.Empty))
                    {
                        this.selectedCard = i;
                    }

                    this.textStyle.alignment = TextAnchor.MiddleLeft;
                    this.BlackBorderLabel(new Rect(textPos.x, textPos.y + product_y, textPos.width, textPos.height), "" + card["Name"], this.textStyle);

                    var payRect = new Rect(410, product_y, 210, 80);
                    // An entry with a truthy PlatformID is a platform purchase. Its buy button
                    // calls BuyItem directly, with no confirmation dialog.
                    if (RuntimeServices.ToBool(card["PlatformID"]))
                    {
                        if (this.Button(payRect.x, payRect.y + 4, uiTex("btn_buy_L"))) this.BuyItem();
                        ShadowLabel(payRect, "" + card["Price"], TextAnchor.MiddleCenter);
                    }
                    else
                    {
                        this.textStyle.alignment = TextAnchor.MiddleLeft;

                        // The gold price is shown when Gold is set and greater than 0. In every
                        // other case the token price is shown.
                        if (RuntimeServices.ToBool(card["Gold"]) && UnityBuiltins.parseInt("" + card["Gold"]) > 0 )
                        {
                            drawImage(payRect.x - 110, payRect.y + 20, uiTex("money_a"));
                            Label(new Rect(payRect.x - 60, payRect.y, 100, 80), "" + card["Gold"], Color.white, TextAnchor.MiddleLeft);
                        }
                        else
                        {
                            drawImage(payRect.x - 110, payRect.y + 20, uiTex("money_b"));
                            Label(new Rect(payRect.x - 60, payRect.y, 100, 80), "" + card["Token"], Color.white, TextAnchor.MiddleLeft);
                        }
                        // An owned item shows a button image with no action. For an item
                        // isAbleToBuy rejects, the buy button is drawn at 40 percent alpha and
                        // only shows an error. Alpha is then set back to 1, not to its earlier
                        // value.
                        if (RuntimeServices.ToBool(card["Owned"]))
                        {
                            drawImage(470, product_y + 8, uiTex("btn_buy2"));
                        }
                        else if (globals.isAbleToBuy(card) == false)
                        {
                            float colorAlpha = 0.4f;
                            Color buyColor = GUI.color;
                            buyColor.a = colorAlpha;
                            GUI.color = buyColor;
                            if (Button(470, product_y + 8, uiTex("btn_buy"))) showDialog(Globals.unable_to_buy);
                            buyColor = GUI.color;
                            buyColor.a = 1;
                            GUI.color = buyColor;
                        }
                        else if (this.Button(470, product_y + 8, uiTex("btn_buy")))
                        {
                            // Item C-009 is refused once MONSTER_NUM_MAX has reached 200. Any
                            // other item gets a confirmation dialog whose second button calls
                            // BuyItem.
                            if (Globals.DEBUG_CARD) Debug.Log("info detail: " + Bootstrapper.infoDetail(card));
                            if (RuntimeServices.EqualityOperator(card["ExtraStoreID"], "C-009") && Globals.MONSTER_NUM_MAX >= 200)
                                showDialog("已至擴充上限200，無法擴充。");
                            else
                                showDialog("確定要購買[" + card["Name"] + "]?", new string[] { null, "BuyItem" });
                        }
                    }
                }
                else if (GUI.Button(new Rect(29, 80 * i, 148, 80), Globals.EQUIP_TYPE_TITLE[this.equipType] + (i + 1)))
                {
                    this.selectedCard = i;
                }
            }

            this.EndScrollView();
        }
    }

    public virtual void SellItem() { StartCoroutine(SellItemThread()); }
    /// <summary>
    /// The sale reads sellID, sellType, sellResID and sellItem, so sellItemCheck must have set them
    /// first.
    /// </summary>
    public virtual IEnumerator SellItemThread()
    {
        return new SellItemGenerator(this).GetEnumerator();
    }

    /// <summary>
    /// The parameters are kept in fields because the dialog's "SellItem" callback takes no
    /// arguments. The item's name comes from all_card_info[id].
    /// </summary>
    public virtual void sellItemCheck(string id, int saleType, object recId, Hashtable item)
    {
        sellID = id; sellType = saleType; sellResID = recId; sellItem = item;
        showDialog("確定要出售[" + ((Hashtable)Globals.all_card_info[id])["Name"] + "]?", new string[] { null, "SellItem" });
    }

    public virtual void BuyItem()
    {
        // Resolves the selected entry to a Hashtable, either directly or through all_card_info.
        Hashtable card = this.cardList[this.selectedCard] as Hashtable ?? (Hashtable)Globals.all_card_info[this.cardList[this.selectedCard]];
        // Store 1 buys by ExtraStoreID and store 3 by EquipmentID and the current tab. Any other
        // store records the card in Globals.tokenInfo before starting the platform purchase by
        // PlatformID.
        if (this.currentStore == 1) StartCoroutine(new Globals.BuyExtra("" + card["ExtraStoreID"], globals).GetEnumerator());
        else if (this.currentStore == 3) StartCoroutine(new Globals.BuyEquipment("" + card["EquipmentID"], this.equipType, globals).GetEnumerator());
        else { Globals.tokenInfo = card; GoogleIAB.purchaseProduct("" + card["PlatformID"]); }
    }

    public virtual void dontgotoEquip() { Globals.equipItem = null; }
    /// <summary>
    /// Opens the tab given by the pending equipItem's Type and then clears it, or opens tab 0 when
    /// nothing is pending.
    /// </summary>
    public virtual void gotoEquip()
    {
        if (Globals.equipItem != null)
        {
            this.equipSetting(RuntimeServices.UnboxInt32(Globals.equipItem["Type"]));
            Globals.equipItem = null;
        }
        else this.equipSetting(0);
        helper.initHelp(48);
    }

    /// <summary>
    /// Loads the player's equipment of one type sorted ascending by CompareLV and recomputes the
    /// equipment bonus totals. A selection of -1 hides the detail panel and turns the slot images
    /// into buttons.
    /// </summary>
    public virtual void equipSetting(int type)
    {
        this.currentState = MenuState.Equip;
        this.equipType = type;
        string equipTypeName = Globals.EQUIP_TYPE_NAME[type];

        this.cardList = ListX.ToList((IList)Globals.user_equipments[equipTypeName]);
        this.cardList = cardList.OrderBy(CompareLV).ToList();
        globals.updateEquipEffect();
        ResetScrollView();

        this.selectedCard = -1;
    }

    public virtual void drawEquip()
    {
        backgroundSrc = "UI_card_bg";
        drawImage(0, 0, uiTex("UI_equip_title"));

        if (this.Button(equip_tab_pos.x + 0 * equip_tab_pos.z, 0, uiTex("UI_equipshopmenu_a" + (this.equipType != 0 ? 0 : 1)))) this.equipSetting(0);
        if (this.Button(equip_tab_pos.x + 1 * equip_tab_pos.z, 0, uiTex("UI_equipshopmenu_b" + (this.equipType != 1 ? 0 : 1)))) this.equipSetting(1);
        if (this.Button(equip_tab_pos.x + 2 * equip_tab_pos.z, 0, uiTex("UI_equipshopmenu_c" + (this.equipType != 2 ? 0 : 1)))) this.equipSetting(2);
        if (this.Button(equip_tab_pos.x + 3 * equip_tab_pos.z, 0, uiTex("UI_equipshopmenu_d" + (this.equipType != 3 ? 0 : 1)))) this.equipSetting(3);
        if (this.Button(960, 0, uiTex("btn_back"), TextAnchor.UpperRight))
        {
            // The equipment upload runs as a coroutine, and subMenuBack is called without waiting
            // for it.
            StartCoroutine(globals.updateEquipment());
            subMenuBack();
        }

        drawImage(76, 65, uiTex("Char_" + Globals.user_gender));

        // Four slots are drawn. A slot's base image works as a tab button only while no card is
        // selected.
        for (int i = 0; i < 4; i++)
        {
            if (this.selectedCard == -1)
            {
                if (this.Button(eqTypePos[i].x, eqTypePos[i].y, cardTex(equipBase[i])))
                    this.equipSetting(i);
            }
            else drawImage(eqTypePos[i].x, eqTypePos[i].y, cardTex(equipBase[i]));

            string cardstr = (string)globals.getActiveEquip(i);
            // getActiveEquip returns an empty string for an empty slot. Otherwise the equipped
            // card is centred on the slot, and its name is drawn 20 pixels lower.
            if (cardstr != string.Empty)
            {
                Rect equipRect = drawImage(eqTypePos[i].x + 58, eqTypePos[i].y + 63, cardTex(cardstr), TextAnchor.MiddleCenter);
                var card = (Hashtable)Globals.all_card_info[cardstr];

                equipRect.y = equipRect.y + 20;
                this.Label(equipRect, (string)card["Name"], Color.black, 20, TextAnchor.LowerCenter);
            }
        }

        GUI.Box(new Rect(452, 84, 500, 530), string.Empty);

        // Rows of three are rounded up. For example, 7 items give (7+2)/3 = 3 rows.
        this.BeginScrollView(equipScrollRect, new Vector2(equipScrollRect.width, (this.cardList.Count + 2) / 3 * this.smallCardSpace.y));

        int j = 0;
        foreach (object o in cardList)
        {
            if (this.drawSmallCard(j % 3 * smallCardSpace.x, j / 3 * smallCardSpace.y, o))
                    this.selectedCard = j;

            j++;
        }

        this.EndScrollView();

        GUI.Box(this.equipEffectRect, string.Empty);
        GUI.BeginGroup(this.equipEffectRect);
        // These totals are the ATK and DEF values that updateEquipEffect computed in equipSetting.
        this.Label(50, this.equipEffectPos.w, "整體：", Color.white);
        this.drawImage(this.equipEffectPos.x, this.equipEffectPos.y, cardTex("card_btn_1_l"));
        this.Label(this.equipEffectPos.x + 50, this.equipEffectPos.w, "+" + Globals.user_equipmentATK, Color.white);
        this.drawImage(this.equipEffectPos.z, this.equipEffectPos.y, cardTex("card_btn_2_l"));
        this.Label(this.equipEffectPos.z + 50, this.equipEffectPos.w, "+" + Globals.user_equipmentDEF, Color.white);
        GUI.EndGroup();

        if (this.selectedCard != -1)
        {
            GUI.Box(this.equipBoxRect, string.Empty);
            // Keeps the selection inside the list. The panel's back button clears the selection.
            if (this.selectedCard >= this.cardList.Count) this.selectedCard = this.cardList.Count - 1;

            this.drawCard(100, 110, this.cardList[this.selectedCard], true);

            if (this.Button(420, 90, uiTex("btn_back"), TextAnchor.UpperRight)) this.selectedCard = -1;
        }
    }

    /// <summary>
    /// Draws a horizontal card carousel with cards spaced 100 pixels apart. While the pointer is
    /// not held, xScroll moves 10 percent of the gap toward -selectedCard*100 and snaps once within
    /// 100. For example, with selection 3 and xScroll 0, the first step goes to -30.
    /// </summary>
    public virtual void drawScrollCards()
    {
        if (cardList.Count == 0) return;
        if (this.selectedCard >= this.cardList.Count)
            this.selectedCard = this.cardList.Count - 1;

        this.targetXScroll = -this.selectedCard * 100;

        if (!this.isDown)
        {
            if (this.targetXScroll != this.xScroll)
            {
                if (Mathf.Abs(this.targetXScroll - this.xScroll) > 100)
                    this.xScroll += (this.targetXScroll - this.xScroll) * 0.1f;
                else this.xScroll = this.targetXScroll;
            }
        }

        this.isCardScroll = true;

        for (var i = 0; i < this.cardList.Count; i++)
        {
            // Cards left of board_x become the enlarging top card. The rest are drawn as small
            // cards along the row at y 460.
            float xpos = i * 100 + board_x + this.xScroll - 100;
            if (xpos < board_x)
            {
                //top card
                float ratio = (1 + (board_x - xpos) / 50) * 154 / 460;
                if (ratio <= 1)
                { GUI.DrawTexture(new Rect(xpos - (233 * ratio - 84), 460 - (460 * ratio - 154), 233 * ratio, 460 * ratio), cardTex(GetID(cardList[i]))); }
                else if (ratio < 1.65f)
                    GUI.DrawTexture(new Rect(xpos - (233 * Mathf.Pow(2 - ratio, 0.05f) - 84), 460 - (460 * (2 - ratio) - 154), 233 * (2 - ratio), 460 * (2 - ratio)), cardTex(GetID(cardList[i])));
                else
                {
                    if (drawSmallCard(xpos - 150, 460, GetID(cardList[i]))) selectedCard = i;
                }
            } 
            else
            {
                if (drawSmallCard(xpos, 460, GetID(cardList[i]))) selectedCard = i;

                if (currentState == MenuState.Deck)
                {
                    // Deck-state entries are Hashtables. A hand card gets the equip icon near its
                    // right edge.
                    var card = (Hashtable)cardList[i];
                    if (RuntimeServices.EqualityOperator(card["HandCard"], 1)) drawImage(xpos + 84 - 20, 460, uiTex("UI_equip_icon"));
                }
            }
        }

        // The full detail card is drawn only once the scroll has settled exactly on its target.
        if (this.targetXScroll == this.xScroll) this.drawCard(15, 155, cardList[selectedCard], true);

        this.drawImage(20, 610, uiTex("UI_card_scrollbar01"));
        // The slider edits -xScroll over the range 0 to 100 times (count-1), so dragging sets
        // xScroll directly. For example, 5 cards give a range of 0 to 400.
        xScroll = -GUI.HorizontalSlider(new Rect(20, 600, 920, 38), -xScroll, 0, 100 * (cardList.Count - 1));
    }
}
