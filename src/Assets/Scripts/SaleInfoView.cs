/*
 * Draws a prepaid or sale panel over a half-transparent backdrop, with the layout chosen by
 * Globals.RefilltType. Its buttons either close the view or send the player to the token store
 * through the MainGUI on the same GameObject. Awake must run before drawView so that main is set
 * when the prepaid button is pressed.
 */
using UnityEngine;


using System;

[Serializable]
public class SaleInfoView : BasicView
{
        private MainGUI main;
        Color saleColor;

        public SaleInfoView()
        {
                // Components are scaled from 0–255 to 0–1: 242/255 ≈ 0.95, 225/255 ≈ 0.88 and
                // 78/255 ≈ 0.31, giving the yellow used for the VIP labels.
                saleColor = new Color(242 / 255f, 225 / 255f, 78 / 255f);
        }

        public virtual void Awake()
        {
                main = (MainGUI)gameObject.GetComponent(typeof(MainGUI));
        }

        public override void drawView()
        {

                // The backdrop is drawn at half alpha. Alpha is then set to 1, not back to its
                // earlier value, so the panel draws opaque.
                Color color = GUI.color;
                color.a = 0.5f;
                GUI.color = color;
                drawImage(480, 320, uiTex("00"), 0, 30, TextAnchor.MiddleCenter);
                color = GUI.color;
                color.a = 1f;
                GUI.color = color;
                switch (Globals.RefilltType)
                {
                case 1:
                        Rect groupRec = drawImage(480, 40, "UI_shop_Prepaid_bg1", TextAnchor.UpperCenter);
                        // Inside the group, button and label positions are relative to groupRec's
                        // top-left corner.
                        GUI.BeginGroup(groupRec);
                        if (Button(270, 410, "btn_Prepaid"))
                        {
                                // The prepaid button opens the token store and then closes this
                                // view, while the back button only closes it.
                                main.gotoTokenStore();
                                exitView();
                        }
                        if (Button(845, 12, "btn_back")) exitView();
                        GUI.EndGroup();
                        break;
                case 2:
                        groupRec = drawImage(480, 40, "UI_shop_Prepaid_bg2", TextAnchor.UpperCenter);
                        GUI.BeginGroup(groupRec);
                        if (Button(480, 410, "btn_Prepaid", TextAnchor.UpperCenter))
                        {
                                main.gotoTokenStore();
                                exitView();
                        }
                        if (Button(845, 12, "btn_back")) exitView();
                        Label(228, 120, Globals.VIP.ToString(), saleColor);
                        Label(438, 120, Globals.VIPInfo["differToken"] + "", saleColor);
                        // Shows the next VIP level; for example, VIP 3 gives "VIP4".
                        Label(730, 120, "VIP" + (Globals.VIP + 1) + "", saleColor);
                        GUI.EndGroup();
                        // The scroll view comes after EndGroup, so its rect is offset from
                        // groupRec by hand. Content 1100 wide in an 836-wide view scrolls across
                        // 264 pixels.
                        BeginScrollView(new Rect(groupRec.x + 64, groupRec.y + 178, 836, 220), new Vector2(1100, 220));
                        drawImage(0, 0, "UI_shop_Prepaid_gift2");
                        EndScrollView();
                        break;
                // Type 3, or any other value, draws only the dimmed backdrop.
                case 3:

                        break;
                }
        }
}
