/*
 * Runs the in-game drawing toolbar. At start it walks the GUI controller's hierarchy and sorts
 * widgets by the command in their names: colour swatches, prev/next arrows, camera and cheat. Each
 * frame it refreshes whether the arrows and screenshot button are available, dispatches a mouse
 * press on the widget under the cursor by that command, and eases the swatch scales. A colour
 * choice flows through SelectColor and ParseColor into the shared ContourAnalyzisSettings marker
 * colour and eraser flag. The random swatch's WidgetSwirlReaction drives a no-repeat random pick
 * when its spin ends, and boolean locks released by delayed coroutines debounce the home, mode and
 * arrow commands.
 */
using UnityEngine;
using System.Collections.Generic;
using Mage;
using Beldero.Utils;


/// <summary>
/// In-Game GUI Options
/// </summary>
[MonoBehaviourSingleton(OnlyActive = true)]
public class GUI_Reactions_New : MonoBehaviourSingleton<GUI_Reactions_New>
{	
	/// <summary>
	/// Acts only when an "off" graphic exists: that child is shown when the arrow is unavailable,
	/// and the arrow's own renderer is shown when it is available.
	/// </summary>
	void  SetArrowState (GameObject arrow, GameObject arrow_off, bool state, bool force = false)
	{
		if(arrow_off != null)
		{
			arrow_off.SetActive(!state);
			arrow.GetComponent<Renderer>().enabled = state;
		}
	}
	
	
	/// <summary>
	/// Minimum seconds between accepted prev/next presses; the matching private field holds the
	/// earliest time the next press is allowed.
	/// </summary>
	public float ArrowRefractoryTime;
	float ArrowRefractoryTime_Next;

    public bool HideCheatButton;

    /// <summary>
    /// Start saves the camera widget's collision mode so SetScreenshotActive can restore it after
    /// setting it to None.
    /// </summary>
    SpriteGUIWidget screenshot_widget;
    SpriteGUIWidget.CollisionModes screenshot_collision;
    GameObject screenshot_widget_off;

    public AudioClip Sound_Home;
	public AudioClip Sound_Photo;
	public AudioClip Sound_Replay;
	public AudioClip Sound_PrevNext;
	public AudioClip Sound_RandomColor;
	public AudioClip Sound_Color;
	public AudioClip Sound_Eraser;
	
	public Animation next;
	
	public GameObject[] colorPen;

	Screenshotter screenshotter;
	SceneFader scene_fader;

	WidgetWobbleReaction WobblePrev;
	WidgetWobbleReaction WobbleNext;
	GameObject ArrowPrev;
	GameObject ArrowPrevOff;
	GameObject ArrowNext;
	GameObject ArrowNextOff;

	public float ColorSizeSelected = 1.3f;
	public float ColorSizeRate = 12f;
	/// <summary>
	/// Colour swatches, sorted by name in Start; the list order also sets the order used by
	/// UpdateColorWobblesZOrder.
	/// </summary>
	private List<WidgetWobbleReaction> color_wobbles = new List<WidgetWobbleReaction>();
    private List<GameObject> random_colors = new List<GameObject>();

    /// <summary>
    /// Frame number after which Update reselects the last non-eraser colour; -1 means nothing is
    /// pending.
    /// </summary>
    int trigger_random_color_allowed = -1;

    /// <summary>
    /// Builds every widget reference from names, then sets the default marker colour and selects
    /// the random swatch, so the swirl gets the first pick.
    /// </summary>
    void Start()
	{
        //Find essential objects
        ContourAnalyzisSettings canvas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;

        ObjectUtils.WalkHierarchy(
            MonoBehaviourSingleton<SpriteGUIController>.Instance.transform,
            (child) =>
            {
                string name = child.name;

                // Names carry the colour after ":color=", so ParseColor can read it later from the
                // same name.
                if (name.Contains(":color="))
                {
                    if (name.EndsWith("random"))
                    {
                        random_color_swirl = child.GetComponent<WidgetSwirlReaction>();
                        // Children of the random swatch that carry a colour form the random pool;
                        // they start hidden and are shown one at a time by SelectRandomColor.
                        foreach (Transform tf in child)
						{
							if(!tf.name.Contains(":color="))
								continue;

							tf.gameObject.SetActive(false);
							random_colors.Add(tf.gameObject);
						}
                    }

					WidgetWobbleReaction color_wobble = child.GetComponent<WidgetWobbleReaction>();
					if(color_wobble != null)
						color_wobbles.Add(color_wobble);
                }
                else if (name.EndsWith(":prev"))
                {
                    // The first child, if any, is the arrow's "off" graphic used by SetArrowState.
                    ArrowPrev = child.gameObject;
                    if (child.childCount != 0)
                        ArrowPrevOff = child.GetChild(0).gameObject;

                    WobblePrev = ArrowPrev.GetComponent<WidgetWobbleReaction>();
                }
                else if (name.EndsWith(":next"))
                {
                    ArrowNext = child.gameObject;
                    if (child.childCount != 0)
                        ArrowNextOff = child.GetChild(0).gameObject;

                    WobbleNext = ArrowNext.GetComponent<WidgetWobbleReaction>();
				}
                else if( name.EndsWith (":home") )
                {
                	WidgetWobbleReaction widget = child.GetComponent<WidgetWobbleReaction>();
                }
                else if (name.EndsWith(":camera"))
                {
                    screenshot_widget = child.GetComponent<SpriteGUIWidget>();
                    screenshot_collision = screenshot_widget.CollisionMode;

                    if (child.childCount > 0)
                    {
                        screenshot_widget_off = child.GetChild(0).gameObject;
                    
                    	WidgetWobbleReaction widget = child.GetComponent<WidgetWobbleReaction>();
                    }
                }
                else if (name.EndsWith(":cheat"))
                {
					WidgetWobbleReaction widget = child.GetComponent<WidgetWobbleReaction>();

                    // The cheat button is disposed of rather than hidden, so it can never be
                    // clicked.
                    if (HideCheatButton)
                        ObjectUtils.Dispose(child);
                }
            },
            true);

		// Uses culture-aware string.Compare, so "a:color=1" sorts before "b:color=2".
		color_wobbles.Sort((wobble0, wobble1) =>
		{
			return string.Compare(wobble0.name, wobble1.name);
		});

		UpdateColorWobblesZOrder();

		// Without separate random children, the ordinary swatches except eraser and random become
		// the pool, and the flag stops UnselectRandomColor from deactivating them.
		if(random_colors.Count == 0)
		{
			use_wobbles_as_random_colors = true;
			foreach(WidgetWobbleReaction color_wobble in color_wobbles)
			{
				if(color_wobble.name.EndsWith("eraser"))
					continue;
				if(color_wobble.name.EndsWith("random"))
					continue;

				random_colors.Add(color_wobble.gameObject);
			}
		}

		if(canvas != null)
		{
	        // Parsed without sound: "=255,255,255,0" yields white with alpha 0 as the starting
	        // marker colour.
	        ParseColor(":=255,255,255,0", play_sound:false);

			if(random_color_swirl != null)
				SelectColor(random_color_swirl.GetComponent<WidgetWobbleReaction>());
		}

        // Both arrows start unavailable; Update sets their real state on the first frame.
        SetArrowState(ArrowPrev, ArrowPrevOff, false, true);
        SetArrowState(ArrowNext, ArrowNextOff, false, true);
        SetScreenshotActive(true);

        screenshotter = SceneObjects.FirstComponent<Screenshotter>(true, true);
        scene_fader = SceneObjects.FirstComponent<SceneFader>(true, true);
    }

    /// <summary>
    /// Even when asked to enable, the button stays disabled while a screenshot is encoding;
    /// disabling sets collision to None so clicks miss it, and shows the "off" graphic.
    /// </summary>
    void SetScreenshotActive(bool state)
    {
        if(screenshot_widget == null)
            return;

        state &= Screenshotter.ScreenshotEncodingState == 0;

        if(state)
        {
            screenshot_widget.CollisionMode = screenshot_collision;
            screenshot_widget.GetComponent<Renderer>().enabled = true;

            if(screenshot_widget_off != null)
                screenshot_widget_off.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            screenshot_widget.CollisionMode = SpriteGUIWidget.CollisionModes.None;
            screenshot_widget.GetComponent<Renderer>().enabled = false;

            if(screenshot_widget_off != null)
                screenshot_widget_off.GetComponent<Renderer>().enabled = true;
        }
    }
    
    /// <summary>
    /// Debounce flags: a press sets one false, and a delayed callback sets it back to true.
    /// </summary>
    bool __unlock_home = true;
    bool __unlock_mode = true;
    
    
    void Awake ()
    {
		// Lets other code trigger the same home sequence through the "Esc_Button_Home" message;
		// OnDestroy removes it.
		Messenger.AddListener("Esc_Button_Home", new Callback(homeButton));
	}
	
	
	/// <summary>
	/// Stops the scenario, fades out over 0.5 s, then after 0.75 s unloads unused assets, releases
	/// the lock, optionally shows the stamp and reloads the current level.
	/// </summary>
	void homeButton()
	{
		if(__unlock_home == true)
		{
			__unlock_home = false;
			
        	ScenarioPlayer scenario = SceneObjects.FirstComponent<ScenarioPlayer> (false, true);
			if (scenario) scenario.enabled = false;
			
			ScenarioUtils.PlaySound (Sound_Home);
			ScenarioStages.Stage_Draw.OnLevelWasLoaded(); //this is what gets called when the 'Home' button is triggered... but we don't want this sometimes
			
			MgScreenFaderController.Run (Mage.Effects.MageAppFadingMode.OutContinued, 0.5f);
			StartCoroutine(MgCoroutineHelper.WaitThenCallback
			(
				0.75f,
				()=>
				{
					Resources.UnloadUnusedAssets();
					__unlock_home = true;
					// Broadcasts only when the event already has an entry in the messenger's
					// table.
					if(Messenger.eventTable.ContainsKey(AppState.EventTypes.cpStampAction))
						Messenger.Broadcast<CPStampAction, bool>(AppState.EventTypes.cpStampAction, CPStampAction.Show, true);
					Application.LoadLevel (Application.loadedLevelName);
				}
			));
		}
	}

    public static void TriggerButton_Next ()
    {
		if(GUI_Reactions_New.Instance != null)
		{
		}
    }


    void OnDestroy ()
    {
		// A new delegate built from the same instance method compares equal, so this removes the
		// one added in Awake.
		if(Messenger.eventTable.ContainsKey("Esc_Button_Home"))
       		Messenger.RemoveListener("Esc_Button_Home", new Callback(homeButton));
    }
    
    //作为静态变量保持canNext状态
    public static bool canNext;

    /// <summary>
    /// Whether a random pool colour is currently shown; together with random_color_used, it tracks
    /// which pool entries were drawn since the last reset.
    /// </summary>
    bool random_color_visible;
    bool[] random_color_used;

    /// <summary>
    /// Order matters here: the pending reselect, arrow state, click dispatch, random swatch state
    /// and then the scale animation, which reads the selection made earlier in the same frame.
    /// </summary>
    void Update ()
    {
    	ContourAnalyzisSettings canvas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
    	
    	// If the stage flag is seen at frame 100, the value becomes 102 and the reselect runs at
    	// frame 103, because the test is strictly greater.
    	if(trigger_random_color_allowed > 0 && Time.renderedFrameCount > trigger_random_color_allowed)
    	{
    		trigger_random_color_allowed = -1;
    		SelectColor(last_selected_noneraser);
			if(random_selector_is_active)
        		random_color_swirl.TriggerReaction();
    	}
    	
    	if(ScenarioStages.Stage_Draw.trigger_random_color)
    	{
    		trigger_random_color_allowed = Time.renderedFrameCount+2;
    		ScenarioStages.Stage_Draw.trigger_random_color = false;
    	}
    	
        // Re-enables the camera once encoding has finished; this is the only place that reverses
        // SetScreenshotActive(false) after a shot.
        if(screenshot_widget != null && screenshot_widget.CollisionMode == SpriteGUIWidget.CollisionModes.None && Screenshotter.ScreenshotEncodingState == 0)
            SetScreenshotActive(true);
		
		if(random_emitter != null)
			random_emitter.emit = random_color_swirl.IsReacting;

		// While the stage is transitioning, neither arrow is available, whatever the stage
		// reports.
		bool prv_is_transitionary = ScenarioStages.Stage_Draw.IsTransitionaryState;
		bool prv_is_possible = ScenarioStages.Stage_Draw.PrevIsPossible;
		bool nxt_is_possible = ScenarioStages.Stage_Draw.NextIsPossible;
		
		prv_is_possible &= !prv_is_transitionary;
		nxt_is_possible &= !prv_is_transitionary;
		
        SetArrowState(ArrowPrev, ArrowPrevOff, prv_is_possible);
        SetArrowState(ArrowNext, ArrowNextOff, nxt_is_possible);
		
		if(WobblePrev != null)
			WobblePrev.Locked = !prv_is_possible;
		
		if(WobbleNext != null)
			WobbleNext.Locked = !nxt_is_possible;
		
		// The "next" animation loops only while next is possible and the static canNext flag is
		// false.
		if(!canNext && nxt_is_possible)
        {
            next.Play("next");
        }
        else
        {
            next.Stop("next");
        }
		
		MouseEmulator mouse_emu = MonoBehaviourSingleton<MouseEmulator>.Instance;
        SpriteGUIWidget widget_under_mouse = SpriteGUIController.Instance.WidgetUnderMouse;
        // For a widget named "x:color=255,0,0", argument becomes "color" and what becomes
        // "255,0,0"; a name without ":" gives an empty argument that matches no case.
        if (widget_under_mouse != null && mouse_emu.GetButtonDown(0))
        {
            string name = widget_under_mouse.name;
            string argument = SplitStr(ref name, ":");
            string what = SplitStr(ref argument, "=");
            
			WidgetWobbleReaction color_wobble = widget_under_mouse.GetComponent<WidgetWobbleReaction>();
			
            switch (argument)
            {
                case "color":
                    if (canvas != null)
					{
						SelectColor(color_wobble);
					}
                    break;

                case "home":
                    if (__unlock_home == true)
                    {
                        // While the "Yingdao" audio plays, the home press is ignored and Update
                        // returns early, which skips the swatch animation for that frame.
                        if(GameObject.Find("Yingdao").GetComponent<AudioSource>().isPlaying == true)
                            return;
                        __unlock_home = false;
                        GameObject.Find("Yingdao").GetComponent<AudioSource>().clip = null;
                        ScenarioPlayer scenario = SceneObjects.FirstComponent<ScenarioPlayer>(false, true);
                        if (scenario) scenario.enabled = false;

                        ScenarioUtils.PlaySound(Sound_Home);
                        ScenarioStages.Stage_Draw.OnLevelWasLoaded(); //this is what gets called when the 'Home' button is triggered... but we don't want this sometimes

                        MgScreenFaderController.Run(Mage.Effects.MageAppFadingMode.OutContinued, 0.5f);
                        StartCoroutine(MgCoroutineHelper.WaitThenCallback
                        (
                            0.75f,
                            () =>
                            {
                                Resources.UnloadUnusedAssets();
                                __unlock_home = true;
                                if (Messenger.eventTable.ContainsKey(AppState.EventTypes.cpStampAction))
                                    Messenger.Broadcast<CPStampAction, bool>(AppState.EventTypes.cpStampAction, CPStampAction.Show, true);
                                Application.LoadLevel(Application.loadedLevelName);
                            }
                        ));
                    }
                    break;

                case "camera":
                    // Resets the "[t]" scenario variable if it exists, then disables the button
                    // until Screenshotter reports encoding has finished.
                    if(screenshotter != null && Screenshotter.ScreenshotEncodingState == 0)
                    {
                        if(ScenarioPlayer.global_vars.ContainsKey("[t]"))
                            ScenarioPlayer.SetVar("[t]", "0", false);
                        
                        ScenarioUtils.PlaySound(Sound_Photo);
                        screenshotter.GrabFrame("Screenshots/", true);
                        SetScreenshotActive(false);
                    }
                    break;
                case "cheat":
                    if(canvas != null)
                    {
                        // Calls AutoWin on each enabled, living drawable, and zeroes the fade and
                        // accept delays so the result shows at once.
                        foreach(ContourDrawable drawable in SceneObjects.Components<ContourDrawable>(true))
                        {
                            if(!drawable.enabled)
                                continue;
                            
                            if(!drawable.IsLiving)
                                continue;
                            
                            drawable.AutoWin();
                        }

                        canvas.ZoneFadeDuration = 0f;
                        canvas.DelayBeforeAccept = 0f;
                    }
                    break;

                case "prev":
                    // With ArrowRefractoryTime 0.5 and a press at t=10, the next arrow press is
                    // accepted only once Time.time passes 10.5.
                    if (prv_is_possible && Time.time > ArrowRefractoryTime_Next)
                    {
                        ScenarioUtils.PlaySound(Sound_PrevNext);
                        ArrowRefractoryTime_Next = Time.time + ArrowRefractoryTime;
                        canvas.ZoneFadeDuration = canvas.ZoneFadeDurationArrow;
					
							ScenarioStages.Stage_Draw.PrevSequence();
                    }
                    break;

                case "next":
                    if (nxt_is_possible && Time.time > ArrowRefractoryTime_Next)
                    {
                        ScenarioUtils.PlaySound(Sound_PrevNext);
                        ArrowRefractoryTime_Next = Time.time + ArrowRefractoryTime;
                        canvas.ZoneFadeDuration = canvas.ZoneFadeDurationArrow;
						
							ScenarioStages.Stage_Draw.NextSequence();
                    }
                    break;

                case "drawing":
                    // Drawing and dancing share one lock, so either button blocks both for 2
                    // seconds.
                    if (__unlock_mode == true)
                    {
                        __unlock_mode = false;
			            StartCoroutine(
			            	MgCoroutineHelper.WaitThenCallback
			            	(
			              		2f,
			            		() => {
			            			__unlock_mode = true;
			            		}
			        		)
			        	);
                        ScenarioUtils.PlaySound(Sound_Replay);

                        ChooseScriptMini.TapDrawing = true;
                        ScenarioStages.Stage.isFinshDraw = true;
			        }
                    break;

                case "dancing":
                    if (__unlock_mode == true)
                    {
                        __unlock_mode = false;
                        StartCoroutine(
			            	MgCoroutineHelper.WaitThenCallback
			            	(
			              		2f,
			            		() => {
			            			__unlock_mode = true;
			            		}
			        		)
			        	);
                        ScenarioUtils.PlaySound(Sound_Replay);

                        ChooseScriptMini.TapDancing = true;
                        ScenarioStages.Stage.isFinshDraw = false;
					
						GameObject gui = GameObject.Find("GUI");
						Melrovik_ChooseAR melrovikChooseAr = gui.GetComponent<Melrovik_ChooseAR>();
						melrovikChooseAr.Play_MelrovikAnim();
						Melrovik_ChooseAR.instance.ARfinish = true;
						melrovikChooseAr.ChangePic();
                    }
                    break;
                case "arrow":
                    // Uses the home lock, so an arrow press also blocks the home command for 2
                    // seconds.
                    if (__unlock_home == true)
                    {
                        __unlock_home = false;
                        StartCoroutine(
                            MgCoroutineHelper.WaitThenCallback
                            (
                                2f,
                                () => {
                                    __unlock_home = true;
                                }
                            )
                        );
                        ScenarioUtils.PlaySound(Sound_Home);
                    }
                    break;
            }
        }
        
        if (canvas != null)
        {
            // ReactionEnded stays true from the swirl update that ends the spin until the swirl's
            // next update, so this check sees it in exactly one frame whichever component updates
            // first; while spinning, the shown random colour is cleared.
            if(random_color_swirl != null)
            {
                if(random_color_swirl.ReactionEnded)
                    SelectRandomColor();
                else if(random_color_swirl.IsReacting)
                    UnselectRandomColor();
            }
            else
            {
                UnselectRandomColor();
            }

			// The lerp fraction is ColorSizeRate times the capped frame time: 12 × 0.0167 ≈ 0.2
			// per frame at 60 fps, while a frame of 0.1 s gives 1.2, clamped to 1, which snaps.
			float animation_rate = Mathf.Min(Time.deltaTime, Time.maximumDeltaTime);
			
			// With no active swatch, pool entry 0 is also highlighted; with a non-random swatch
			// active, only that swatch is; with random active, the drawn pool entry is highlighted
			// too, unless it is -1 during a spin.
			int   random_color_id = random_color_id_active;
			if(color_wobble_active == null)
				random_color_id = 0;
			else if (!color_wobble_active.name.EndsWith("random"))
				random_color_id = -1;
			
			foreach(WidgetWobbleReaction color_wobble in color_wobbles)
			{
				bool is_color_active = color_wobble == color_wobble_active;
					 is_color_active |= random_color_id >= 0 && color_wobble.gameObject == random_colors[random_color_id];
					 
				float target_size = is_color_active ? ColorSizeSelected : 1f;
				float lerp_size   = Mathf.Clamp01(ColorSizeRate * animation_rate);
				color_wobble.ExtraScale = Vector2.Lerp(color_wobble.ExtraScale, Vector2.one * target_size, lerp_size);
			}
        }
    }

    /// <summary>
    /// Restored by the delayed reselect in Update, so a pending reselect never lands on the eraser.
    /// </summary>
    WidgetWobbleReaction last_selected_noneraser;

    WidgetWobbleReaction color_wobble_active;

    bool random_selector_is_active 
    {
    	get { 
    		if(color_wobble_active == null || random_color_swirl == null) return false; 
    		return (color_wobble_active.gameObject == random_color_swirl.gameObject); 
    	}
    }
    
    public ParticleEmitter random_emitter;

    WidgetSwirlReaction random_color_swirl;
    /// <summary>
    /// The last pool index drawn; unlike random_color_id_active, it survives UnselectRandomColor so
    /// the next draw can avoid repeating it.
    /// </summary>
    int random_color_id = -1;

    int random_color_id_active = -1;

    bool use_wobbles_as_random_colors;

    /// <summary>
    /// Always clears the active index, but hides pool objects only if a colour is shown and the
    /// pool has its own objects.
    /// </summary>
    private void UnselectRandomColor()
    {
        random_color_id_active = -1;

        if (random_color_id < 0)
            return;

        if (random_color_visible == false)
            return;

        if(!use_wobbles_as_random_colors)
        {
			for(int i=0; i<random_colors.Count; i++)
            	random_colors[i].SetActive(false);
        }

        random_color_visible = false;
    }
    /// <summary>
    /// Draws a pool colour not used since the last reset, shows it, applies it to the marker and
    /// resizes the pens; only acts while the random swatch is the selected one.
    /// </summary>
    private void SelectRandomColor()
    {
        if (random_colors.Count == 0)
            return;

        if (random_selector_is_active == false)
            return;
        
        UnselectRandomColor();

        int rand_count = random_colors.Count;
        // Sized once on the first call, from the pool size fixed in Start.
        if (random_color_used == null)
            random_color_used = new bool[rand_count];

        int n_used = 0;
        int i = 0;
        for (i = 0; i < rand_count; i++)
            if (random_color_used[i])
                n_used++;

        // When every colour has been drawn, the flags reset and the last one stays marked, so a
        // new cycle never starts with a repeat; with a pool of one, n_left is 0 and index 0 is
        // drawn again.
        if (n_used == rand_count)
        {
            for (i = 0; i < rand_count; i++)
                random_color_used[i] = false;

            random_color_used[random_color_id] = true;
            n_used = 1;
        }

        int n_left = rand_count - n_used;
        int result = 0;

        // Random.Range(int, int) excludes its upper bound: with used = [T,F,T,F], n_left is 2, and
        // a roll of 1 walks past index 1 to pick index 3.
        int n_unused = UnityEngine.Random.Range(0, n_left);
        for (i = 0; i < rand_count; i++)
            if (random_color_used[i] == false)
            {
                if (n_unused == 0)
                {
                    result = i;
                    break;
                }
                n_unused--;
            }

        random_color_used[result] = true;
        random_colors[result].SetActive(true);
        random_color_visible = true;
        random_color_id = result;
        random_color_id_active = result;

        ParseColor(random_colors[result].name, true);
        
        if(use_wobbles_as_random_colors)
        {
            UpdateColorWobblesZOrder();
            SetColorWobbleZOrder(random_colors[result].transform, color_wobbles.Count+1);
        }

		// The random pen keeps its size, the pen whose name matches the drawn colour grows to
		// 0.65, other colour pens shrink to 0.5, and erasers keep their size.
		for (int j = 0; j < colorPen.Length; j++)
        {
            if (!(colorPen[j].name.EndsWith("random")))
            {
                if (colorPen[j].name != random_colors[result].name)
                {
                    // Erasers that aren't the drawn colour are skipped and keep their size.
                    if (colorPen[j].name.EndsWith("eraser")) continue;
                    colorPen[j].transform.localScale = new Vector2(0.5f, 0.5f);
                }
                else
                {
                    colorPen[j].transform.localScale = new Vector2(0.65f, 0.65f);
                }
            }
        }
        Debug.Log(random_colors[result].name);
        ScenarioUtils.PlaySound(Sound_RandomColor, 0.5f);
    }


    void SetColorWobbleZOrder(WidgetWobbleReaction color_wobble, int z)
    {
    	SetColorWobbleZOrder(color_wobble.transform, z);
    }
    
    void SetColorWobbleZOrder(Transform tfm, int z)
    {
    	var pos = tfm.localPosition;
    	tfm.localPosition = pos;
    }
    
    void UpdateColorWobblesZOrder()
    {
    	for(int i=0; i<color_wobbles.Count; i++)
    	{
    		SetColorWobbleZOrder(color_wobbles[i], i+1);
    	}
    }
    
	int eraser_select_counter;

    /// <summary>
    /// Makes a swatch active, sets the marker from its name and resizes the pens; pens are matched
    /// to the swatch by identical object names.
    /// </summary>
    public void SelectColor(WidgetWobbleReaction color_wobble)
    {
		// Selection is blocked while the "Yingdao5" preference is not 11 and an object named
		// "yoyo" exists.
		if( PlayerPrefs.GetInt( "Yingdao5" ) != 11 && GameObject.Find( "yoyo" ) )
			return;

		if(color_wobble == null)
			return;
			
		UpdateColorWobblesZOrder();
		SetColorWobbleZOrder(color_wobble, color_wobbles.Count+1);
		
		color_wobble_active = color_wobble;

        ParseColor(color_wobble.name, play_sound:true);


        // Unselected pens: random 1, eraser 0.5×0.7, other colours 0.5; the selected pen: random
        // 1.3, eraser 0.65×0.9, other colours 0.65.
        for (int i = 0; i < colorPen.Length; i++)
        {
            if (colorPen[i].name != color_wobble.name)
            {
                if (colorPen[i].name.EndsWith("random")) colorPen[i].transform.localScale = new Vector2(1f, 1f);
                else if (colorPen[i].name.EndsWith("eraser"))
                    colorPen[i].transform.localScale = new Vector2(0.5f, 0.7f);
                else colorPen[i].transform.localScale = new Vector2(0.5f, 0.5f);
            }
            else
            {
                if (colorPen[i].name.EndsWith("random")) colorPen[i].transform.localScale = new Vector2(1.3f, 1.3f);
                else if (colorPen[i].name.EndsWith("eraser"))
                    colorPen[i].transform.localScale = new Vector2(0.65f, 0.9f);
                else colorPen[i].transform.localScale = new Vector2(0.65f, 0.65f);
            }
        }

        if (!color_wobble.name.EndsWith("eraser"))
        	last_selected_noneraser = color_wobble;

        // Choosing the random swatch leaves the current random colour in place; the swirl's start
        // and end in Update decide when it changes.
        if (!color_wobble.name.EndsWith("random"))
            UnselectRandomColor();
    }

    /// <summary>
    /// Reads the marker setting from the text after ":" and "=", so "p:color=eraser" turns on the
    /// eraser and "p:color=10,20,30" sets an opaque colour.
    /// </summary>
    private void ParseColor (string name, bool play_sound = true)
    {
        ContourAnalyzisSettings canvas = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
        if (canvas == null)
            return;


        string argument = SplitStr(ref name, ":");
        string what = SplitStr(ref argument, "=");

        if (what == "random")
        {
			// Counts consecutive eraser parses; any other choice resets it to 0.
			eraser_select_counter = 0;
            canvas.MarkerIsEraser = false;
        }
        else if (what == "eraser")
        {
			eraser_select_counter ++;
            canvas.MarkerIsEraser = true;
            if(play_sound)
                ScenarioUtils.PlaySound(Sound_Eraser);
        }
        else
        {
			eraser_select_counter = 0;
            // Needs at least three integer parts; fewer parts or non-numeric text makes the index
            // or int.Parse throw.
            string[] args = what.Split(',');
            int r = int.Parse(args[0]);
            int g = int.Parse(args[1]);
            int b = int.Parse(args[2]);
            int a = args.Length > 3 ? int.Parse(args[3]) : 255;
            
            // Casting to byte keeps the low 8 bits in the default unchecked context, so 300
            // becomes 44.
            canvas.MarkerColor = new Color32((byte) r, (byte) g, (byte) b, (byte) a);
            canvas.MarkerIsEraser = false;
            if(play_sound)
                ScenarioUtils.PlaySound(Sound_Color);
        }
    }

    /// <summary>
    /// Returns the text after the first separator and cuts ws to the text before it: "a:b:c" with
    /// ":" returns "b:c" and leaves "a". If the separator is missing, it returns "" and leaves ws
    /// unchanged.
    /// </summary>
    private string SplitStr (ref string ws, string sep)
    {
        int i = ws.IndexOf(sep);

        if (i < 0)
        {
            return string.Empty;
        }

        string ans = ws.Substring(i + 1 * sep.Length);
        ws = ws.Substring(0, i);
        return ans;
    }
}
