/*
 * Base class for immediate-mode GUI screens drawn on a fixed 960x640 design canvas that is scaled
 * and letterboxed to the real screen each OnGUI pass. Views stack by depth: entering a view puts
 * it on top of a shared static depth table, only the top view receives input and dialogs, and
 * exiting removes it and returns focus to the one below. Enter and exit play coroutine transitions
 * that animate shared offset, scale and alpha fields read by OnGUI. Mouse input is turned into
 * press, move and release calls in canvas coordinates, which drive buttons, a drag-and-snap scroll
 * area and subclass hooks. It also holds a texture cache, label and image helpers, a modal dialog
 * with named-method callbacks, audio settings and web-view handling.
 */
using System;
using UnityEngine;
using System.Collections;


public class BasicView : MonoBehaviour {
#region Static
	/// <summary>
	/// Depth of the view currently on top; every view compares its own viewDepth with it to decide
	/// focus.
	/// </summary>
	public static int  staticDepth = 10;
    /// <summary>
    /// Maps a view's type name to its depth, so a second instance of the same type overwrites the
    /// first entry.
    /// </summary>
    public static Hashtable depths = new Hashtable();
	/// <summary>
	/// Static, so one dialog's text is shared by all views.
	/// </summary>
	private static string dialogText = string.Empty;
	/// <summary>
	/// Set to 0 when a dialog opens, 2 when its cancel button is chosen and 1 when its OK button is
	/// chosen.
	/// </summary>
	public static int dialogResult;
	public const int FPS = 30;
	/// <summary>
	/// Step used by the transition coroutines: about 0.0333 s per step at 30 steps per second.
	/// </summary>
	public static readonly float TIME_DELTA = 1.0f/FPS;
	/// <summary>
	/// Cleared on each press and set while the pointer is held over a Button or SuperButton.
	/// </summary>
	public static bool isPressing;
	public static float musicVol = 0.5f;
	public static float soundVol = 0.5f;
    public static int musicId;
	public static GameObject musicPlayer;
	public static GameObject soundPlayer;
	public static bool isSound = true;
	public static float soundEndTime;
	/// <summary>
	/// Cache of loaded UI textures keyed by name; cleared by GC().
	/// </summary>
	public static Hashtable guiTextures = new Hashtable();
	/// <summary>
	/// Method names invoked by the dialog buttons; their count selects the dialog layout in
	/// drawDialog.
	/// </summary>
	private static string[] callbackFunctions;
#endregion
#region Variables
	
	/// <summary>
	/// Factor from canvas units to screen pixels, recomputed on every OnGUI pass.
	/// </summary>
	protected float  windowScale = 1;
	/// <summary>
	/// Canvas-unit offset that centres the canvas on screens of another aspect ratio; it also
	/// carries the fly transition offset.
	/// </summary>
	protected Vector2 frameAdjust;
	/// <summary>
	/// When false the canvas is scaled to screen width with no centring or fly offset.
	/// </summary>
	protected bool isUIView = true; 

    /// <summary>
    /// Size of the design canvas that all drawing and input coordinates use.
    /// </summary>
    public readonly int screenWidth = 960;
    public readonly int screenHeight = 640;

	
	protected string backgroundSrc;
	/// <summary>
	/// Alpha of the background image and also the 0-to-1 progress value of every transition
	/// coroutine.
	/// </summary>
	protected float  backgroundAlpha = 1;
	
	protected Vector2 originTouchPos;
	
	protected bool isAnimationComplete;
	
	protected float  transitionTime = 0.25f;
	/// <summary>
	/// Fly transition state from 1 (off screen) to 0 (in place); OnGUI multiplies it by 800 canvas
	/// units.
	/// </summary>
	private float  fly_pos_y;
	/// <summary>
	/// Scale applied around the canvas centre during zoom transitions; 1 means no scaling.
	/// </summary>
	private float  zoom_scale = 1;
	/// <summary>
	/// Colour applied to everything drawView draws; the fade transitions animate its alpha.
	/// </summary>
	private Color  gui_color = Color.white;
	
	/// <summary>
	/// Transition used by enterView and exitView.
	/// </summary>
	protected Transition defaultTransition = Transition.Zoom;
	protected Transition openTransition = Transition.Zoom;
	protected float  defaultEnterTime = 0.2f;
	protected float  defaultExitTime = 0.1f;
	public enum Transition
	{
		Fly,
		Fade,
		Zoom,
		None,
	}
	
	
	GUISkin guiSkin;
	
	/// <summary>
	/// This view's slot in the depth stack; larger numbers are drawn on top.
	/// </summary>
	public int viewDepth;
	/// <summary>
	/// Recomputed at the start of each OnGUI pass; unfocused views ignore input, dialogs and
	/// Escape.
	/// </summary>
	public bool isFocused = true;
	protected AssetBundleLoader  loader;
	public bool isShowDialog;
	
	protected Globals globals;
	protected bool isLoading;

	private Rect dialogTextRect = new Rect(34, 83, 448, 165);
	private Vector3 dialogBtnPos = new Vector3(90, 252, 2);

	/// <summary>
	/// When true, Button draws its image but never reports a click.
	/// </summary>
	public bool lockButton;
	protected Color buttonDisabledColor = new Color(0.8f, 0.8f, 0.8f, 0.8f);
	protected Color buttonHighLightColor = new Color(0.8f, 0.8f, 0.8f);
#endregion
#region Event Loop
	/// <summary>
	/// Runs for each GUI event: works out focus, turns mouse state into input calls, sets the
	/// scaling matrix and then draws the background, the view and any dialog.
	/// </summary>
	public virtual void OnGUI()
	{
		// Just for sort depth
		if (viewDepth > staticDepth) 
			isFocused = true;
		else if (viewDepth == staticDepth)
			isFocused = true;
		else 
			isFocused = false;
		
		
		//  mouse event
		if (isFocused) {
			// Flips the y axis because Input.mousePosition counts from the bottom and GUI
			// coordinates from the top.
			originTouchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			var newPos = adjustedScreenPos(originTouchPos);
			
			
			// OnGUI can run several times per frame, so these handlers may be called more than
			// once for the same button state.
			if (Input.GetMouseButtonDown(0)) { 
				pressed(newPos);
			} else if (Input.GetMouseButtonUp(0)) { 
				released(newPos);
			} else if (Input.GetMouseButton(0)) { 
				moved(newPos);
			}
		}

		//  depth
		GUI.depth = 500 - viewDepth; 

		GUI.skin = guiSkin;
		
		//  background image
		if (!string.IsNullOrEmpty(backgroundSrc)) {
            // Applies backgroundAlpha so the background image follows the transition progress.
            var color = GUI.color;
            color.a = backgroundAlpha;
            GUI.color = color;
			
			GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), loadImage(backgroundSrc), ScaleMode.ScaleAndCrop);
			GUI.color = Color.white;
		}
		
		// Integer arithmetic: a 640-pixel-high screen is treated as wide when its width is more
		// than 960.
		if (Screen.width > Screen.height * 3/2) {
			if (isUIView) {
				// Wide screens are fitted to height and centred sideways; for 1280x640 the scale
				// is 1 and frameAdjust.x is (1280 - 960) / 2 = 160.
				windowScale = Screen.height / (float)screenHeight;
				frameAdjust.x = (Screen.width / windowScale - screenWidth) / 2;
				frameAdjust.y = fly_pos_y * 800;
			} else {
				frameAdjust.x = 0;
				frameAdjust.y = 0;
				windowScale = Screen.width / (float)screenWidth;
			}
		} else {
			// Narrow screens are fitted to width and centred vertically; for 1024x768 the scale is
			// about 1.0667 and frameAdjust.y is (720 - 640) / 2 = 40.
			windowScale = Screen.width / (float)screenWidth;
			if (isUIView) {
				frameAdjust.x = 0;
				frameAdjust.y = (Screen.height / windowScale - screenHeight) / 2  + fly_pos_y * 800;
			} else {
				frameAdjust.x = 0;
				frameAdjust.y = 0;
			}
		}
		// Translates by the offset in pixels and scales by windowScale, so all drawing below uses
		// canvas units.
		GUI.matrix = Matrix4x4.TRS(frameAdjust * windowScale, Quaternion.identity, Vector3.one * windowScale);
		// Zooms around (480, 320), the centre of the 960x640 canvas.
		if (zoom_scale != 1)
			GUIUtility.ScaleAroundPivot(new Vector2(zoom_scale,zoom_scale),new Vector2(480,320));
		GUI.color = gui_color;
		
		drawView();
		
		// Drawn after the view so the dialog lies over it, and only on the focused view.
		if (isShowDialog && isFocused) {
			drawDialog();
		}
	}


    /// <summary>
    /// Escape closes the web view first, then an open dialog, and only otherwise calls
    /// OnPressKeyBack; unfocused views ignore it.
    /// </summary>
    public virtual void Update() {
        if (isFocused && Input.GetKeyUp(KeyCode.Escape)) {
            if (WebMediator.IsVisible())
                DeactivateWebView();
            else if (isShowDialog)
                closeDialog();
            else
                OnPressKeyBack();
        }
    }

	/// OnPressKeyBack
	public virtual void OnPressKeyBack() {}

	/// gotoFanPage
	public virtual void gotoFanPage() {
		// Opens the fan page in an external app and then quits.
		Application.OpenURL("https://fanpage.example/cardgame");
		QuitGame();
	}

	/// WriteReview
	public virtual void WriteReview() {
		// Records in PlayerPrefs that a review was offered before the store page opens.
		PlayerPrefs.SetInt("AlreadyReview_"+"OB", 1);
		Application.OpenURL("https://store.example/apps/cardgame");
	}

	/// QuitGame
	public virtual void QuitGame()
	{
		Debug.Log("QuitGame");
		Application.Quit();
	}
	
	public virtual void NeedUpdate()
	{
		Debug.Log("NeedUpdate");
		Application.Quit();
		Application.OpenURL("https://store.example/apps/cardgame");
	}
#endregion
#region Utility

	/// <summary>
	/// Opens the modal dialog; the callback array chooses the buttons: two names give cancel and
	/// OK, one name gives OK only, anything else gives a plain OK.
	/// </summary>
	public virtual void showDialog(string text, string[] callback)
	{
		isLoading = false;
		dialogText = text;
		dialogResult = 0;
		isShowDialog = true;
		// Only the reference is kept, so changing the array afterwards changes what the buttons
		// invoke.
		callbackFunctions = callback;
	}

	public virtual void showDialog(string text)
    {
        showDialog(text, null);
    }

	/// <summary>
	/// Also clears isLoading and then runs the onCloseDialog hook.
	/// </summary>
	public virtual void closeDialog()
	{
		isShowDialog = false;
		isLoading = false;
		onCloseDialog();
	}

	public virtual void onCloseDialog()
	{

	}

	/// <summary>
	/// Draws the shared dialog inside the board image; while isLoading it shows a spinning image in
	/// place of the text and buttons.
	/// </summary>
	public virtual void drawDialog(){
		//  background
		var color = GUI.color;
		const float dialog_alpha = 0.3f;
		color.a = dialog_alpha;
		GUI.color = color;

		// Calls the angle-and-scale overload: angle 0 and scale 30, centred on the canvas, at 30%
		// alpha behind the board.
		drawImage(screenWidth/2, screenHeight/2, "00",0,30,TextAnchor.MiddleCenter);

		const int dialog_board_alpha = 1;
		color = GUI.color;
		color.a = dialog_board_alpha;
		GUI.color = color;

		// The returned board rect becomes the group that the text and button positions are
		// relative to.
		var dialogBoardRect = drawImage(screenWidth/2, screenHeight/2, "UI_info_board",TextAnchor.MiddleCenter);
		if (isLoading) {
			// The angle steps by 12 degrees, 25 times a second; at Time.time 1.0 it is floor(25) *
			// 12 = 300 degrees.
			drawImage(screenWidth/2, screenHeight/2, "00_loading2", Mathf.FloorToInt(Time.time * 300 / 12) * 12,1,TextAnchor.MiddleCenter);
		} else {
			// Inside this group, dialogTextRect and dialogBtnPos are measured from the board's
			// top-left corner.
			GUI.BeginGroup(dialogBoardRect);
			Label(dialogTextRect, dialogText, Color.white, 28, TextAnchor.MiddleCenter);
			if (!isLoading) {
				// Cancel sits 90 units from the left edge and OK 90 units from the right edge,
				// anchored UpperRight to mirror it.
				if (callbackFunctions != null && callbackFunctions.Length == 2) {	// 	確認提示

		            if (SuperButton(dialogBtnPos.x, dialogBtnPos.y, "UI_info_cancel")) {
						dialogResult = 2;
						// The dialog is closed before the callback runs; Invoke with delay 0 calls
						// the named method on this component later, not immediately.
						closeDialog();
						if (!string.IsNullOrEmpty(callbackFunctions[0]))
							Invoke(callbackFunctions[0],0.0f);
					}
					if (SuperButton(dialogBoardRect.width-dialogBtnPos.x, dialogBtnPos.y, "UI_info_ok",TextAnchor.UpperRight)) {
						dialogResult = 1;
						closeDialog();
						if (!string.IsNullOrEmpty(callbackFunctions[1]))
							Invoke(callbackFunctions[1],0.0f);
					}
				} else if (callbackFunctions != null && callbackFunctions.Length == 1) {
					// With one callback name, a single centred OK button invokes it.
					if (SuperButton(dialogBoardRect.width/2, dialogBtnPos.y, "UI_info_ok",TextAnchor.UpperCenter)) {
						closeDialog();
						if (!string.IsNullOrEmpty(callbackFunctions[0]))
							Invoke(callbackFunctions[0],0.0f);
					}
				} else {
					// Without callbacks, OK only closes the dialog.
					if (SuperButton(dialogBoardRect.width/2, dialogBtnPos.y, "UI_info_ok",TextAnchor.UpperCenter)) {
						closeDialog();
					}
				}
			}
			GUI.EndGroup();
		}
	}

	/// <summary>
	/// Font size used by the label overloads that take no size.
	/// </summary>
	private float currentFontSize = 30;

    public virtual void enterView() {
        enterViewWithAnimation(defaultTransition, defaultEnterTime);
    }

    public virtual void exitView() {
        exitViewWithAnimation(defaultTransition, defaultExitTime);
    }

	/// <summary>
	/// Finds the loader and Globals on the same GameObject and starts the enter transition, so
	/// enabling a view always pushes it on top.
	/// </summary>
	protected virtual void OnEnable()
	{
		loader = (AssetBundleLoader)gameObject.GetComponent(typeof(AssetBundleLoader));
		globals = (Globals)gameObject.GetComponent(typeof(Globals));
		enterView();
	}
 
    protected virtual void OnDisable() {
    }

	/// <summary>
	/// Removes this view's depth entry without animation so the view below regains focus.
	/// </summary>
	protected virtual void OnDestroy() {
        exitViewWithAnimation(Transition.None);
	}

	public virtual Component getView(string name)
    {
        return gameObject.GetComponent(name);
    }

	/// <summary>
	/// Re-enables an existing component or adds a new one; on an active object both run OnEnable,
	/// which calls enterView.
	/// </summary>
	public virtual BasicView openView(string name)
    {
		var view = (BasicView) gameObject.GetComponent(name);
		if (view)
            view.enabled = true;
        else
            view = (BasicView) gameObject.AddComponent(name);
        return view;
    }
#endregion

	/// <summary>
	/// Runs on every enter: resets the scroll view, loads the skin, reads sound settings and sets
	/// word wrap and overflow on the shared label style.
	/// </summary>
	private void initialize()
	{
		scrollPosition = Vector2.zero;
		_scrollSmooth = Vector2.zero;
		
		guiSkin = (GUISkin)Resources.Load("GUISkin");
		soundSetting();
		
		// style
		labelStyle.wordWrap = true;
		labelStyle.clipping = TextClipping.Overflow;
	}

    public virtual void enterViewWithAnimation(Transition transitionAnimation) {
		enterViewWithAnimation(transitionAnimation, defaultEnterTime);
    }

    /// <summary>
    /// Returns the highest depth in the table, or 10 if nothing higher is stored, so the first view
    /// entered gets depth 11.
    /// </summary>
    public virtual int sortDepth() {
        var depth = 10;
        foreach (var key in depths.Keys)
        {
            var d = (int)depths[key];
            if (d > depth)
                depth = d;
        }
        return depth; 
    }
    
    /// <summary>
    /// Puts the view on top of the depth stack and then starts the chosen transition; None makes it
    /// visible at once.
    /// </summary>
    public virtual void enterViewWithAnimation(Transition transitionAnimation, float duation) {
		initialize();
        
		transitionTime = duation;
        // For example, with depths 11 and 12 stored this view gets 13 and becomes the shared top
        // depth.
        viewDepth = sortDepth() + 1;

        staticDepth = viewDepth;
        depths[this.GetType().Name] = viewDepth;
        var transition = transitionAnimation;
		if (transition == Transition.Fade)
			StartCoroutine(fadeIn());
		else if (transition == Transition.Fly)
			StartCoroutine(flyIn());
		else if (transition == Transition.Zoom)
			StartCoroutine(zoomIn());
		else if (transition == Transition.None)
		{
			// Marks the view ready without a coroutine.
			isAnimationComplete = true;
            enabled = true;
		}
    }

    public virtual void exitViewWithAnimation(Transition transitionAnimation) {
        exitViewWithAnimation(transitionAnimation, defaultExitTime);
    }

    /// <summary>
    /// Removes the depth entry first so focus returns below at once while the exit animation still
    /// plays.
    /// </summary>
    public virtual void exitViewWithAnimation(Transition transitionAnimation, float duation) {
        depths.Remove(this.GetType().Name);
        // With nothing left in the table this falls back to 10.
        staticDepth = sortDepth();

		transitionTime = duation;
        var transition = transitionAnimation;
		if (transition == Transition.Fade)
			StartCoroutine(fadeOut());
		else if (transition == Transition.Fly)
			StartCoroutine(flyOut());
		else if (transition == Transition.Zoom)
			StartCoroutine(zoomOut());
		else if (transition == Transition.None)
		{
			isAnimationComplete = false;
            enabled = false;
		}
	}
	
	/// <summary>
	/// Progress rises by TIME_DELTA / transitionTime per step; with 0.2 s that is about 0.167, so
	/// six steps bring it to 1.
	/// </summary>
	IEnumerator flyIn()
	{
		isAnimationComplete = false;
		enabled = true;
		backgroundAlpha = 0;
		fly_pos_y = 1;
		while (backgroundAlpha < 1)
		{
			yield return new WaitForSeconds(TIME_DELTA);
			backgroundAlpha += TIME_DELTA/transitionTime;
			// The 1 - sin easing lifts the view from 800 units down quickly at first and slows as
			// it reaches place.
			fly_pos_y = 1-Mathf.Sin(backgroundAlpha * Mathf.PI * 0.5f);
		}
		fly_pos_y = 0;
		backgroundAlpha = 1;
		isAnimationComplete = true;	
	}
	/// <summary>
	/// Reverses the fly-in and finally disables the component, which stops OnGUI and Update for
	/// this view.
	/// </summary>
	IEnumerator flyOut()
	{
		isAnimationComplete = false;
		while (backgroundAlpha > 0)
		{
			backgroundAlpha -= TIME_DELTA/transitionTime;
			fly_pos_y = 1-Mathf.Sin(backgroundAlpha * Mathf.PI * 0.5f);
			yield return new WaitForSeconds(TIME_DELTA);
		}
		fly_pos_y = 0;
		backgroundAlpha = 1;
		// Alpha and offset are reset before disabling so the next enter starts from a clean state.
		enabled = false;
	}
	/// <summary>
	/// Fades gui_color alpha from 0 to 1 alongside the background, then restores full white.
	/// </summary>
	IEnumerator fadeIn()
	{
		isAnimationComplete = false;
		enabled = true;
		backgroundAlpha = 0;
		gui_color.a = backgroundAlpha;
		while (backgroundAlpha < 1)
		{
			yield return new WaitForSeconds(TIME_DELTA);
			backgroundAlpha += TIME_DELTA/transitionTime;
			gui_color.a = backgroundAlpha;
		}
		gui_color = Color.white;
		backgroundAlpha = 1;
		isAnimationComplete = true;	
	}
	IEnumerator fadeOut()
	{
		isAnimationComplete = false;
		while (backgroundAlpha > 0)
		{
			backgroundAlpha -= TIME_DELTA/transitionTime;
			gui_color.a = backgroundAlpha;
			yield return new WaitForSeconds(TIME_DELTA);
		}
		gui_color = Color.white;
		backgroundAlpha = 1;
		enabled = false;
	}
	/// <summary>
	/// Grows the view from near zero scale around the canvas centre.
	/// </summary>
	IEnumerator zoomIn()
	{
		isAnimationComplete = false;
		enabled = true;
		backgroundAlpha = 0;
		zoom_scale = 0.01f;
		while (backgroundAlpha < 1)
		{
			yield return new WaitForSeconds(TIME_DELTA);
			backgroundAlpha += TIME_DELTA/transitionTime;
			// sin(0.6 * pi * p) * 1.1 peaks at 1.1 near p = 0.83 and is about 1.046 at p = 1, so
			// the view overshoots before snapping to 1.
			zoom_scale = Mathf.Sin(backgroundAlpha * Mathf.PI * 0.6f) * 1.1f;
		}
		zoom_scale = 1;
		backgroundAlpha = 1;
		isAnimationComplete = true;	
	}
	IEnumerator zoomOut()
	{
		isAnimationComplete = false;
		while (backgroundAlpha > 0)
		{
			backgroundAlpha -= TIME_DELTA/transitionTime;
			// Shrinks linearly from 1 to 0.2 as progress falls to 0.
			zoom_scale = backgroundAlpha * .8f + 0.2f;
			yield return new WaitForSeconds(TIME_DELTA);
		}
		zoom_scale = 1;
		backgroundAlpha = 1;
		enabled = false;
	}
#region Input
	/// <summary>
	/// Press position, latest pointer position and press time, all in canvas units.
	/// </summary>
	protected Vector2 downPos;
	protected Vector2 tapPos;
	protected float downTime;
	
	protected bool isMove;
	protected bool isDown;
	protected bool isUp;
	
	//  mouse event
	protected virtual void pressed(Vector2 pos){
		// Each press starts a new gesture with movement and pressing flags cleared.
		isPressing = false;
		isDown = true;
		isUp= false;
		isMove = false;
		
		downPos = pos;
		tapPos = pos;
		downTime= Time.time;
		
		// A drag scrolls only when the press lands inside the last scroll frame and no dialog or
		// spinner list is open.
		if (!isShowDialog && !spinner_show && isFocused && _scrollRect.Contains(pos)) _scrollGesture = true;
		
		OnPress(pos);
	}
	
	protected virtual void moved(Vector2 pos){
		if (_scrollGesture) {
			// Scrolls by the distance since the previous call, only on axes whose content is
			// larger than the frame.
			if (_contentSize.x > _scrollRect.width) scrollPosition.x += (pos.x - tapPos.x);
			if (_contentSize.y > _scrollRect.height) scrollPosition.y += (pos.y - tapPos.y);
		}
		
		tapPos = pos;
		
		// Moving more than 20 canvas units from the press turns the gesture into a drag, which
		// stops Button from clicking until the next press.
		if ((downPos - pos).magnitude > 20)
			isMove = true;
		
		OnMove(pos);
	}
	
	/// <summary>
	/// Ends the gesture and settles a scroll drag inside its bounds and on the item grid.
	/// </summary>
	protected virtual void released(Vector2 pos){
		tapPos = Vector2.zero;
		isDown = false;
		isUp = true;
		
		if (_scrollGesture) {
			// Limits the offset to between frame size minus content size and 0; with a 300 frame
			// and 1000 content that is -700 to 0.
			if (_scrollRect.width < _contentSize.x)
				scrollPosition.x = Mathf.Clamp(scrollPosition.x, _scrollRect.width - _contentSize.x, 0f);
			if (_scrollRect.height < _contentSize.y)
				scrollPosition.y = Mathf.Clamp(scrollPosition.y, _scrollRect.height - _contentSize.y, 0f);
			
			// Snaps to whole item steps; with item height 100, an offset of -345 becomes
			// round(-3.45) * 100 = -300.
			scrollPosition.x = Mathf.Round(scrollPosition.x / _itemSize.x) * _itemSize.x;
			scrollPosition.y = Mathf.Round(scrollPosition.y / _itemSize.y) * _itemSize.y;
			
			_scrollGesture = false;
		}
		
		OnRelease(pos);
	}
#endregion
	
#region Music

	/// <summary>
	/// Loads both volumes from PlayerPrefs, 0.5 when unset, and applies the music volume to the
	/// AudioSource with looping on.
	/// </summary>
	public virtual void soundSetting() {
		soundVol = PlayerPrefs.GetFloat("soundVol",0.5f);
		musicVol = PlayerPrefs.GetFloat("musicVol",0.5f);
		
		audio.volume = musicVol;
		audio.loop = true;
	}

	public virtual void saveSoundSetting() {
		PlayerPrefs.SetFloat("soundVol",soundVol);
		PlayerPrefs.SetFloat("musicVol",musicVol);
	}
	
	public virtual void StopMusic() {
		audio.Stop();
	}

	/// <summary>
	/// Plays an effect over the current music at the sound volume, and does nothing when the loader
	/// returns no clip.
	/// </summary>
	public virtual void PlaySound(string name) {
        var object_sound = loader.loadSound(name);
		if (object_sound)
            audio.PlayOneShot((AudioClip)object_sound, soundVol);
	}
	/// <summary>
	/// Changes the clip only when another clip name is asked for, so asking again for the playing
	/// track does not restart it.
	/// </summary>
	public virtual void PlayMusic(string name, bool loop) {
		if (audio.clip == null || audio.clip.name != name) {
            var object_sound = loader.loadSound(name);
			if (object_sound == null)
				Debug.LogError("PlayMusic: Sound/" + name + " not found");
				audio.volume = musicVol;
				audio.loop = loop;
				audio.clip = (AudioClip)object_sound;
                audio.Play();
		}
		// Resumes the same track when it has stopped.
		if (audio.clip != null && audio.clip.name == name && !audio.isPlaying)
		{
			audio.Play();
		}
	}
#endregion

	/// <summary>
	/// Returns the id unchanged.
	/// </summary>
	public static string loadString(string id)
	{
        return id;
	}
	
	/// <summary>
	/// Clears the texture cache first so its references no longer keep textures loaded, then
	/// unloads unused assets and runs a collection.
	/// </summary>
	public static IEnumerator GC()
	{
		guiTextures.Clear();
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

    /// <summary>
    /// Accepts a Texture2D as is, looks a string up through uiTex, and returns null for null.
    /// </summary>
    protected virtual Texture2D loadImage(object name) {
        return name == null ? null : (name is Texture2D ? (Texture2D)name : uiTex((string)name));
    }

    /// <summary>
    /// Loads from the Resources UI folder once per name and serves later requests from the cache.
    /// </summary>
    public virtual Texture2D uiTex(string name) {
        if (guiTextures.ContainsKey(name)) {
            return (Texture2D)guiTextures[name];
        } else {
            guiTextures[name] = Resources.Load("UI/" + name);
            // A missing texture is cached as null, so later calls return null without loading or
            // logging again.
            if (guiTextures[name] == null)
                Debug.LogError("Tex " + name + ": NOT found.");
            return (Texture2D)guiTextures[name];
        }
    }

	/// <summary>
	/// Shifts a rect so the given point is the chosen anchor; for example, MiddleCenter moves (100,
	/// 100, 40, 20) to (80, 90, 40, 20).
	/// </summary>
	protected Rect getRect(Rect myrect, TextAnchor align) {
		Rect rect = myrect;
		// Uses the absolute width for the shift so mirrored rects with negative width align like
		// normal ones.
		rect.width = Mathf.Abs(rect.width);
		
		switch (align) {
		case TextAnchor.UpperLeft:
			break;
		case TextAnchor.UpperCenter:
			rect.x -= rect.width / 2;
			break;
		case TextAnchor.UpperRight:
			rect.x -= rect.width;
			break;
		case TextAnchor.MiddleLeft:
			rect.y -= rect.height / 2;
			break;
		case TextAnchor.MiddleCenter:
			rect.x -= rect.width / 2;
			rect.y -= rect.height / 2;
			break;
		case TextAnchor.MiddleRight:
			rect.x -= rect.width;
			rect.y -= rect.height / 2;
			break;
		case TextAnchor.LowerLeft:
			rect.y -= rect.height;
			break;
		case TextAnchor.LowerCenter:
            rect.x -= rect.width / 2;
			rect.y -= rect.height;
			break;
		case TextAnchor.LowerRight:
			rect.x -= rect.width;
			rect.y -= rect.height;
			break;
		default:			
			break;
		}
		// restore width & height after change
		rect.width = myrect.width;
		rect.height = myrect.height;
		return rect;
	}


	/// <summary>
	/// Without a texture the rect is a fixed 100x100 at the point, with no anchoring.
	/// </summary>
	protected Rect getRect(int x, int y, Texture2D tex, TextAnchor align) {
		if (tex != null)
			return getRect(new Rect(x, y, tex.width, tex.height), align);
		else
			return new Rect(x, y, 100, 100);
	}

	protected Rect drawImage(Vector2 pos, System.Object src) {
		return drawImage(pos.x, pos.y, src, TextAnchor.UpperLeft);
	}
	protected Rect drawImage(Vector2 pos, System.Object src, TextAnchor anchor) {
		return drawImage(pos.x, pos.y, src, anchor);
    }
	
	protected Rect drawImage(float x, float y, System.Object src) {
		return drawImage(x, y, src, TextAnchor.UpperLeft);
    }

	protected Rect drawImage(float x, float y, System.Object src, TextAnchor anchor) {
		Texture2D tex = loadImage(src);
		return drawImage(getRect((int)x, (int)y, tex, anchor), tex);
    }
	
	/// <summary>
	/// Draws only when a source is given but returns the rect either way, so callers can lay out by
	/// it.
	/// </summary>
	protected Rect drawImage(Rect rect, System.Object src) {
		Texture2D tex = null;
		if (src != null) {
			tex = loadImage(src);
			GUI.DrawTexture (rect, tex);
		}
		if (isDebug)
			Label(rect, "" + tex.name, Color.black, 14, TextAnchor.UpperLeft);
		return rect;
    }
    
	/// <summary>
	/// A negative width makes DrawTexture flip the image horizontally; starting at x plus the width
	/// keeps it over the same area.
	/// </summary>
	protected Rect drawMirrorImage(float x, float y, System.Object src, TextAnchor anchor) {
		Texture2D tex = loadImage(src);
		Rect r = getRect(new Rect(x + tex.width, y, -tex.width, tex.height), anchor);
		
		GUI.DrawTexture(r, tex);
		// Returns a positive-width rect covering the drawn area; with UpperLeft it is x to x plus
		// the texture width.
		r.x -= tex.width;
		r.width = Mathf.Abs(r.width);
		return r;
	}
	
	protected Rect drawMirrorImage(float x, float y, System.Object src) {
		Texture2D tex = loadImage(src);
		Rect r = new Rect(x + tex.width, y, -tex.width, tex.height);
		
		GUI.DrawTexture(r, tex);
		return r;
	}
	
    /// <summary>
    /// Rotates around the texture's centre at its natural size.
    /// </summary>
    protected Rect drawRotatedImage(float x, float y, System.Object src, float angle) {
		Texture2D tex = loadImage(src);
		return drawImage(new Vector2(x, y), tex, angle, Vector2.one, new Vector2(tex.width / 2, tex.height / 2));
    }
	
	/// <summary>
	/// Draws with a temporary GUI.color and restores the previous colour afterwards.
	/// </summary>
	protected Rect drawTintImage(float x, float y, System.Object src, TextAnchor anchor, Color color) {
		Color origin_c = GUI.color;
		GUI.color = color;
		Rect r = drawImage(x, y, src, anchor);
		GUI.color = origin_c;
		return r;
	}

	protected Rect drawTintImage(float x, float y, System.Object src, Color color) {
        return drawTintImage(x, y, src, TextAnchor.UpperLeft, color);
	}

    protected Rect drawImage(float x, float y, System.Object src, float angle, float scale) {
        return drawFrameImage(new Vector2(x, y), src, 0, new Vector2(1, 1), angle, new Vector2(scale, scale), TextAnchor.UpperLeft);
    }

    protected Rect drawImage(float x, float y, System.Object src, float angle, float scale, TextAnchor anchor) {
        return drawFrameImage(new Vector2(x, y), src, 0, new Vector2(1, 1), angle, new Vector2(scale, scale), anchor);
    }

    /// <summary>
    /// Rotates around pos plus the scaled centre and restores the matrix afterwards so the rotation
    /// does not leak into later drawing.
    /// </summary>
    protected Rect drawImage(Vector2 pos, Texture2D tex, float angle, Vector2 scale, Vector2 center) {
        var origin_matrix = GUI.matrix;
        // The pivot is turned into screen pixels because the rotation is applied on top of the
        // scaling matrix.
        GUIUtility.RotateAroundPivot(angle, reversedScreenPos(new Vector2(pos.x + center.x * scale.x, pos.y + center.y * scale.y)));
        var rect = new Rect(pos.x, pos.y, tex.width * scale.x, tex.height * scale.y);
        GUI.DrawTexture(rect, tex);

        // restore matrix
        GUI.matrix = origin_matrix;
        return rect;
    }

	protected Rect drawFrameImage(float x, float y, System.Object src, int frame, int x_num, int y_num) {
        return drawFrameImage(new Vector2(x, y), src, frame, new Vector2(x_num, y_num), 0, Vector2.one, TextAnchor.UpperLeft);
	}
	
	protected Rect drawFrameImage(float x, float y, System.Object src, int frame, int x_num, int y_num, TextAnchor anchor) {
        return drawFrameImage(new Vector2(x, y), src, frame, new Vector2(x_num, y_num), 0, Vector2.one, anchor);
	}

	protected Rect drawFrameImage(float x, float y, System.Object src, int frame, int x_num, int y_num, float angle, float scale) {
		return drawFrameImage(new Vector2(x, y), src, frame, new Vector2(x_num, y_num), angle, new Vector2(scale, scale), TextAnchor.MiddleCenter);
	}

	protected Rect drawTintFrameImage(float x, float y, System.Object src, int frame, int x_num, int y_num) {
        var c = GUI.color;
        GUI.color = buttonHighLightColor;
        var r = drawFrameImage(new Vector2(x, y), src, frame, new Vector2(x_num, y_num), 0, Vector2.one, TextAnchor.UpperLeft);
        GUI.color = c;
        return r;
	}

	/// <summary>
	/// Draws one cell of a sprite sheet split into a grid; cells count row by row from the
	/// top-left, and the scale multiplies the cell size.
	/// </summary>
	protected Rect drawFrameImage(Vector2 pos, System.Object src, int frame, Vector2 frameNum, float angle, Vector2 scale, TextAnchor align)
	{
		Texture2D tex;
		tex = loadImage(src);

        var columns = (int)frameNum.x;
        var rows = (int)frameNum.y;
        var x = frame % columns;
        // Texture coordinates start at the bottom, so rows are flipped; with 4 columns and 2 rows,
        // frame 5 is column 1 of the bottom row, UV (0.25, 0, 0.25, 0.5).
        var y = rows - 1 - (frame / columns);
		
		var rect = getRect(new Rect(pos.x, pos.y, tex.width * scale.x / frameNum.x, tex.height * scale.y / frameNum.y),align);
		if (angle != 0) {
			var origin_matrix = GUI.matrix;
			// Rotates about the cell's centre, converted to screen pixels for the same reason as
			// in drawImage.
			GUIUtility.RotateAroundPivot(angle, reversedScreenPos(rect.center));
			GUI.DrawTextureWithTexCoords (rect, tex, new Rect (x/frameNum.x, y/frameNum.y, 1/frameNum.x, 1/frameNum.y));
			GUI.matrix = origin_matrix;
		} else {
			GUI.DrawTextureWithTexCoords (rect, tex, new Rect (x/frameNum.x, y/frameNum.y, 1/frameNum.x, 1/frameNum.y));
		}
		return rect;
	}

	protected bool Button(float x, float y, System.Object src, System.Object srchighlight) {
		return Button(x, y, src, srchighlight, TextAnchor.UpperLeft, true);
	}
	
	protected bool Button(Vector2 pos, System.Object src) {
		return Button(pos.x, pos.y, src, TextAnchor.UpperLeft, true);
	}
	
	protected bool Button(Vector2 pos, System.Object src, TextAnchor anchor) {
		return Button(pos.x, pos.y, src, anchor, true);
	}
	
	protected bool Button(Vector2 pos, System.Object src, TextAnchor anchor, bool enabled) {
		return Button(pos.x, pos.y, src, anchor, enabled);
	}
	
	protected bool Button(float x, float y, System.Object src) {
		return Button(x, y, src, TextAnchor.UpperLeft, true);
	}
	
	protected bool Button(float x, float y, System.Object src, bool enabled) {
		return Button(x, y, src, TextAnchor.UpperLeft, enabled);
    }

	protected bool Button(float x, float y, System.Object src, TextAnchor anchor) {
		return Button(x, y, src, anchor, true);
	}

	/// <summary>
	/// Anchors the rect by the texture's size and defers to the rect-based Button.
	/// </summary>
	protected bool Button(float x, float y, System.Object src, TextAnchor anchor, bool enabled) {
		Texture2D tex = loadImage(src);
		var r = getRect((int) x, (int) y, tex, anchor);
		return Button(r, tex, enabled);
	}

	protected bool Button(float x, float y, System.Object src, System.Object srchighlight, TextAnchor anchor, bool enabled) {
		Texture2D tex = loadImage(src);
		Texture2D texhl = loadImage(srchighlight);
		var r = getRect((int) x, (int) y, tex, anchor);
		return Button(r, tex, texhl, enabled);
	}

	protected bool Button(Rect rect) {
		return Button(rect, null, true);
	}

	protected bool Button(Rect rect, Texture2D tex, bool enabled) {
		return Button(rect, tex, null, enabled);
	}

    /// <summary>
    /// Returns true on a click only when no dialog, lock, spinner list, busy flag or drag is
    /// active; otherwise it just draws the image.
    /// </summary>
    protected bool Button(Rect rect, Texture2D tex, Texture2D texhl, bool enabled) {
        // In the blocked case the image is drawn normally, so locked buttons look the same as live
        // ones.
        if (isShowDialog || !isFocused || lockButton || spinner_show || Globals.isDoing) {
            drawImage(rect, tex);
            return false;
        } else if (!enabled) {
            GUI.color = buttonDisabledColor;
            drawImage(rect, tex);
            GUI.color = Color.white;
            return false;
        } else if (isMove) {
            drawImage(rect, tex);
            return false;
        } else {
            var result = GUI.Button(rect, "");
            // ScreenToGUIPoint maps the stored pointer into the current group and matrix so the
            // pressed highlight is tested in the same space as the rect.
            if (isDown && rect.Contains(GUIUtility.ScreenToGUIPoint(originTouchPos))) {
                isPressing = true;

                if (texhl) {
                    drawImage(rect, texhl);
                } else {
                    GUI.color = buttonHighLightColor;
                    drawImage(rect, tex);
                    GUI.color = Color.white;
                }
                return result;
            } else {
                drawImage(rect, tex);
                return result;
            }
        }
    }

    /// <summary>
    /// Unlike Button it ignores dialogs, focus and locks, which is why the dialog's own buttons use
    /// it.
    /// </summary>
    protected bool SuperButton(float x, float y, System.Object tex) {
        return SuperButton(getRect((int)x, (int)y, loadImage(tex), TextAnchor.UpperLeft), tex);
    }
	protected bool SuperButton(float x, float y, System.Object tex, TextAnchor anchor) {
		return SuperButton(getRect((int) x, (int) y, loadImage(tex), anchor), tex);
	}

	/// <summary>
	/// Highlights with buttonHighLightColor while pressed; there is no separate highlight image.
	/// </summary>
	protected bool SuperButton(Rect rect, System.Object tex) {
		var result = GUI.Button(rect, "");
		if (isDown && rect.Contains(GUIUtility.ScreenToGUIPoint(originTouchPos))) {
			isPressing = true;

			GUI.color = buttonHighLightColor;
			drawImage(rect, tex);
			GUI.color = Color.white;
			return result;
		}
		drawImage(rect, tex);
		return result;
	}

	/// <summary>
	/// Returns true on every GUI pass while the button is held, but is inert under a dialog or when
	/// the view is unfocused.
	/// </summary>
	protected bool RepeatButton(float x, float y, Texture2D tex, TextAnchor anchor) {
        if (isShowDialog || !isFocused) {
            GUI.DrawTexture(getRect((int)x, (int)y, tex, anchor), tex);
            return false;
        } else {
            return GUI.RepeatButton(getRect((int)x, (int)y, tex, anchor), tex);
        }
	}
	
	private bool  spinner_show;
	private Vector2 spinner_size = new Vector2(178, 64);
	private int spinner_text_size = 26;
	private Color spinner_text_color = new Color(251 / 255f, 223 / 255f, 236 / 255f);
    protected int spinner_select;
    /// <summary>
    /// Drop-down: the header button toggles the list and returns true only in the pass where an
    /// option is picked, storing its index in spinner_select.
    /// </summary>
    public virtual bool Spinner(int x, int y, string[] options) {
		if (SuperButton(x, y, "UI_sort_btn1")) { 
			spinner_show = !spinner_show;
		}
        // Resets the selection when the options list has become shorter.
        if (spinner_select >= options.Length) spinner_select = 0;
        Label(new Rect(x, y, spinner_size.x, spinner_size.y), options[spinner_select], spinner_text_color, 
            spinner_text_size, TextAnchor.MiddleCenter); 
		if (spinner_show) {
            for (var i = 0; i < options.Length; i ++)
            {
                // Option rows are stacked 64 units apart below the header.
                if (SuperButton(x, y + 64 + i * 64, "UI_sort_btn2")) {
	                spinner_select = i;
	                spinner_show = false;
	                return true;
			    }
                Label(new Rect(x, y + 64 + i * 64, spinner_size.x, spinner_size.y), options[i], spinner_text_color, 
                    spinner_text_size, TextAnchor.MiddleCenter); 
            }
		}
        return false;
	}

    /// <summary>
    /// Shows the text read-only under a dialog or when unfocused; otherwise returns the edited
    /// text, limited to max characters.
    /// </summary>
    protected string TextField(Rect rect, string text, int max) {
        if (isShowDialog || !isFocused) {
            GUI.Label(rect, text, GUI.skin.textField);
            return text;
        } else
            return GUI.TextField(rect, text, max);
    }

    /// <summary>
    /// Under a dialog or when unfocused it draws nothing and returns the text unchanged.
    /// </summary>
    protected string PasswordField(Rect rect, string text, char star, int max) {
        return (isShowDialog || !isFocused) ? text : GUI.PasswordField(rect, text, star, max);
    }

	//  Utility
    protected virtual Vector2 adjustedScreenPos(Vector2 pos) {
		// Inverse of the OnGUI matrix: screen pixels to canvas units; reversedScreenPos goes the
		// other way.
		return pos / windowScale - frameAdjust;
	}

	protected virtual Vector2 reversedScreenPos(Vector2 pos) {
		return (pos + frameAdjust) * windowScale;
	}

	/// <summary>
	/// Treats the texture as a strip of 10 equal digit cells.
	/// </summary>
	protected virtual void drawNumber(Vector2 pos, string number, Texture2D tex, int space) {
		drawText(pos, new Vector2(tex.width/10, tex.height), space, number, tex, 10, 48, TextAlignment.Center);
	}

	protected virtual void drawNumber(float x, float y, string number, System.Object src) {
		drawNumber(new Vector2(x, y), number, loadImage(src), TextAlignment.Left);
	}

	protected virtual void drawNumber(Vector2 pos, string number, Texture2D tex, TextAlignment align) {
		drawText(pos, new Vector2(tex.width/10, tex.height), 0, number, tex, 10, 48, align);
	}

	/// <summary>
	/// Projects a world point to the screen, flips y, converts to canvas units and draws centred
	/// with fixed 32x58 cells from a 12-cell strip.
	/// </summary>
	protected virtual void drawNumber3D(Vector3 pos, string number, Texture2D tex) {
		Vector3 camera_pos = camera.WorldToScreenPoint(pos);
		Vector2 gui_pos = adjustedScreenPos(new Vector2(camera_pos.x, Screen.height - camera_pos.y));
		drawText(gui_pos, new Vector2(32, 58), 0, number, tex, 12, 48, TextAlignment.Center);
	}

	/// <summary>
	/// Draws each character as one cell of a horizontal strip; cell index is the character code
	/// minus off, out of num cells.
	/// </summary>
	protected virtual void drawText(Vector2 pos, Vector2 fontSize, int space, string text, Texture2D tex, int num, int off, TextAlignment align) {
		// Total width is (cell + space) * length - space; with cell 20, space 2 and "123" it is
		// 64, so Center shifts left by 32.
		if (align == TextAlignment.Right)
			pos.x -= (fontSize.x + space) * text.Length - space;
		else if (align == TextAlignment.Center)
			pos.x -= ((fontSize.x + space) * text.Length - space) / 2;

		//  each character
		for (var i = 0; i < text.Length; i ++) {
			var c = (int)text[i];
            // With off 48 and num 10, '7' (code 55) picks cell 7, U from 0.7 with width 0.1.
            GUI.DrawTextureWithTexCoords(new Rect(pos.x + (fontSize.x + space) * i, pos.y, fontSize.x, fontSize.y), tex, new Rect((c - off) / (float)num, 0, 1f/num, 1));
		}
	}
	
	/// <summary>
	/// One style shared by all label helpers; each call overwrites colour, alignment and size, so
	/// callers must pass every setting they need.
	/// </summary>
	GUIStyle labelStyle = new GUIStyle();

	protected virtual void  Label(Rect rect, string text, Color textColor, float fontSize) {
		if (isDebug)
			fillRect(rect, debugColor);
		
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		labelStyle.fontSize = (int)fontSize;
		
		GUI.Label(rect, text, labelStyle);
	}

	protected virtual void  Label(Rect rect, string text, Color textColor, float fontSize, TextAnchor align) {
		if (isDebug)
			fillRect(rect, debugColor);
		
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = align;
		labelStyle.fontSize = (int)fontSize;
		
		GUI.Label(rect, text, labelStyle);
	}

	protected virtual void  Label(Rect rect, string text, Color textColor, TextAnchor align) {
		if (isDebug)
			fillRect(rect, debugColor);
		
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = align;
		labelStyle.fontSize = (int)currentFontSize;
		
		GUI.Label(rect, text, labelStyle);
	}
	
	/// <summary>
	/// Uses a canvas-sized rect from the point so the text has the whole canvas to lay out in.
	/// </summary>
	protected virtual void  Label(float x, float y, string text, Color textColor) {
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.UpperLeft;
		labelStyle.fontSize = (int)currentFontSize;
		
		GUI.Label (new Rect(x, y, 960, 640), text, labelStyle);
	}

	protected virtual void  Label(float x, float y, string text, Color textColor, int fontSize) {
		
		labelStyle.normal.textColor = textColor;
		labelStyle.alignment = TextAnchor.UpperLeft;
		labelStyle.fontSize = fontSize;
		
		GUI.Label (new Rect(x, y, 960, 640), text, labelStyle);
	}

	/// <summary>
	/// Uses the skin's default label style tinted by GUI.color, not the shared label style.
	/// </summary>
	protected virtual void  Label(Vector2 pos, string text, Color textColor) {
		
		GUI.color = textColor;
		GUI.Label (new Rect(pos.x,pos.y,960,640), text);
		GUI.color = Color.white;
	}

	protected virtual void  BlackBorderLabel(System.Object x, System.Object y, string text) {
		BlackBorderLabel(new Rect(Convert.ToSingle(x), Convert.ToSingle(y), 960,640), text, GUI.skin.label);
	}

	protected virtual void  BlackBorderLabel(Rect rect, string text) {
		if (isDebug)
			fillRect(rect, debugColor);
		
		BlackBorderLabel(rect, text, GUI.skin.label);
	}

	protected virtual void  BlackBorderLabel(Rect rect, string text, TextAnchor align) {
		if (isDebug)
			fillRect(rect, debugColor);
		labelStyle.normal .textColor = Color.white;
		labelStyle.alignment = align;
		labelStyle.fontSize = (int)currentFontSize;
		BlackBorderLabel(rect, text, labelStyle);
	}

	/// <summary>
	/// Draws the text eight times in black at 1 and 2 unit offsets and then once on top, giving an
	/// outline around it.
	/// </summary>
	protected virtual void  BlackBorderLabel(Rect rect, string text, GUIStyle style) {
		GUI.color = Color.black;
		// four directions
		GUI.Label(new Rect(rect.x + 2, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x - 2, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y + 2, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y - 2, rect.width, rect.height), text, style);
		// eight directions
		GUI.Label(new Rect(rect.x + 1, rect.y + 1, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x - 1, rect.y + 1, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x + 1, rect.y - 1, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x - 1, rect.y - 1, rect.width, rect.height), text, style);
		GUI.color = Color.white;
		
		GUI.Label(rect, text, style);
	}

	/// <summary>
	/// Same outline idea with a chosen border colour and distance, using the shared label style.
	/// </summary>
	protected virtual void BorderLabel(Rect rect, string text, TextAnchor align, Color textColor, Color bolderColor,float borderWidth) {
		labelStyle.alignment = align;
		labelStyle.normal.textColor = bolderColor;
		labelStyle.fontSize = (int)currentFontSize;
		GUI.Label(new Rect(rect.x + borderWidth, rect.y, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x - borderWidth, rect.y, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x, rect.y + borderWidth, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x, rect.y - borderWidth, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x + borderWidth, rect.y + borderWidth, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x - borderWidth, rect.y + borderWidth, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x + borderWidth, rect.y - borderWidth, rect.width, rect.height), text, labelStyle);
		GUI.Label(new Rect(rect.x - borderWidth, rect.y - borderWidth, rect.width, rect.height), text, labelStyle);

		labelStyle.normal.textColor = textColor;
		GUI.Label(rect, text, labelStyle);
	}

	/// <summary>
	/// Draws a black copy 2 units down and right, then white text on top.
	/// </summary>
	protected void ShadowLabel(Rect rect, string text, TextAnchor anchor) {
		labelStyle.alignment = anchor;
		labelStyle.normal.textColor = Color.black;
		labelStyle.fontSize = (int)currentFontSize;
		GUI.Label (new Rect (rect.x+2, rect.y+2, rect.width, rect.height), text, labelStyle);

		labelStyle.normal.textColor = Color.white;
		GUI.Label (rect, text, labelStyle);
	}

	protected void ShadowLabel(Rect rect, string text, GUIStyle style) {
		GUI.color = Color.black;
		GUI.Label (new Rect (rect.x+2, rect.y+2, rect.width, rect.height), text, style);

		GUI.color = Color.white;
		GUI.Label (rect, text, style);
	}

	protected void ShadowLabel(Rect rect, string text, GUIStyle style, Color textColor, Color shadowColor, Vector2 shadowPosition) {
		GUI.color = shadowColor;
		GUI.Label (new Rect (rect.x + shadowPosition.x, rect.y + shadowPosition.y, rect.width, rect.height), text, style);

		GUI.color = textColor;
		GUI.Label (rect, text, style);
		GUI.color = Color.white;
	}

	/// <summary>
	/// Text longer than 8 characters is drawn with the skin's toggle style instead of a plain white
	/// label.
	/// </summary>
	public virtual void StockLabel(Rect rect, string text) {

		if (text.Length > 8)
			GUI.Label(rect, text, GUI.skin.toggle);
		else 
			Label(rect, text, Color.white, TextAnchor.MiddleCenter);
	}
	
	/// <summary>
	/// Scroll state shared between BeginScrollView and the press, move and release handlers.
	/// </summary>
	private Vector2 _scrollSmooth = Vector2.zero;
	private Rect _scrollRect;
	private Vector2 _contentSize;
	private Vector2 _itemSize;
	private bool _scrollGesture;
	/// <summary>
	/// Target offset set by dragging and the wheel; _scrollSmooth eases toward it and is the value
	/// actually drawn.
	/// </summary>
	protected Vector2 scrollPosition = Vector2.zero;
	

	protected virtual void BeginScrollView(Rect frame, Vector2 contentSize) {
		BeginScrollView(frame, contentSize, Vector2.one);
	}
	
	/// <summary>
	/// Must be paired with EndScrollView; content is drawn from 0,0 inside and moves with the
	/// scroll offset.
	/// </summary>
	protected virtual void BeginScrollView(Rect frame, Vector2 contentSize, Vector2 itemSize) {
		// wheel
		if (_contentSize.y > _scrollRect.height)  scrollPosition.y += Input.GetAxis("Mouse ScrollWheel") * 50;
		else scrollPosition.y = 0;
		
		// Moves 15% of the remaining distance each call; from 0 toward -100 it goes -15, then
		// -27.75 and so on.
		_scrollSmooth = _scrollSmooth + (scrollPosition - _scrollSmooth) * 15f / 100;
		
		// param
		_scrollRect = frame;
		_contentSize = contentSize;
		_itemSize = itemSize;
		
		// The outer group clips to the frame and the inner group shifts the content by the
		// smoothed offset.
		GUI.BeginGroup(_scrollRect);
		GUI.BeginGroup(new Rect(_scrollSmooth.x, _scrollSmooth.y, _contentSize.x, _contentSize.y));
	}
	
	/// <summary>
	/// Closes both groups opened by BeginScrollView.
	/// </summary>
	protected virtual void EndScrollView() {
		GUI.EndGroup();
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Jumps back to the top with no easing.
	/// </summary>
	protected virtual void ResetScrollView() {
		_scrollSmooth = Vector2.zero;
		scrollPosition = Vector2.zero;
	}

	protected bool  allowOverScroll = true;
	
	protected virtual float Slider(Rect frame, float currentValue, Texture2D bottom, Texture2D upper, Texture2D thumb) {
		return Slider(frame, currentValue, 0, 1, bottom, upper, thumb);
	}
	
	GUIStyle thumbStyle = new GUIStyle();

	/// <summary>
	/// The filled part is cut with texture coordinates so it is not stretched; min 0, max 10 and
	/// value 2.5 fill a quarter.
	/// </summary>
	protected virtual float Slider(Rect frame, float currentValue, float min, float max, Texture2D bottom, Texture2D upper, Texture2D thumb) {
		float ratio = (currentValue - min)/(max - min);
		
		GUI.DrawTexture(frame, bottom);
		GUI.DrawTextureWithTexCoords(new Rect(frame.x, frame.y, frame.width * ratio, frame.height), upper, new Rect(0, 0, ratio, 1));
		
		thumbStyle.normal.background = thumb;
		thumbStyle.fixedWidth = thumb.width;
		thumbStyle.fixedHeight = thumb.height;
		
		// Centres the thumb vertically on the bar and lets the GUI slider handle dragging and
		// return the new value.
		return GUI.HorizontalSlider(new Rect(frame.x, frame.y - (thumb.height - frame.height) * 0.5f, frame.width, thumb.height),
		                            currentValue, min, max, GUI.skin.horizontalSlider, thumbStyle);
	}
	
	/// <summary>
	/// One-pixel white texture created on first use and shared by drawLine and fillRect.
	/// </summary>
	[NonSerialized]
	private static Texture2D simpleColor;
	/// <summary>
	/// Takes canvas points and draws a 2-unit line in screen pixels.
	/// </summary>
	protected void drawLine(Vector2 pointA, Vector2 pointB) {
		drawLine(reversedScreenPos(pointA), reversedScreenPos(pointB), 2);
	}
	/// <summary>
	/// Works in screen pixels with the identity matrix, scaling the one-pixel texture to the line's
	/// length and thickness and then rotating it.
	/// </summary>
	protected void drawLine(Vector2 pointA, Vector2 pointB, float width) {
		var origin_matrix = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		
		if (!simpleColor) {
			simpleColor = new Texture2D(1, 1);
			simpleColor.SetPixel(0, 0, Color.white);
			simpleColor.Apply();
		}
		
		//  calculate angle
		var angle = Vector3.Angle(pointB - pointA, Vector2.right);
		if (pointA.y > pointB.y)	angle = -angle;
		
		// Width is multiplied by windowScale so the thickness follows the canvas scale.
		GUIUtility.ScaleAroundPivot(new Vector2((pointB-pointA).magnitude, width * windowScale), new Vector2(pointA.x, pointA.y + 0.5f));
		GUIUtility.RotateAroundPivot(angle, pointA);
		GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), simpleColor);
		
		GUI.matrix = origin_matrix;
	}

	/// <summary>
	/// Tints the shared white pixel with the colour and resets GUI.color to white afterwards.
	/// </summary>
	protected void fillRect(Rect rect, Color color) {
		if (simpleColor == null) {
			simpleColor = new Texture2D(1, 1);
			simpleColor.SetPixel(0, 0, Color.white);
			simpleColor.Apply();  
		}
		GUI.color = color;
		GUI.DrawTexture(rect, simpleColor);
		GUI.color = Color.white;
	}

    public bool isDebug;
    Color debugColor = new Color(0.5f, 0.5f, 0.5f, 0.3f);

    /// <summary>
    /// Loads the address, removes all margins and shows the web view.
    /// </summary>
    protected virtual void ActivateWebView(string url) {
        WebMediator.LoadUrl(url);
        WebMediator.SetMargin(0, 0, 0, 0);
        WebMediator.Show();
    }

    /// <summary>
    /// Loads a blank page after hiding and then runs the OnCloseWebView hook.
    /// </summary>
    protected virtual void DeactivateWebView() {
        WebMediator.Hide();
        WebMediator.LoadUrl("about:blank");
        OnCloseWebView();
    }

    /// <summary>
    /// Drains every queued web-view message in one call, stopping when PollMessage returns null.
    /// </summary>
    protected virtual void ProcessMessages() {
        while (true) {
            var msg = WebMediator.PollMessage();
            if (msg == null) return;
            if (msg.path == "/close") {
                DeactivateWebView();
                // After the web view closes, starts the Globals coroutine that reloads the user's
                // points.
                StartCoroutine(globals.getUserPoint());
            }
            else if (msg.path != null && msg.path.StartsWith("/openurl:")) {
                // Drops the 9-character "/openurl:" prefix, so "/openurl:abc" opens "abc".
                Application.OpenURL(msg.path.Substring(9));
            }
        }
    }

	/// <summary>
	/// Returns 0 through 99,999,999, since the int Range excludes its maximum.
	/// </summary>
	public static int rand() {
		return UnityEngine.Random.Range(0, 100000000);
	}

	public virtual void setLockButton(bool isLock) {
		lockButton = isLock;
	}

	public virtual void setBackground(string imageName){
		backgroundSrc = imageName;
	}

	/// <summary>
	/// Subclasses override this to draw their content; the base draws an invisible full-screen
	/// button that logs when clicked.
	/// </summary>
	public virtual void drawView(){ // Depend on different view
		if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), "", new GUIStyle())) {
			Debug.Log("GUI.Button ");
		}
	}
	//  Input Event
	public virtual void OnPress(Vector2 pos) {

	}

	public virtual void OnMove(Vector2 pos) {

	}

	public virtual void OnRelease (Vector2 pos) {

	}

	public virtual void OnCloseWebView() {

	}
}
