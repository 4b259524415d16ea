/*
 * Drives the main game screen each frame: Update moves the camera and handles the Escape key, the
 * pointer callbacks turn the circular menu, and drawView picks which screen to draw from the
 * loader status and currentState. After the chosen screen is drawn, drawView also handles results
 * that other code leaves in Globals and Client, such as request errors, purchase results, match
 * requests and game-state changes. It shows each one once, then clears or resets the field that
 * carried it. Many fields are shared between the parts: isMenuShown, set by drawMenu during the
 * draw pass, tells OnPress whether the menu wheel is on screen. The wheel angle is moved by
 * OnMove, snapped to an item by OnRelease and eased by drawMenu. Textures are cached in the static
 * BasicView.guiTextures table, so every view sharing that table reuses one loaded copy.
 */
using System.Collections;
using UnityEngine;

public partial class MainGUI : BasicView
{
    public override void Update()
    {
        
        // The shown experience value moves toward userExpTarget by one unit per frame when rising,
        // so a gain of 120 takes 120 frames to count up. A value above the target is set straight
        // to it, with no counting down.
        if (userExp < userExpTarget)
        {
            userExp++;
        }
        else
        {
            if (userExp > userExpTarget)
            {
                userExp = userExpTarget;
            }
        }
        // The half-speed time drives the orbit below; one full circle around the tower takes about
        // 4π seconds, roughly 12.6.
        float tarTime = Time.time * 0.5f;
        MenuState state = currentState;
        if (state == MenuState.Fighting)
        {
            // Steps up to 2 orbit the tower whether or not the fight is automatic. Steps 3 to 6
            // get fixed shots only in manual play; automatic play and every other step go to the
            // final branch.
            if (Client.fightStep <= 2)
            {
                // The camera moves on an ellipse around the tower, 0.8 wide on x and 1.8 deep on
                // z. Its height swings between 0.2 and 1.0, because Sin(tarTime / 2) + 1 runs from
                // 0 to 2, and 0.2 + 0.4 * 2 = 1.0. Every offset is multiplied by fscale so the
                // shot keeps its framing when the scene is scaled.
                cameraPos = towerPos.position + new Vector3(0.8f * Mathf.Cos(tarTime) * fscale, 0.2f * fscale + 0.4f * (Mathf.Sin(tarTime / 2) + 1) * fscale, 1.8f * Mathf.Sin(tarTime) * fscale);
                lookAtPos = towerPos.position + new Vector3(0 , 0.2f * fscale, 0);
            }
            else
            {
                if (!Client.isAuto && Client.fightStep == 3)
                {
                    cameraPos = towerPos.position + new Vector3(0.4f * fscale, 0.2f * fscale, -0.3f * fscale);
                    lookAtPos = monsterPos1.position + new Vector3(0, 0.2f * fscale, 0);
                }
                else
                {
                    if (!Client.isAuto && Client.fightStep == 5)
                    {
                        cameraPos = towerPos.position + new Vector3(0.3f * fscale, 0.1f * fscale, -0.8f * fscale);
                        lookAtPos = towerPos.position + new Vector3(0, 0.2f * fscale, 0);
                    }
                    else
                    {
                        if (!Client.isAuto && Client.fightStep == 4)
                        {
                            cameraPos = towerPos.position + new Vector3(0.5f * fscale, 0.2f * fscale, 0.2f * fscale);
                            lookAtPos = monsterPos2.position + new Vector3(0, 0.2f * fscale, 0);
                        }
                        else
                        {
                            if (!Client.isAuto && Client.fightStep == 6)
                            {
                                cameraPos = towerPos.position + new Vector3(0.3f * fscale, 0.3f * fscale, -0.8f * fscale);
                                lookAtPos = towerPos.position + new Vector3(0, 0.2f * fscale, 0);
                            }
                            else
                            {
                                // When no fixed shot applies, the effect plane's visibility
                                // chooses between a wide side view of the tower and a view aimed
                                // at the midpoint between the two monsters.
                                if (this.effPlane.renderer.enabled)
                                {
                                    cameraPos = towerPos.position + new Vector3(1.5f * fscale, 0.2f * fscale, 0);
                                    lookAtPos = towerPos.position + new Vector3(0, 0.4f * fscale, 0);
                                }
                                else
                                {
                                    cameraPos = towerPos.position + new Vector3(0.8f * fscale, 0.1f * fscale, 0);
                                    // Averaging the two monster positions aims the camera halfway
                                    // between them, then lifts the target by 0.2 * fscale.
                                    lookAtPos = (myMonObj.transform.position + yourMonObj.transform.position) / 2 + new Vector3(0, 0.2f * fscale, 0);
                                }
                            }
                        }
                    }
                }
            }
            // Each frame closes 10% of the remaining gap to the wanted position, so cuts between
            // fight steps become smooth glides. For example, a gap of 1.0 shrinks to 0.9, then
            // 0.81, and so on. The look-at point is eased the same way, so the view turns
            // gradually instead of snapping.
            movingPos = movingPos + (cameraPos - movingPos) * 0.1f;
            this.camera.transform.position = movingPos;
            slowlyPos = slowlyPos + (lookAtPos - slowlyPos) * 0.1f;
            this.camera.transform.LookAt(slowlyPos);
        }
        else
        {
            if (state == MenuState.MainMenu)
            {
                // On the main menu the camera is set back to its stored position and rotation
                // every frame, which undoes any easing left over from a fight.
                this.camera.transform.position = originPos;
                Quaternion cameraRotation = this.camera.transform.rotation;
                cameraRotation.eulerAngles = originRot;
                this.camera.transform.rotation = cameraRotation;
                if (menuMonster)
                {
                    Quaternion monsterRotation = menuMonster.transform.rotation;
                    // rotateTower holds radians, and the menu monster needs a yaw in degrees.
                    // backMenu's reset value of -1.2217305 works out to about -70 degrees. OnMove
                    // changes rotateTower while the player drags, so this line turns the monster
                    // to follow the drag.
                    monsterRotation.eulerAngles = new Vector3(0, rotateTower * 180 / Mathf.PI, 0);
                    menuMonster.transform.rotation = monsterRotation;
                }
            }
        }
        // Escape behaves differently in each state. In a fight it asks for confirmation only when
        // isDebug is set. On the main menu or splash screen it offers to quit. Login and
        // registration go back to the splash screen without asking. Any other screen returns to
        // the menu, but only in debug builds.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("Escape");
            MenuState escapeState = currentState;
            if (escapeState == MenuState.Fighting)
            {
                if (isDebug)
                {
                    // The second array names the dialog's button actions. A null entry gives a
                    // button with no action, and "EndGame" matches the EndGame method below.
                    this.showDialog("確定要中斷對戰？", new string[]
                    {
                        null,
                        "EndGame"
                    });
                }
            }
            else
            {
                if ((escapeState == MenuState.MainMenu) || (escapeState == MenuState.Splash))
                {
                    this.showDialog("確定要離開遊戲？", new string[]
                    {
                        null,
                        "QuitGame"
                    });
                }
                else
                {
                    if ((escapeState == MenuState.Register) || (escapeState == MenuState.Login))
                    {
                        currentState = MenuState.Splash;
                    }
                    else
                    {
                        if (isDebug)
                        {
                            StartCoroutine_Auto(this.backMenu());
                        }
                    }
                }
            }
        }
        // Messages from WebMediator are processed only while its view is visible.
        if (WebMediator.IsVisible())
        {
            this.ProcessMessages();
        }
    }

    /// <summary>
    /// Ends the match on the client, then runs backMenu. backMenu sets currentState to MainMenu
    /// before its first yield, so the fight camera and fight drawing stop on the next frame.
    /// </summary>
    public virtual void EndGame()
    {
        client.EndGame();
        StartCoroutine_Auto(this.backMenu());
    }

    public override void OnPress(Vector2 pos)
    {
        // This is the same as "no dialog open and the menu wheel drawn". isMenuShown is cleared at
        // the start of each drawView and set by drawMenu, so it reports whether the wheel appeared
        // in the latest GUI pass.
        if (!(isShowDialog ||!(isMenuShown))) 
        {
            // The 493 by 493 rectangle is the wheel's area, starting at ltPoint. A drag does not
            // start when the current selection equals lockMenuSelect, the item the helper is
            // pointing to.
            if (new Rect(ltPoint.x, ltPoint.y, 493, 493).Contains(pos) && (lockMenuSelect != selectItem))
            {
                menuRotateGesture = true;
            }
        }
    }

    public override void OnMove(Vector2 pos)
    {
        if (menuRotateGesture)
        {
            // While the wheel gesture is active, both mouse axes are added to the wheel angle, so
            // horizontal and vertical drags both turn it. Dividing by windowScale keeps the
            // turning speed the same at any window size.
            rotAngle = rotAngle + (Input.GetAxis("Mouse X") + Input.GetAxis("Mouse Y")) / windowScale;
        }
        else
        {
            if (!(isShowDialog || currentState != MenuState.MainMenu)) 
            {
                // Away from the wheel, a horizontal drag on the bare main menu turns the tower.
                // The factor of 0.01 converts mouse movement into a small change in radians, and
                // Update reads the result.
                rotateTower = rotateTower - Input.GetAxis("Mouse X") / windowScale * 0.01f;
            }
        }
    }

    public override void OnRelease(Vector2 pos)
    {
        tapPos = Vector2.zero;
        isDown = false;
        isUp = true;
        // The angle is snapped to an item only if the pointer actually moved during the wheel
        // gesture. A tap without movement leaves selectItem to the icon buttons in drawMenu.
        if (menuRotateGesture && isMove)
        {
            // Adding half a slot before flooring rounds to the nearest item. With anglePerItem 45
            // and rotAngle 100, (100 + 22.5) / 45 = 2.72, which floors to item 2.
            selectItem = (int)Mathf.Floor((rotAngle + anglePerItem / 2) / anglePerItem);
            if (selectItem >= menuIconName.Length)
            {
                // An angle past a full turn wraps around. With 8 icons, index 9 becomes 1.
                selectItem %= menuIconName.Length;
            }
            else
            {
                if (selectItem < 0)
                {
                    // The % operator in C# keeps the sign of the left operand, so adding the
                    // length and taking % again is needed to get a valid index. With 8 icons,
                    // rotAngle -30 gives floor(-7.5 / 45) = -1, and (-1 % 8 + 8) % 8 = 7.
                    selectItem = (selectItem % menuIconName.Length + menuIconName.Length) % menuIconName.Length;
                }
            }
        }
        // The gesture always ends on release, so the next OnMove turns the tower unless OnPress
        // starts a new wheel gesture.
        menuRotateGesture = false;
    }

    /// <summary>
    /// Returns a texture through the shared guiTextures cache. A name is loaded from the loader
    /// only the first time it is asked for, and every later call reads the stored object. Stored
    /// values are plain objects, so they are coerced to Texture2D through the Boo runtime when they
    /// are not already of that type.
    /// </summary>
    public virtual Texture2D magicTex(string name)
    {
        Texture2D texture;
        if (BasicView.guiTextures.ContainsKey(name))
        {
            object cached = BasicView.guiTextures[name];
            if (!(cached is Texture2D))
            {
                cached = Boo.Lang.Runtime.RuntimeServices.Coerce(cached, typeof(Texture2D));
            }
            texture = (Texture2D)cached;
        }
        else
        {
            // The loaded value goes into the cache first and is then read back, so the cached
            // entry and the returned texture are the same object.
            BasicView.guiTextures[name] = loader.loadMagic(name);
            object loaded = BasicView.guiTextures[name];
            if (!(loaded is Texture2D))
            {
                loaded = Boo.Lang.Runtime.RuntimeServices.Coerce(loaded, typeof(Texture2D));
            }
            texture = (Texture2D)loaded;
        }
        return texture;
    }

    /// <summary>
    /// Works like magicTex but for card art. It uses a direct cast with no coercion step, so the
    /// cached value must already be a Texture2D.
    /// </summary>
    public virtual Texture2D cardTex(string name)
    {
        if (!BasicView.guiTextures.ContainsKey(name))
        {
            BasicView.guiTextures[name] = loader.loadCard(name);
        }
        return (Texture2D)BasicView.guiTextures[name];
    }

    /// <summary>
    /// Finds an identifier in a record that may be a plain string or a Hashtable. A string is
    /// returned as it is. For a Hashtable, the keys are tried in a fixed order, and the first key
    /// whose value passes Boo's ToBool test wins. A null object, or a table where none of the keys
    /// qualify, gives null.
    /// </summary>
    public static string GetID(object obj)
    {
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(obj, null))
        {
            return null;
        }
        else
        {
            string id = null;
            if (obj is string)
            {
                id = (string)obj;
            }
            else
            {
                if (obj is Hashtable)
                {
                    Hashtable record = (Hashtable)obj;
                    if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["CardID"]))
                    {
                        id = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(record["CardID"], typeof(string));
                    }
                    else
                    {
                        if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["MonsterID"]))
                        {
                            id = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(record["MonsterID"], typeof(string));
                        }
                        else
                        {
                            if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["SummonID"]))
                            {
                                // SummonID, ExtraStoreID and TokenStoreID are turned into text by
                                // adding them to an empty string, so non-string values such as
                                // numbers still come back as text. The other keys are coerced to
                                // string.
                                id = Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, record["SummonID"]);
                            }
                            else
                            {
                                if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["ExtraStoreID"]))
                                {
                                    id = Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, record["ExtraStoreID"]);
                                }
                                else
                                {
                                    if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["TokenStoreID"]))
                                    {
                                        id = Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, record["TokenStoreID"]);
                                    }
                                    else
                                    {
                                        if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["EquiStoreID"]))
                                        {
                                            id = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(record["EquiStoreID"], typeof(string));
                                        }
                                        else
                                        {
                                            if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["EquipmentID"]))
                                            {
                                                id = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(record["EquipmentID"], typeof(string));
                                            }
                                            else
                                            {
                                                if (Boo.Lang.Runtime.RuntimeServices.ToBool(record["GiftID"]))
                                                {
                                                    id = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(record["GiftID"], typeof(string));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return id;
        }
    }

    /// <summary>
    /// Wraps a SceneLoader's enumerator so callers can yield on it inside a coroutine, as backMenu
    /// does with StartCoroutine_Auto.
    /// </summary>
    public virtual IEnumerator loadScene(string name, Vector3 pos)
    {
        return new SceneLoader(name, pos, this).GetEnumerator();
    }

    public virtual GameObject monsterFBX(string name)
    {
        // Names are made lowercase and hyphens become underscores before the loader lookup, so
        // "Fire-Dragon" looks up "fire_dragon".
        name = name.ToLower().Replace("-", "_");
        return (GameObject)loader.loadMonster(name);
    }

    /// <summary>
    /// Loads a particle prefab from the Resources folder "Particals/", places it at the parent's
    /// position with no rotation, and attaches it to the parent so it follows. The sound with the
    /// same name plays even when the prefab is missing and only an error is logged.
    /// </summary>
    public virtual void showEffect(string name, Transform parent)
    {
        GameObject prefab = (GameObject)Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Particals/", name));
        if (prefab == null)
        {
            Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Error: Prefab ", name), " not found."));
        }
        else
        {
            GameObject effect = (GameObject)Instantiate(prefab, parent.position, Quaternion.identity);
            effect.transform.parent = parent;
            // Each effect instance is destroyed 30 seconds after it is created, so repeated
            // effects do not pile up in the scene.
            Destroy(effect, 30);
        }
        this.PlaySound(name);
    }

    public virtual Vector2 adjustScreenPos(Vector2 pos)
    {
        // Screen coordinates start at the bottom-left corner and GUI coordinates at the top-left,
        // so y is flipped using Screen.height. Both axes are then divided by windowScale and
        // shifted by frameAdjust. With Screen.height 720, windowScale 1, frameAdjust zero and pos
        // (480, 120), the result is (480, 600).
        return new Vector2(pos.x / windowScale - frameAdjust.x, (Screen.height - pos.y) / windowScale -frameAdjust.y);
    }

    protected virtual void achiNumber(Vector2 pos, string number, Texture2D tex, TextAlignment align)
    {
        // The number texture is a strip of 11 equal glyph cells. Integer division gives each
        // cell's width, so a strip 330 pixels wide gives 30-pixel cells, and a 335-pixel strip
        // still gives 30.
        drawText(pos, new Vector2((float)(tex.width / 11), (float)tex.height), 0, number, tex, 11, 48, align);
    }

    /// <summary>
    /// Draws a floating value above a world point. The point goes through WorldToScreenPoint, then
    /// through adjustScreenPos into GUI space. Positive and negative values use two different
    /// number strips, each with an extra leading glyph from its strip. Zero shows a defence image
    /// instead of a digit.
    /// </summary>
    protected virtual void drawNumber3D(Vector3 pos, int number)
    {
        Vector3 screenPos = this.camera.WorldToScreenPoint(pos);
        Vector2 guiPos = this.adjustScreenPos(new Vector2(screenPos.x, screenPos.y));
        if (number > 0)
        {
            this.drawText(guiPos, new Vector2(32, 58), 0, Boo.Lang.Runtime.RuntimeServices.op_Addition(":", (object)number), uiTex("number_HP2"), 12, 48, TextAlignment.Center);
        }
        else
        {
            if (number < 0)
            {
                // The sign is removed before the value is formatted, so the negative strip
                // receives only digits after its leading glyph.
                this.drawText(guiPos, new Vector2(32, 58), 0, Boo.Lang.Runtime.RuntimeServices.op_Addition(";", (object)(-number)), uiTex("number_HP"), 12, 48, TextAlignment.Center);
            }
            else
            {
                drawImage(guiPos, uiTex("UI_fight_defence"), TextAnchor.UpperCenter);
            }
        }
    }

    public override void drawView()
    {
        // help_arrow_index alternates between 1 and 2 four times a second, because floor(t * 4) %
        // 2 switches between 0 and 1. blinkAlpha runs smoothly between 0 and 1. Both are shared
        // with the menu drawing for arrows, badges and blinking buttons.
        help_arrow_index = Mathf.FloorToInt(Time.time * 4) % 2 + 1;
        blinkAlpha = 0.5f + 0.5f * Mathf.Sin(Time.time * 5);
        // Both flags are cleared at the start of every pass. Only the screens drawn this pass set
        // them again, which is how OnPress learns whether the wheel is on screen.
        isMenuShown = false;
        isCardScroll = false;
        // The checks run in a fixed order of priority. A maintenance shutdown comes first, then a
        // loader error, then an unfinished asset download, then the loading countdown. The normal
        // state screens are drawn only when none of these apply.
        if (Globals.isShutdown)
        {
            backgroundSrc =  "UI_login_bg";
            backgroundAlpha =  1;
            drawImage( 0, 0, uiTex("UI_login_title02"));
            GUI.Box(new Rect( 67, 135, 825, 455), string.Empty);
            // Coordinates inside BeginGroup are relative to the box at (67, 135). The group must
            // be closed by the EndGroup below, or later GUI calls would stay offset.
            GUI.BeginGroup(new Rect( 67, 135, 825, 455));
            Label(new Rect( 0, 25, 825, 40), "系統維護公告", new Color(0.92156863f, 0.52156866f, 0.22352941f), 36, TextAnchor.UpperCenter);
            Label(new Rect( 48, 85, 780, 400), Globals.ShutdownText, new Color(0.92156863f, 0.8666667f, 0.78039217f), 25, TextAnchor.UpperLeft);
            if (Button(525, 370, "_facebook"))
            {
                gotoFanPage();
            }
            GUI.EndGroup();
        }
        else
        {
            if (loader.error == true)
            {
                backgroundSrc =  "00_loading";
                backgroundAlpha =  1;
                Label( 110, 600, loader.errorMsg, Color.white);
                // The error dialog is opened only when no dialog is showing, so it is not
                // re-opened on top of itself every frame.
                if (!isShowDialog)
                {
                    this.showDialog("最新消息請前往官方粉絲團", new string[]
                    {
                        "gotoFanPage"
                    });
                }
            }
            else
            {
                if (!loader.done)
                {
                    drawDownloadAssets();
                }
                else
                {
                    if (!(loadingSec <= 0))
                    {
                        backgroundAlpha =  1;
                        Label( 110, 600, "讀取中，請稍候…", Color.white);
                        // The third argument of the spinner grows in steps of 12, twenty-five
                        // times a second, since Time.time * 300 / 12 = Time.time * 25.
                        drawImage(70, 600, uiTex("00_loading2"), Mathf.FloorToInt(Time.time * 300 / 12) * 12, 1, TextAnchor.MiddleCenter);
                    }
                    else
                    {
                        MenuState state = currentState;
                        if (state == MenuState.Gift)
                        {
                            this.drawDailyGift();
                        }
                        else
                        {
                            if (state == MenuState.Splash)
                            {
                                this.drawSplash();
                            }
                            else
                            {
                                if (state == MenuState.Login)
                                {
                                    this.drawLogin();
                                }
                                else
                                {
                                    if (state == MenuState.Register)
                                    {
                                        this.drawRegister();
                                    }
                                    else
                                    {
                                        if (state == MenuState.Announcement)
                                        {
                                            this.drawAnnouncement();
                                        }
                                        else
                                        {
                                            if (state == MenuState.Prepare)
                                            {
                                                this.drawPrepare();
                                            }
                                            else
                                            {
                                                if (state == MenuState.Fighting)
                                                {
                                                    this.drawFighting();
                                                }
                                                else
                                                {
                                                    if (state == MenuState.Reward)
                                                    {
                                                        // The reward screen is drawn by a coroutine that is
                                                        // started from this draw pass, not by a plain call
                                                        // like the other screens.
                                                        StartCoroutine_Auto(this.drawReward());
                                                    }
                                                    else
                                                    {
                                                        if (state == MenuState.Tower)
                                                        {
                                                            this.drawTower();
                                                        }
                                                        else
                                                        {
                                                            if (state == MenuState.Friends)
                                                            {
                                                                this.drawFriends();
                                                            }
                                                            else
                                                            {
                                                                if (state == MenuState.Deck)
                                                                {
                                                                    this.drawDeck();
                                                                }
                                                                else
                                                                {
                                                                    if (state == MenuState.Equip)
                                                                    {
                                                                        this.drawEquip();
                                                                    }
                                                                    else
                                                                    {
                                                                        if (state == MenuState.Store)
                                                                        {
                                                                            this.drawStore();
                                                                        }
                                                                        else
                                                                        {
                                                                            if (state == MenuState.Information)
                                                                            {
                                                                                // The information screen is drawn over the normal
                                                                                // user bar and menu wheel, so the wheel stays active
                                                                                // behind it.
                                                                                this.drawUserInfo();
                                                                                this.drawMenu();
                                                                                this.drawInformation();
                                                                            }
                                                                            else
                                                                            {
                                                                                if (state == MenuState.Setting)
                                                                                {
                                                                                    this.drawSetting();
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (state == MenuState.Promotion)
                                                                                    {
                                                                                        this.drawPromotion();
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (state == MenuState.MainMenu)
                                                                                        {
                                                                                            this.drawMainMenu();
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (state == MenuState.SubMenu)
                                                                                            {
                                                                                                this.drawSubMenu();
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (state == MenuState.Summon)
                                                                                                {
                                                                                                    this.drawSummon();
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (state == MenuState.Rank)
                                                                                                    {
                                                                                                        this.drawRank();
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (state == MenuState.Achievement)
                                                                                                        {
                                                                                                            this.drawAchievement();
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (state == MenuState.Explore)
                                                                                                            {
                                                                                                                this.drawExplore();
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (state == MenuState.War)
                                                                                                                {
                                                                                                                    this.drawWar();
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (state == MenuState.WarDetail)
                                                                                                                    {
                                                                                                                        this.drawWarDetail();
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (state == MenuState.GiftBox)
                                                                                                                        {
                                                                                                                            this.drawGiftBox();
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (state == MenuState.InputEmail)
                                                                                                                            {
                                                                                                                                this.drawInputEmail();
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                // Any state without its own screen falls back to the
                                                                                                                                // user bar plus the menu wheel.
                                                                                                                                this.drawUserInfo();
                                                                                                                                this.drawMenu();
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // While a request is in progress, the same spinner as the loading screen
                        // is drawn over whichever state screen was shown.
                        if (Globals.isDoing)
                        {
                            drawImage(70, 600, uiTex("00_loading2"), Mathf.FloorToInt(Time.time * 300 / 12) * 12, 1, TextAnchor.MiddleCenter);
                        }
                    }
                }
            }
        }
        // A failed request with a description shows exactly one dialog. Setting the description to
        // null afterwards keeps it from repeating on the next frame. The update dialog also clears
        // needsUpdate, and the "Repeat Login" text is swapped for a fixed message with a re-login
        // action.
        if (!Globals.requestResult && Globals.requestResultDesc != null)
        {
            if (Globals.needsUpdate)
            {
                this.showDialog(Globals.requestResultDesc, new string[]
                {
                    "NeedUpdate"
                });
                Globals.needsUpdate = false;
            }
            else
            {
                if (Globals.requestResultDesc == "Repeat Login")
                {
                    this.showDialog("帳號重覆登入，系統將幫您重新登入。", new string[]
                    {
                        "RepeatLogin"
                    });
                }
                else
                {
                    this.showDialog(Globals.requestResultDesc);
                }
            }
            Globals.requestResultDesc = null;
        }
        // A purchase result is shown once and cleared. When an equipment item is also set, a
        // second dialog offers to go to equipment. At helper step 47 it offers only the go option,
        // and otherwise the player may decline.
        if (!string.IsNullOrEmpty(Globals.buyResult))
        {
            this.showDialog(Globals.buyResult);
            Globals.buyResult = null;
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.equipItem, null))
            {
                if (helper.helpStep == 47)
                {
                    this.showDialog("購買成功，立即前往裝備", new string[]
                    {
                        "gotoEquip"
                    });
                }
                else
                {
                    this.showDialog("購買成功，立即前往裝備？", new string[]
                    {
                        "dontgotoEquip",
                        "gotoEquip"
                    });
                }
            }
            this.showRecieveCard();
        }
        // matchRequest works as a small state machine. 1 means a new challenge: the prompt is
        // shown and the value moves to 2, so the prompt is not shown again while it is open. 3
        // means the opponent refused: a notice is shown and the value goes back to 0. 4 is reset
        // to 0 without any dialog.
        if (Client.matchRequest == 1)
        {
            // When oppInfo has an entry for the opponent, the prompt includes that value in "(LV
            // ...)". Otherwise it shows only the opponent's name.
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(Globals.oppInfo[Client.you]))
            {
                this.showDialog(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Client.you, " (LV"), Globals.oppInfo[Client.you]), ")"), "\n請求對戰，是否同意?"), new string[]
                {
                    "Reject",
                    "Accept"
                });
            }
            else
            {
                this.showDialog(Boo.Lang.Runtime.RuntimeServices.op_Addition(Client.you, "\n請求對戰，是否同意?"), new string[]
                {
                    "Reject",
                    "Accept"
                });
            }
            Client.matchRequest = 2;
        }
        else
        {
            if (Client.matchRequest == 3)
            {
                this.showDialog(Boo.Lang.Runtime.RuntimeServices.op_Addition(Client.you, "拒絕對戰請求，\n請選擇其他對手。"));
                Client.matchRequest = 0;
            }
            else
            {
                if (Client.matchRequest == 4)
                {
                    Client.matchRequest = 0;
                }
            }
        }
        int gameState = Client.gameState;
        // -1 and 2 end a fight. Each shows a dialog and returns to the menu only if a fight is
        // being shown, and always resets gameState to 0. 1 starts fight setup and closes any open
        // dialog. 3 starts reward setup and resets to 0.
        if (gameState == -1)
        {
            if (currentState == MenuState.Fighting)
            {
                this.showDialog("連線中斷");
                StartCoroutine_Auto(this.backMenu());
            }
            Client.gameState = 0;
        }
        else
        {
            if (gameState == 1)
            {
                StartCoroutine_Auto(this.fightSetting());
                this.closeDialog();
            }
            else
            {
                if (gameState == 2)
                {
                    if (currentState == MenuState.Fighting)
                    {
                        this.showDialog("遊戲結束");
                        StartCoroutine_Auto(this.backMenu());
                    }
                    Client.gameState = 0;
                }
                else
                {
                    if (gameState == 3)
                    {
                        StartCoroutine_Auto(this.rewardSetting());
                        Client.gameState = 0;
                    }
                }
            }
        }
        // Achievement notices are drawn last, on top of every screen and dialog drawn before them.
        this.drawAchievementNotice();
    }

    public virtual void Accept()
    {
        // backMenu runs up to its first yield right away, so currentState is already MainMenu when
        // the client accepts the match.
        StartCoroutine_Auto(this.backMenu());
        client.Accept();
    }

    public virtual void Reject()
    {
        client.Reject();
    }

    public virtual IEnumerator backMenu()
    {
        // Puts the menu tower back at its starting yaw and returns to the main menu. The
        // background is reloaded before music and scroll state are reset. It also clears any
        // background image name left by a full-screen state.
        this.rotateTower = -1.2217305f;
        backgroundSrc = null;
        currentState = MenuState.MainMenu;
        yield return StartCoroutine_Auto(loadScene(getMainMenuBg(), Vector3.zero));
        this.PlayMusic("default", true);
        this.ResetScrollView();
        // Helper steps are pushed back only when no gift is waiting. Each range of steps restarts
        // at a fixed step: up to 9 goes to 1, 11 to 16 goes to 12, 18 to 23 goes to 18, 25 to 29
        // goes to 26, and 31 to 37 goes to 31. For example, step 14 is forced to 12. Steps 10, 17,
        // 24 and 30, and anything above 37, are left as they are.
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.user_gift, null) && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.dailyGiftList, null))
        {
            if (helper.helpStep <= 9)
            {
                helper.forceHelp(1);
            }
            else
            {
                if ((11 <= helper.helpStep) && (helper.helpStep <= 16))
                {
                    helper.forceHelp(12);
                }
                else
                {
                    if ((18 <= helper.helpStep) && (helper.helpStep <= 23))
                    {
                        helper.forceHelp(18);
                    }
                    else
                    {
                        if ((25 <= helper.helpStep) && (helper.helpStep <= 29))
                        {
                            helper.forceHelp(26);
                        }
                        else
                        {
                            if ((31 <= helper.helpStep) && (helper.helpStep <= 37))
                            {
                                helper.forceHelp(31);
                            }
                        }
                    }
                }
            }
        }
        // The preview monster from other screens is removed so it does not stay in the main menu
        // scene.
        if (demoMonster)
        {
            Destroy(demoMonster);
        }
        yield break;
    }

    /// <summary>
    /// Draws the main menu: a tap target over the monster, the user bar, the wheel, and a war
    /// button when a war is available. The monster tap is ignored while a dialog is open.
    /// </summary>
    public virtual void drawMainMenu()
    {
        if (!isShowDialog)
        {
            if (GUI.Button(menuMonsterRect, string.Empty))
            {
                if (menuMonster)
                {
                    // The monster plays its "magic" animation, then blends back into "idle", or
                    // into "ready" for models with no idle clip.
                    menuMonster.animation.CrossFade("magic");
                    if (menuMonster.animation["idle"] != null)
                    {
                        menuMonster.animation.CrossFadeQueued("idle");
                    }
                    else
                    {
                        menuMonster.animation.CrossFadeQueued("ready");
                    }
                }
            }
        }
        drawUserInfo();
        drawMenu();
        if (Globals.haveWar == 1)
        {
            // The war button texture switches between suffix 2 and suffix 1 as blinkAlpha crosses
            // 0.5, so it flashes about once every 1.26 seconds.
            if (Button(-47, 108, uiTex(Boo.Lang.Runtime.RuntimeServices.op_Addition("UI_mainmenu_crusade", (object)(blinkAlpha <= 0.5f ? 2 : 1)))))
            {
                StartCoroutine_Auto(warSetting());
            }
        }
    }

    /// <summary>
    /// Draws the rotating menu wheel and eases its angle. This is where isMenuShown is set, which
    /// OnPress reads. It also creates the menu monster and the scene object the first time they are
    /// needed.
    /// </summary>
    public virtual void drawMenu()
    {
        isMenuShown = true;
        backgroundSrc = null;
        // Once helper step 40 is reached, and the build is not the simple one, a menu button
        // appears in the corner. Pressing it selects item 99 and returns at once, so the wheel is
        // not drawn in that pass.
        if (!SIMPLE_VER)
        {
            if (40 <= helper.helpStep)
            {
                if (Button(960, 0, uiTex("UI_mainmenu_btn_menu"), TextAnchor.UpperRight))
                {
                    selectMenuItem(99);
                    return;
                }
                if (lockMenuSelect > 100)
                {
                    if (!helper.enabled)
                    {
                        drawImage(arrow_pos_ary[0].x, arrow_pos_ary[0].y, help_arrow_index != 1 ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[0].z, 1);
                    }
                }
                if ((((Globals.haveFriendGift == 1) || (Globals.haveFriendInvited == 1)) || (Globals.haveGiftBoxNotice == 1)) || (Globals.haveWar == 1) || (Globals.haveWarAward == 1))
                {
                    // The "more" badge uses help_arrow_index, 1 or 2, as its y position, so it
                    // bobs by one pixel four times a second whenever any notice flag is set.
                    drawImage(862, help_arrow_index, "btn_more");
                }
            }
        }
        ltPoint = new Vector2(menuCircleCenter.x + frameAdjust.x, menuCircleCenter.y + frameAdjust.y);
        // 246.5 is half of the 493-pixel wheel image, so the pivot is the wheel's centre. OnPress
        // uses the same 493 square.
        pivotPoint = new Vector2(ltPoint.x + 246.5f, ltPoint.y + 246.5f);
        // The wheel image is drawn under a rotated GUI matrix. The saved matrix is put back
        // straight after, so the text and icons that follow are not rotated.
        Matrix4x4 savedMatrix = GUI.matrix;
        Vector2 pivotScreenPos = reversedScreenPos(pivotPoint);
        GUIUtility.RotateAroundPivot(rotAngle, pivotScreenPos);
        drawImage(ltPoint.x, ltPoint.y, uiTex("UI_mainmenu_circle1"));
        GUI.matrix = savedMatrix;
        Color guiColor = GUI.color;
        guiColor.a = 1;
        GUI.color = guiColor;
        // The description of the selected item is drawn in the centre of the wheel, indexed by
        // selectItem, so selectItem must stay within menuDescription's range.
        BlackBorderLabel(new Rect(pivotPoint.x - 90, pivotPoint.y - 90, 180, 180), menuDescription[selectItem]);
        targetAngle = selectItem * anglePerItem;
        // The wheel settles only while the pointer is not held down. It moves 20% of the way to
        // the target each pass and snaps to the target, with a click sound, once it is within 2
        // degrees.
        if (!isDown)
        {
            if (Mathf.Abs(targetAngle - rotAngle) > 2)
            {
                // The angle is wrapped into the target's ±180 degree window so the wheel takes the
                // shorter way round. With a target of 0 and rotAngle 350, the angle becomes -10
                // and eases up to 0 instead of turning back through 350 degrees.
                if (rotAngle > targetAngle + 180)
                {
                    rotAngle = rotAngle -360;
                }
                if (rotAngle < targetAngle - 180)
                {
                    rotAngle = rotAngle + 360;
                }
                rotAngle = rotAngle + (targetAngle - rotAngle) * 0.2f;
            }
            else
            {
                if (rotAngle != targetAngle)
                {
                    PlaySound("turnWheel");
                    rotAngle = targetAngle;
                }
            }
        }
        drawImage(ltPoint.x + 6, ltPoint.y + 95, uiTex("title_red"));
        for (int index = 0; index < menuIconName.Length; index++)
        {
            // Each icon sits one slot further round than the previous one, offset by angleAdjust
            // plus four slots. The angle in degrees is converted to radians for Cos and Sin, and
            // the point is placed on a circle of the given radius around the pivot.
            float angle = (rotAngle - index * anglePerItem + angleAdjust + anglePerItem * 4) * Mathf.PI / 180;
            Vector2 pos = pivotPoint + new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            if (Button(pos.x - 81, pos.y - 37, uiTex(menuIconName[index])))
            {
                // Tapping the selected icon after the wheel has stopped opens it. Tapping any
                // other icon only selects it, and the wheel then eases round to it.
                if (selectItem == index && rotAngle == targetAngle)
                {
                    if (isMenuShown)
                    {
                        selectMenuItem(index);
                    }
                }
                else
                {
                    selectItem = index;
                }
            }
            // The helper arrow is drawn beside the locked icon, and only while the helper panel
            // itself is not shown.
            if (lockMenuSelect >= 0 && lockMenuSelect == index)
            {
                if (!helper.enabled)
                {
                    drawImage(pos.x + arrow_pos_ary[1].x, pos.y + arrow_pos_ary[1].y, help_arrow_index != 1 ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[1].z, 1);
                }
            }
        }
        // The menu monster is created only when none exists and current monster data is present.
        // It is named after its MonsterID and starts on its idle clip, or on ready when the model
        // has no idle clip.
        if (menuMonster == null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.CurrentMonsterInfo, null))
        {
            showEffect("Conjuring", menuMonsterPos);
            this.menuMonster = (GameObject)Instantiate(this.monsterFBX((string)Boo.Lang.Runtime.RuntimeServices.Coerce(Globals.CurrentMonsterInfo["MonsterID"], typeof(string))), menuMonsterPos.position, menuMonsterPos.rotation);
            this.menuMonster.name = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(Globals.CurrentMonsterInfo["MonsterID"], typeof(string));
            if (menuMonster.animation["idle"] != null)
            {
                menuMonster.animation.Play("idle");
            }
            else
            {
                menuMonster.animation.Play("ready");
            }
        }
        // The background scene is also created only once. A failed load only logs an error, so the
        // check runs again on every later draw.
        if (sceneObject == null)
        {
            GameObject scenePrefab = (GameObject)loader.loadScene(getMainMenuBg());
            if (scenePrefab == null)
            {
                Debug.LogError(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("loadScene: scene/", getMainMenuBg()), " NOT exist."));
            }
            else
            {
                this.sceneObject = (GameObject)Instantiate(scenePrefab);
                this.sceneObject.transform.position = Vector3.zero;
                this.sceneObject.name = getMainMenuBg();
            }
        }
    }

    /// <summary>
    /// Names the background scene that backMenu loads and drawMenu instantiates, so both always use
    /// the same name.
    /// </summary>
    public virtual string getMainMenuBg()
    {
        return "mainmenu_plane";
    }
}
