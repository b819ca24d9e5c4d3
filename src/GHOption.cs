/*
 * Runs a pause-style options panel that is toggled with the O key and then confirmed with Y or
 * cancelled with N. Opening it freezes game time, pauses audio and locks the player's look and
 * actions. It also snapshots the current quality, resolution, fullscreen and volume into the
 * original fields and loads that snapshot into the widgets. Confirm applies the fullscreen flag
 * and the chosen resolution. Cancle writes the snapshot back. Both then hide the panel, which
 * restores the player's saved lock state.
 */
using UnityEngine;

public class GHOption : MonoBehaviour 
{
		/// <summary>
		/// Holds the single live instance. Awake sets it, and OnDestroy clears it only while it
		/// still points at this object, so a destroyed duplicate never clears it.
		/// </summary>
		public static GHOption instance;
		private GameObject optionUI;

        private UIPopupList qualityPopupList;
        private UIPopupList resPopupList;

        private UICheckbox fullScreenCheckbox;
        private UISlider soundSlider;
        bool visibleUI;

        private Player player;
        /// <summary>
        /// Saved by ShowOption and written back by HideOption. Start also calls HideOption, and at
        /// that point these still hold their default values.
        /// </summary>
        private GHMouseMove.LookAtType keepLookAtLockState;
        private bool keepActionLockState;

        /// <summary>
        /// Snapshot read by SetSetting to fill the widgets and by RestoreSetting on cancel.
        /// selectedRes instead follows the popup and is what ApplyOption uses.
        /// </summary>
        private int originalQuality = 2;
        private float originalVolumn = 1.0f;
        private string originalRes = "1024 x 768";
        private string selectedRes = "1024 x 768";
        private bool originalFullscreen;

        private GameObject fullScreenResList;
        /// <summary>
        /// Stays false until Start has built the UI, and ChechFullScreenChanged returns early while
        /// it is false.
        /// </summary>
        private bool checkBoxChangeable = false;
		public GHOption()
		{
		}      

		void OnDestroy()
		{
            if (instance == this)
            {
                instance = null;
            }            
		}
	
		void Awake()
		{
            // A second copy destroys itself and returns before it can replace the existing
            // instance.
            if (instance)
            {            
				if(GHGlobal.ShowDebugLog)
                	Debug.Log("Warning");
                GameObject.Destroy(gameObject);
                return;
            }
				 
			instance = this;
		}

		// Use this for initialization
		void Start () 
		{
            optionUI = transform.Find("UI").gameObject;
            qualityPopupList = transform.Find("UI/QualityList").GetComponent<UIPopupList>();
            resPopupList = transform.Find("UI/FullScreenRes/ResList").GetComponent<UIPopupList>();  
			fullScreenCheckbox = transform.Find("UI/FullScreenCheckbox").GetComponent<UICheckbox>();   
			fullScreenCheckbox.startsChecked = Screen.fullScreen;			
            soundSlider = transform.Find("UI/Slider").GetComponent<UISlider>();
            fullScreenResList = transform.Find("UI/FullScreenRes").gameObject;
            player = Player.SelectPlayer;

            resPopupList.items.Clear();
            // Every width up to 1024 is kept whatever its shape. Wider modes are kept only if
            // their aspect ratio is within 0.1 of the desktop's. With a 1920x1080 desktop (1.778),
            // 1280x720 is kept (difference 0), 1280x1024 is dropped (difference 0.528), and
            // 800x600 is kept on width alone.
            foreach (Resolution res in Screen.resolutions)
            {
                float fCurrentRatio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
				float fTestRatio = System.Math.Abs(((float)res.width / (float)res.height) - fCurrentRatio);

                if (res.width <= 1024 ||
                (fTestRatio < 0.1 && res.width > 1024))
                    resPopupList.items.Add(res.width + " x " + res.height);
            }

            HideOption();
            // Enabled only after setup, so checkbox events raised while the UI is built are
            // ignored.
            checkBoxChangeable = true;
		}

		// use call back for volume silder
		public void OnVolumeChange(float volume)
		{
			// Volume changes as the slider moves while the panel is open, which is why
			// RestoreSetting writes originalVolumn back.
			AudioListener.volume = volume;
		}
        private bool shopUIOpen;
        public bool ShopUIOpen
        {
            get { return shopUIOpen; }
        }
        public void ToggleVisible()
        {
            if (visibleUI)
                HideOption();
            else
                ShowOption();
        }
		// Update is called once per frame
		void Update () 
		{
            // O works at any time, while Y and N are read only while the panel is visible.
            if (Input.GetKeyDown(KeyCode.O))
                ToggleVisible();
            else if(visibleUI)
            {
                if(Input.GetKeyDown(KeyCode.Y))
                    Confirm();
                else if(Input.GetKeyDown(KeyCode.N))
                    Cancle();
            }
		}

		public void HideOption()
		{
            visibleUI = false;

			if(GHGlobal.ShowDebugLog)
           		Debug.Log("HideOption :: Time.timeScale = 1");

			// Undoes the freeze and audio pause that ShowOption sets.
			GHGlobal.TimeScale = 1.0f;
			AudioListener.pause = false;

            optionUI.SetActive(false);
            
            if(player)
            {
                player.moveControll.LockLookAt = keepLookAtLockState;
                player.LockAction = keepActionLockState;               
            }
		}

		public void ShowOption()
		{
            visibleUI = true;

            GHGlobal.TimeScale = 0.0f;
            AudioListener.pause = true;

            optionUI.SetActive(true);

            // The resolution list is shown only while the game is already fullscreen, and
            // ChechFullScreenChanged toggles it afterwards.
            if(fullScreenResList)
                fullScreenResList.SetActive(Screen.fullScreen);

			if(player)
			{
                // The current locks are stored before being overridden so that HideOption can
                // restore them.
                keepLookAtLockState = player.moveControll.LockLookAt;
                keepActionLockState = player.LockAction;
                player.moveControll.LockLookAt = GHMouseMove.LookAtType.FixDirection;
                player.LockAction = true;             
			}

            // KeepSetting must run first, because SetSetting only copies the snapshot it takes
            // into the widgets.
            KeepSetting();
            SetSetting();
		}

        /// <summary>
        /// Maps a quality level index to the popup label, and any index outside 0 to 3 falls back
        /// to "Good". For example, 3 gives "Fantastic" and 7 gives "Good".
        /// </summary>
        private string GetQualitySettingIntToString(int intQuality)
        {
            switch(intQuality)
            {
                case 0:
                    return "Fastest";
                case 1:
                    return "Normal";
                case 2:
                    return "Good";
                case 3:
                    return "Fantastic";
                default:
                    return "Good";
            }
        }

        private void SetSetting()
        {
            qualityPopupList.selection = GetQualitySettingIntToString(originalQuality);
            resPopupList.selection = originalRes;            
            fullScreenCheckbox.isChecked = originalFullscreen;// our state (won't call check event
            soundSlider.sliderValue = originalVolumn;
        }

        private void KeepSetting()
        {
            int w = 1024,h = 768;
			// When windowed, the size comes from GHGlobal.FindVaildRes. When fullscreen, it is the
			// current screen resolution. The result is stored as "W x H" so it matches the popup
			// entries.
			if(!Screen.fullScreen)
			{	
				GHGlobal.FindVaildRes(out w, out h);
			}
			else
  			{
				Resolution res = Screen.currentResolution;
	  			w = res.width;
	  			h = Screen.currentResolution.height;
 			}
			
            originalRes = w + " x " + h;
            selectedRes = originalRes;
            originalQuality = QualitySettings.GetQualityLevel();
            originalFullscreen = Screen.fullScreen;
            originalVolumn = AudioListener.volume;
        }

        public void Confirm()
        {
            if(GHGlobal.ShowDebugLog)
                Debug.Log("Confirm");
            ApplyOption();
            HideOption();
        }

        private void ApplyOption()
        {            
            // The resolution is changed only when fullscreen is checked, so leaving it unchecked
            // keeps the current window size.
            Screen.fullScreen = fullScreenCheckbox.isChecked;

            if (fullScreenCheckbox.isChecked)
            {
                string[] size = selectedRes.Split(' ');
                // selectedRes always has the form "W x H", so splitting on spaces gives width at
                // [0] and height at [2]; "1280 x 720" becomes 1280 and 720. The popup entries and
                // KeepSetting must keep this format or int.Parse fails.
                Screen.SetResolution(int.Parse(size[0]), int.Parse(size[2]), true);// Full screen (size[1] is x)
            }
        }

        //popup list
        public void OnSelectionChange(string getMessage)
        {
        }

        //popup list
        public void OnResSelectionChange(string getMessage)
        {
            // Trimming removes outer spaces so the Split in ApplyOption finds width at [0] and
            // height at [2].
            getMessage = getMessage.Trim();
            selectedRes = getMessage;
        }

        public void Cancle()
        {
            RestoreSetting();
            HideOption();
        }

        private void RestoreSetting()
        {
            // RestoreSetting mirrors ApplyOption: the flag is always restored, and the resolution
            // only if the snapshot was fullscreen.
            AudioListener.volume = originalVolumn;
            Screen.fullScreen = originalFullscreen;
            if(originalFullscreen)
            {
                string[] size = originalRes.Split(' ');				
                Screen.SetResolution(int.Parse(size[0]), int.Parse(size[2]), true);// Full screen (size[1] is x)
            }
        }

        #region callback for checkbox
        public void ChecMaintainRatioChanged(bool state)
        {
            // Passes the checkbox state straight to GHGlobal with no guard.
            GHGlobal.instance.SetMaintainRatio(state);
        }
        public void ChechFullScreenChanged(bool state)
        {
            // Ignores the events the checkbox raises while Start is still setting it up.
            if(!checkBoxChangeable)
                return;
            if (fullScreenResList)
            {
                if (state)
                    fullScreenResList.SetActive(true);
                else
                    fullScreenResList.SetActive(false);
            }

        }
        #endregion
}
