/*
 * Runs the chest bonus popup in Unity UI, where the player can watch a video ad for a multiplied
 * reward, pay gems, take the base reward directly, or close. OnShowScreen resets the shared flags,
 * lays out the buttons and picks sprites and a shown amount for the current chest reward, then
 * takes either the tutorial path (free reward, hand pointer after 1.8 s) or the normal ad path.
 * Update fades the container in while _showScreen is true and calls UpdateAnimations every frame
 * to drive the intro curves, rays and glow. A successful ad, or the tutorial tap, calls
 * SwitchToCollect, which swaps in the Collect button and multiplies the shown amount.
 * OnCollectPressed then raises TreasureChestController._OnGiveReward with the matching multiplier.
 * The gem, direct collect, collect and close handlers all clear _showScreen, so Update fades the
 * screen out and then calls EndFlow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Screen_ChestNothingFree : ScreenBaseProject
{
    /// <summary>
    /// Holds the instance that last ran Awake; _pInstance returns null until one has.
    /// </summary>
    private static Screen_ChestNothingFree _instance;
    public static Screen_ChestNothingFree _pInstance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Length in seconds of the intro curves, and the divisor that turns _screenAnimTime into a
    /// curve position; a value of zero leaves that fraction undefined.
    /// </summary>
    [SerializeField]
    private float _screenAnimLength = 1.0f;

    [SerializeField]
    private GameObject _adFreeObj;

    [SerializeField]
    private GameObject _adWatchObj;

    [SerializeField]
    private Button _watchVideoButton;

    [SerializeField]
    private TMPro.TMP_Text _gemButtonText;

    [SerializeField]
    private Image _itemImage;

    [SerializeField]
    private TMPro.TMP_Text _itemAmountText;

    [SerializeField]
    private Sprite _gemsSprite;

    [SerializeField]
    private Sprite _coinsSprite;

    [SerializeField]
    private Sprite _dustSprite;

    [SerializeField]
    private Sprite _cratesSprite;

    [SerializeField]
    private GameObject _crateStarObj;

    [SerializeField]
    private TMPro.TMP_Text _crateStarText;

    [SerializeField]
    private RectTransform _rays1Trans;

    [SerializeField]
    private RectTransform _rays2Trans;

    [SerializeField]
    private Image _rays1Image;

    [SerializeField]
    private Image _rays2Image;

    [SerializeField]
    private Image _colourGlow;

    [SerializeField]
    private Image _whiteGlow;

    [SerializeField]
    private Animation _btnVideoAnim;

    [SerializeField]
    private Animation _btnGemsAnim;

    [SerializeField]
    private Animation _btnCollectAnim;

    [SerializeField]
    private CanvasGroup _containerCanvasGroup;

    [SerializeField]
    private CanvasGroup _btnGemsCanvasGroup;

    [SerializeField]
    private RectTransform _bannerTrans;

    [SerializeField]
    private Image _bannerImage;

    [SerializeField]
    private RectTransform _bannerTextTrans;

    [SerializeField]
    private TMPro.TMP_Text _bannerTextText;

    [SerializeField]
    private RectTransform _rewardTrans;

    [SerializeField]
    private Image _rewardImage;

    [SerializeField]
    private TMPro.TMP_Text _rewardAmountText;

    [SerializeField]
    private RectTransform _rewardAmountTrans;

    [SerializeField]
    private AnimationCurve _bannerScaleAnim;

    [SerializeField]
    private AnimationCurve _bannerAlphaAnim;

    [SerializeField]
    private AnimationCurve _bannerTextScaleAnim;

    [SerializeField]
    private AnimationCurve _bannerTextAlphaAnim;

    [SerializeField]
    private AnimationCurve _rewardScaleAnim;

    [SerializeField]
    private AnimationCurve _rewardAlphaAnim;

    [SerializeField]
    private AnimationCurve _rewardPulseAnim;

    [SerializeField]
    private TMPro.TMP_Text _closeText;

    [SerializeField]
    private ShineController _btnVideoShine;

    [SerializeField]
    private ShineController _btnGemsShine;

    [SerializeField]
    private GameObject _gameObjectVideoButton;

    [SerializeField]
    private GameObject _gameObjectGemsButton;

    [SerializeField]
    private GameObject _gameObjectCollectButton;

    [SerializeField]
    private GameObject _gameObjectCloseText;

    [SerializeField]
    private GameObject _gameObjectRewardImage;

    [SerializeField]
    private GameObject _gameObjectRewardText;

    [SerializeField]
    private CanvasGroup _videoButtonCanvas;

    [SerializeField]
    private GameObject _gameObjectDriectCollectButton;

    [SerializeField]
    private TMPro.TMP_Text _VideoTextWatch;

    [SerializeField]
    private Sprite _gemsRays1;

    [SerializeField]
    private Sprite _gemsRays2;

    [SerializeField]
    private Sprite _goldRays1;

    [SerializeField]
    private Sprite _goldRays2;

    [SerializeField]
    private Sprite _goldenRays1;

    [SerializeField]
    private Sprite _goldenRays2;

    [SerializeField]
    private Sprite _gemsGlow;

    [SerializeField]
    private Sprite _goldGlow;

    [SerializeField]
    private Sprite _goldenGlow;

    /// <summary>
    /// Set by EnableCloseScreen 0.9 s after the screen shows; until then OnClosePressed is ignored
    /// and the close text stays transparent.
    /// </summary>
    private bool _canCloseScreen;
    /// <summary>
    /// True on the tutorial path, where the next video press goes straight to the collect state
    /// without showing an ad; OnVideoAdPressed clears it.
    /// </summary>
    private bool _giveRewardWithoutWatchingAd;
    /// <summary>
    /// True fades the container in; false makes Update wait out _fadeDelay, fade to zero and call
    /// EndFlow.
    /// </summary>
    private bool _showScreen;
    /// <summary>
    /// Set by SwitchToCollect; blocks OnClosePressed and makes the back button collect instead of
    /// close.
    /// </summary>
    private bool _showingCollect;
    private bool _collected;

    private Camera _uiCamera;
    /// <summary>
    /// Amount as shown on the offer, stored by SetUpScreen after any division. SwitchToCollect
    /// multiplies it for display and CreateUIRewards uses it as an icon count.
    /// </summary>
    private double _rewardAmount;

    /// <summary>
    /// Seconds into the intro, kept between 0 and _screenAnimLength except for the negative start
    /// set in OnShowScreen.
    /// </summary>
    private float _screenAnimTime;

    private float _rotateSpeed = 50;
    /// <summary>
    /// Position in the reward pulse curve, from 0 to 1. It advances 0.25 per second, so one pulse
    /// lasts 4 s.
    /// </summary>
    private float _rewardImagePulseAnimTime;

    /// <summary>
    /// False while an ad plays and after any press that ends the screen; every button handler
    /// returns early while it is false.
    /// </summary>
    private bool _screenIsInteractable = true;

    /// <summary>
    /// True from the ShowAdVideo call until its callback runs; static so other code can read it
    /// through _pIsAdShowing without a reference to the screen.
    /// </summary>
    private static bool _isAdShowing;
    public static bool _pIsAdShowing
    {
        get
        {
            return _isAdShowing;
        }
    }
    /// <summary>
    /// Refreshed every frame from the reachability verifier; it keeps its last value while the
    /// verifier instance is null.
    /// </summary>
    private bool _hasInternet;
    /// <summary>
    /// Analytics placement for the normal path; the tutorial path reports "chest_bonus_tutorial"
    /// instead.
    /// </summary>
    private const string ANALYTICS_AD_PLACEMENT = "chest_bonus";
    private const string ANALYTICS_AD_LOCATION = "main_screen";
    /// <summary>
    /// True from OnShowScreen until ShowFtue runs 1.8 s later; the video, gem, direct collect and
    /// close handlers return early until then.
    /// </summary>
    private bool _isWaitingForFtue;

    /// <summary>
    /// Seconds to wait after _showScreen clears before the fade-out starts. Gem and collect presses
    /// set it from PlayButtonAnimation so their button animation can play first.
    /// </summary>
    private float _fadeDelay;  //隐藏延时

    private bool _hasRVNotReady;



    /// <summary>
    /// Registers this object as the shared instance and caches the camera named "UICamera", which
    /// CreateUIRewards needs to turn the reward's world position into a screen point.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _instance = this;
		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }



    protected override void Update()
    {
        base.Update();

        if (InternetReachabilityVerifier.Instance != null)
        {
            _hasInternet = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
        }

        // Without a verified connection the video button is dimmed to half alpha and cannot be
        // pressed; this only runs while the ad-watch group is active.
        if (_adWatchObj != null && _adWatchObj.activeInHierarchy && _videoButtonCanvas != null && _watchVideoButton != null)
        {
            _videoButtonCanvas.alpha = _hasInternet ? 1 : 0.5f;
            _watchVideoButton.interactable = _hasInternet ? true : false;
        }

        
        if (_containerCanvasGroup != null)
        {
            if (_showScreen)
            {
                // At 4 alpha units per second a full fade in takes 0.25 s.
                _containerCanvasGroup.alpha = Mathf.MoveTowards(_containerCanvasGroup.alpha, 1, 4 * Time.deltaTime);
            }
            else
            {
                // The delay is counted down and floored at zero, so the exact equality check below
                // becomes true once it runs out.
                _fadeDelay = Mathf.Max(_fadeDelay - Time.deltaTime, 0);
                if (_fadeDelay == 0)
                {
                    _containerCanvasGroup.alpha = Mathf.MoveTowards(_containerCanvasGroup.alpha, 0, 4 * Time.deltaTime);
                    // EndFlow runs once the hidden container is transparent; with alpha at 0.6 the
                    // fade takes 0.15 s.
                    if (Mathf.Approximately(_containerCanvasGroup.alpha, 0))
                    {
                        EndFlow(null);
                    }
                }
                
            }
        }


        // After the 0.9 s lock lifts, the close text fades in at 2 alpha units per second, fully
        // visible 0.5 s later.
        if (_canCloseScreen && _closeText != null)
        {

            Color newColor = _closeText.color;
            newColor.a = Mathf.MoveTowards(newColor.a, 1, 2 * Time.deltaTime);
            _closeText.color = newColor;
                
        }

        // Runs every frame whether the screen is showing or fading out.
        UpdateAnimations();
    }

    private void UpdateAnimations()
    {
        // The fraction is taken before the time advances, so each frame evaluates the curves at
        // the previous frame's progress. Because OnShowScreen sets the time to -0.2, only the first
        // frame passes a negative value to the curves; the clamp below then sets the time to 0.
        float screenAnimAlpha = _screenAnimTime / _screenAnimLength;
        _screenAnimTime = Mathf.Clamp(_screenAnimTime + Time.deltaTime, 0, _screenAnimLength);

        if (_bannerTrans != null)
        {
            float bannerScale = _bannerScaleAnim.Evaluate(screenAnimAlpha);
            _bannerTrans.localScale = new Vector3(bannerScale, bannerScale, bannerScale);
        }

        if (_bannerImage != null)
        {
            var bannerColor = _bannerImage.color;
            bannerColor.a = _bannerAlphaAnim.Evaluate(screenAnimAlpha);
            _bannerImage.color = bannerColor;
        }

        if (_bannerTextTrans != null)
        {
            float bannerTextScale = _bannerTextScaleAnim.Evaluate(screenAnimAlpha);
            _bannerTextTrans.localScale = new Vector3(bannerTextScale, bannerTextScale, bannerTextScale);
        }

        if (_bannerTextText != null)
        {
            Color bannerTextColor = _bannerTextText.color;
            bannerTextColor.a = _bannerTextAlphaAnim.Evaluate(screenAnimAlpha);
            _bannerTextText.color = bannerTextColor;
        }

        // One scale and one alpha value drive the reward, its amount, the rays and the glow, so
        // they all grow and fade together.
        float rewardScale = _rewardScaleAnim.Evaluate(screenAnimAlpha);
        float rewardAlpha = _rewardAlphaAnim.Evaluate(screenAnimAlpha);
        if (_rewardTrans != null)
        {
            _rewardTrans.localScale = new Vector3(rewardScale, rewardScale, rewardScale);

            // Compared with one second rather than with _screenAnimLength. Because the time is
            // clamped at _screenAnimLength, a length below 1 means the pulse never starts.
            if (_screenAnimTime >= 1)
            {
                _rewardImagePulseAnimTime += Time.deltaTime * 0.25f;
                _rewardImagePulseAnimTime = Mathf.Clamp01(_rewardImagePulseAnimTime);

                // The curve is read before the wrap, so its end value (time 1) is shown for one
                // frame before the cycle restarts at 0.
                float rewardPulse = _rewardPulseAnim.Evaluate(_rewardImagePulseAnimTime);
                if (_rewardImagePulseAnimTime >= 1)
                {
                    _rewardImagePulseAnimTime = 0;
                }

                _rewardImage.rectTransform.localScale = new Vector3(rewardPulse, rewardPulse, rewardPulse);
            }
        }

        if (_rewardAmountTrans != null)
        {
            _rewardAmountTrans.localScale = new Vector3(rewardScale, rewardScale, rewardScale);
        }

        if (_rewardImage != null)
        {
            Color newColor = _rewardImage.color;
            newColor.a = rewardAlpha;
            _rewardImage.color = newColor;
        }

        if (_rewardAmountText != null)
        {
            Color newColor = _rewardAmountText.color;
            newColor.a = rewardAlpha;
            _rewardAmountText.color = newColor;
        }

        if (_rays1Trans != null)
        {
            // The two ray layers turn in opposite directions, at 80 and 70 degrees per second, and
            // each uses half the reward alpha.
            _rays1Trans.Rotate(new Vector3(0, 0, -80f * Time.deltaTime));
        }

        if (_rays1Image != null)
        {
            var imgColor = _rays1Image.color;
            imgColor.a = rewardAlpha * 0.5f;
            _rays1Image.color = imgColor;
        }

        if (_rays2Trans != null)
        {
            _rays2Trans.Rotate(new Vector3(0, 0, 70f * Time.deltaTime));
        }

        if (_rays2Image != null)
        {
            var imgColor = _rays2Image.color;
            imgColor.a = rewardAlpha * 0.5f;
            _rays2Image.color = imgColor;
        }
        // The glow breathes by ±10% with a period of about 1.67 s, since sin(t·1.2π) repeats every
        // 2/1.2 s. It is multiplied by the reward scale, so with a scale of 1 it peaks at 1.1.
        float scaleNum = Mathf.Sin(Time.time * Mathf.PI * 1.2f) * 0.1f + 1;
        scaleNum *= rewardScale;
        if (_colourGlow != null && _whiteGlow != null)
        {
            Vector3 sizeScale = new Vector3(scaleNum, scaleNum, scaleNum);
            _colourGlow.gameObject.transform.localScale = sizeScale;
            _whiteGlow.gameObject.transform.localScale = sizeScale;
        }
    }

    protected override void OnShowScreen()
    {
        base.OnShowScreen();

        // Rewinds both button animations and resets their scale, so a scale left over from an
        // earlier press does not carry into this showing.
        if (_btnGemsAnim != null && _btnVideoAnim != null)
        {
            _btnGemsAnim.Rewind();
            _btnGemsAnim.gameObject.GetComponent<RectTransform>().localScale=Vector3.one;
            _btnVideoAnim.Rewind();
            _btnVideoAnim.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        // A negative start time makes the first frame evaluate the curves just before their start.
        _screenAnimTime = -0.2f;
        // Clears every flag from the previous showing; the instance is reused each time the popup
        // opens.
        _screenIsInteractable = true;
        _rewardImagePulseAnimTime = 0;
        _isAdShowing = false;
        _canCloseScreen = false;
        _showingCollect = false;
        _collected = false;
        _hasRVNotReady = false;
        _giveRewardWithoutWatchingAd = false;

        if (_btnVideoShine != null && _btnGemsShine != null)
        {
            _btnVideoShine.Reset();
            _btnGemsShine.Reset();
        }

        if (_containerCanvasGroup != null)
        {
            // Starts fully transparent so Update can fade the container in.
            _containerCanvasGroup.alpha = 0;
        }


        _showScreen = true;

        // Shows the gem price that OnGemsPressed later checks and charges.
        if (_gemButtonText != null && GameData._pInstance != null)
        {
            _gemButtonText.text = GameData._pInstance._pChestGemCost.ToString();
        }
        // Default layout: the offer buttons, close text and reward are shown, while the collect
        // and direct collect buttons are hidden until a reward type or SwitchToCollect enables
        // them.
        if (_gameObjectVideoButton != null )
        {
            _gameObjectVideoButton.SetActive(true);
        }

        if (_gameObjectGemsButton != null)
        {
            _gameObjectGemsButton.SetActive(true);
        }

        if (_gameObjectCollectButton != null)
        {
            _gameObjectCollectButton.SetActive(false);
        }

        if (_gameObjectCloseText != null)
        {
            _gameObjectCloseText.SetActive(true);
        }

        if (_gameObjectRewardImage != null)
        {
            _gameObjectRewardImage.SetActive(true);
        }

        if (_gameObjectRewardText != null)
        {
            _gameObjectRewardText.SetActive(true);
        }

        if (_gameObjectDriectCollectButton != null)
        {
            _gameObjectDriectCollectButton.SetActive(false);
        }

        

        // Reward-specific layout and amounts are only set when a chest is active; otherwise the
        // sprites and amount from the last showing remain.
        if (TreasureChestController._activeChest != null)
        {
            // Coins and dust offer a free direct collect next to the video button, with no gem
            // option; the video label is paired with the 3x multiplier used in OnCollectPressed.
            if (TreasureChestController._currentReward == GameDefines.eChestRewards.COINS || TreasureChestController._currentReward == GameDefines.eChestRewards.DUST)
            {
                if (_gameObjectDriectCollectButton != null)
                {
                    _gameObjectDriectCollectButton.SetActive(true);
                }

                if (_btnGemsCanvasGroup != null)
                {
                    _btnGemsCanvasGroup.gameObject.SetActive(false);
                }
                _VideoTextWatch.text = "3倍领取!";

            }
            else if (TreasureChestController._currentReward == GameDefines.eChestRewards.DIAMOND)//走钻石在这里判断
            {
                if (_gameObjectDriectCollectButton != null)
                {
                    _gameObjectDriectCollectButton.SetActive(true);
                }

                if (_btnGemsCanvasGroup != null)
                {
                    _btnGemsCanvasGroup.gameObject.SetActive(false);
                }
                _VideoTextWatch.text = "5倍领取!";

            }
            else
            {
                // Any other reward keeps the gem button and has no direct collect option.
                if (_btnGemsCanvasGroup != null)
                {
                    _btnGemsCanvasGroup.gameObject.SetActive(TreasureChestController._currentReward != GameDefines.eChestRewards.DIAMOND);
                }
                _VideoTextWatch.text = "领取!";

            }
            if (_crateStarObj != null)
            {
                // The star badge with the "x" count is only shown for crates.
                _crateStarObj.SetActive(TreasureChestController._currentReward == GameDefines.eChestRewards.CRATES);
            }


      
            // The base value is fetched once. Each case below then adjusts it for display: gems
            // are fixed at 5, coins and dust are divided by 3, diamonds by 5. For example, a base value of
            // 300 coins is shown as 100 and becomes 300 again after SwitchToCollect multiplies by
            // 3.
            double rewardToSetUp = GameData._pInstance.GetChestRewardValue(TreasureChestController._currentReward, true);
            Debug.Log(" chest noting  reward  " + rewardToSetUp + "   TreasureChestController._currentReward" + TreasureChestController._currentReward);
            // Gems and diamonds pass isGems; crates pass isGoldenPresent, which switches the
            // amount text to the localised present wording. A reward type outside these cases
            // leaves the screen as set up last time.
            switch (TreasureChestController._currentReward)
            {
                case GameDefines.eChestRewards.GEMS:
                    rewardToSetUp = 5;
                    SetUpScreen(_gemsSprite, _gemsRays1, _gemsRays2, _gemsGlow, rewardToSetUp, false, true);
                    break;
                case GameDefines.eChestRewards.COINS:

                    rewardToSetUp = rewardToSetUp/3;
                    SetUpScreen(_coinsSprite, _goldRays1, _goldRays2, _goldGlow, rewardToSetUp);   
                    break;
                case GameDefines.eChestRewards.DUST:

                    rewardToSetUp = rewardToSetUp/3;
                    SetUpScreen(_dustSprite, _goldRays1, _goldRays2, _goldGlow, rewardToSetUp);
                    break;
                case GameDefines.eChestRewards.DIAMOND:
                    rewardToSetUp = rewardToSetUp/5;
                    SetUpScreen(_gemsSprite, _gemsRays1, _gemsRays2, _gemsGlow, rewardToSetUp, false, true);
                    break;
                case GameDefines.eChestRewards.CRATES:

                    SetUpScreen(_cratesSprite, _goldenRays1, _goldenRays2, _goldenGlow, rewardToSetUp, true);
                    break;
            }
        }

        if (_adFreeObj != null && _adWatchObj != null)
        {
            // Tutorial path: the ad-free group replaces the ad-watch group, the video press
            // becomes free, and input stays locked by _isWaitingForFtue until ShowFtue runs 1.8 s
            // later.
            if (FtueWatchAds._pInstance != null && FtueWatchAds._pInstance.ShouldShowFtueForVideoAd(FtueWatchAds.eVideoAdLocation.TREASURE_CHEST))
            {
                _adFreeObj.SetActive(true);
                _adWatchObj.SetActive(false);
                _giveRewardWithoutWatchingAd = true;  _isWaitingForFtue = true;
                Invoke("ShowFtue",1.8f);
            }
            else
            {
                _adFreeObj.SetActive(false);
                _adWatchObj.SetActive(true);
            }
        }

        // The close text starts invisible and only fades in once EnableCloseScreen has run.
        if (_closeText != null)
        {
            Color newTextColor = _closeText.color;
            newTextColor.a = 0;
            _closeText.color = newTextColor;
        }

        // Invoke finds the method by its name, so renaming EnableCloseScreen or ShowFtue silently
        // stops the call.
        Invoke("EnableCloseScreen", 0.9f);

        if (_giveRewardWithoutWatchingAd)
        {
            AnalyticsManager.OnAdPopupShown("chest_bonus_tutorial", TreasureChestController._currentReward.ToString());
        }
        else
        {
            AnalyticsManager.OnAdPopupShown(ANALYTICS_AD_PLACEMENT, TreasureChestController._currentReward.ToString());
        }
    }

    /// <summary>
    /// Notifies the chest screen through its close delegate when this screen exits, and hides the
    /// thought bubble if it is showing.
    /// </summary>
    protected override void OnExitScreen()
    {
        base.OnExitScreen();

        if (Screen_Chest._OnChestRewardScreenClosed != null)
        {
            Screen_Chest._OnChestRewardScreenClosed();
        }

        if (ThoughtBubble._pIsShowing)
        {
            ThoughtBubble.HideBubble();
        }
    }

    protected override void OnDeviceBackButtonPressed(ref bool isHandled)
    {
        if (isHandled)
        {
            return;
        }

        // Marks the press as handled before any other check, so nothing else acts on it even when
        // the floating-chest tutorial stage ignores it.
        isHandled = true;

        if (ControllerFtue._pFtueStage == ControllerFtue.eFtueStage.FLOATING_CHEST)
        {
            return;
        }

        // In the collect state back collects the reward; otherwise it tries to close, which
        // OnClosePressed may still refuse.
        if (_showingCollect)
        {
            OnCollectPressed();
        }
        else
        {
            OnClosePressed();
        }
    }

    private void EnableCloseScreen()
    {
        _canCloseScreen = true;
    }

    /// <summary>
    /// Runs 1.8 s after a tutorial showing. It dims the UI apart from the video button, points the
    /// tutorial hand at that button, and lifts the _isWaitingForFtue lock.
    /// </summary>
    private void ShowFtue()
    {
        if (ScreenLayer_Darken._pInstance != null)
        {
            Facades<ScreenFacade>.Instance.ShowPopupOverlay(ScreenLayer_Darken._pInstance);
            ScreenLayer_Darken.IgnoreUIElement(_watchVideoButton.gameObject);
            ScreenLayer_Darken._pInstance._pFtueWatchAdsHand.SetState(FtueWatchAdsHand.eState.ACTIVE, _watchVideoButton.GetComponent<RectTransform>());
        }
        _giveRewardWithoutWatchingAd = true;
        _screenIsInteractable = true;
        _isWaitingForFtue = false;
    }


    //禁用新手引导
    private void DisableFTUE(bool complete)
    {
        // Only acts while the darken overlay is showing, and undoes what ShowFtue set up. The
        // video and collect paths pass true to record the tutorial as finished; closing passes
        // false.
        if (ScreenLayer_Darken._pInstance != null && ScreenLayer_Darken._pInstance._pIsShowing)
        {
            ScreenLayer_Darken._pInstance._pFtueWatchAdsHand.SetState(FtueWatchAdsHand.eState.IN_ACTIVE, null);
            ScreenLayer_Darken.UnignoreUIElement(_watchVideoButton.gameObject);
            ScreenLayer_Darken._pInstance.EndFlow();
            if (complete)
            {
                FtueWatchAds._pInstance.OnFtueForVideoAdComplete(FtueWatchAds.eVideoAdLocation.TREASURE_CHEST);
            }
        }
    }

    /// <summary>
    /// Moves to the collect state and turns input back on.
    /// </summary>
    private void OnNoAdClaimedPressed()
    {
        SwitchToCollect();
        _screenIsInteractable = true;
    }

    private void SetUpScreen(Sprite itemSprite, Sprite rays1, Sprite rays2, Sprite glow, double amount, bool isGoldenPresent = false, bool isGems = false)
    {
        // The amount is stored before the null guards, so _rewardAmount is set even when the early
        // returns skip the visual setup.
        _rewardAmount = amount;

        Debug.Log($" _rewardAmount {_rewardAmount} amount {amount} isgod {isGoldenPresent.ToString()} isgems {isGems.ToString()} itemsprite {itemSprite}");

        if (_itemImage == null)
        {
            return;
        }

        if (_itemAmountText == null)
        {
            return;
        }

        if (ScreenInRoom._pInstance == null)
        {
            return;
        }
        Color currencyColour = Color.white;
        if (GameData._pInstance != null)
        {
            currencyColour = GameData._pInstance._pCurrencyColour;
        }
        _itemImage.sprite = itemSprite;

        // Golden presents use the singular or plural string by amount and colour the whole text,
        // then swap "(X)" for the number in white. For amount 2, "(X) presents" comes out as a
        // coloured opening tag, a white 2, then the colour again for " presents".
        if (isGoldenPresent)
        {
            string preString = string.Empty;
            string coloureString = "<#" + ColorUtility.ToHtmlStringRGBA(currencyColour) + ">";
            string ColourStringEnd = "<#ffffff>";
            if (amount == 1)
            {
                preString = coloureString + LocalisationFacade.Instance.GetString("REWARD_GOLDEN_PRESENT") + ColourStringEnd;
            }
            else
            {
                preString = coloureString + LocalisationFacade.Instance.GetString("REWARD_GOLDEN_PRESENTS") + ColourStringEnd;
            }
            _itemAmountText.text = preString.Replace("(X)", ColourStringEnd + amount.ToString() + coloureString);
        }
        else
        {
            _itemAmountText.text = GameDefines.GlobalDefines.DoubleToFormattedString(amount, currencyColour);
        }
        // The crate badge reads "x" plus the amount, for example "x3".
        _crateStarText.text = "x" + amount.ToString();
        _rays1Image.sprite = rays1;
        _rays2Image.sprite = rays2;
        _colourGlow.sprite = glow;
    }

    public void OnVideoAdPressed()
    {
        if (_isWaitingForFtue)
        {
            return;
        }

        if (!_screenIsInteractable)
        {
            return;
        }

        // Runs on every accepted press, but it only has an effect while the tutorial overlay is
        // up.
        DisableFTUE(true);
        PlayButtonAnimation(_btnVideoAnim);

        if (SoundFacade._pExists)
        {
            SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
        }

        // The tutorial path grants the collect state at once, without an ad, and clears the flag
        // so the tutorial is not repeated within this showing.
        if (_giveRewardWithoutWatchingAd)
        {
            AnalyticsManager.OnAdPopupClicked("chest_bonus_tutorial", "watch_ad", TreasureChestController._currentReward.ToString());
            _giveRewardWithoutWatchingAd = false;
            _screenIsInteractable = true;
            SwitchToCollect();
        }
        else
        {
            AnalyticsManager.OnAdPopupClicked(ANALYTICS_AD_PLACEMENT, "watch_ad", TreasureChestController._currentReward.ToString());


            if (Yodo1SdkManager.instance != null)
            {
                // When no video is ready, or GameData forces the no-ad flow, the no-advert popup
                // opens and the offer screen stays as it is.
                if (!Yodo1SdkManager.instance.VideoIsReady() || GameData._pInstance._forceNoAdFoundProcedure)
                {
                    _hasRVNotReady = true;
                    if (Screen_NoAdvert._pInstance != null)
                    {
                        Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_NoAdvert._pInstance);

                        if (SoundFacade._pExists)
                        {
                            SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
                        }
                    }
                    return;
                }
            }

            if (Yodo1SdkManager.instance != null)
            {
                // Input is locked until the ad callback runs. Only a SUCCESSFUL result moves to
                // the collect state; any other result just re-enables the offer buttons.
                _screenIsInteractable = false;
                _isAdShowing = true;
                Yodo1SdkManager.instance.ShowAdVideo((AdvertState) =>
                {
                    _isAdShowing = false;
                    _screenIsInteractable = true;
                    if (AdvertState == Yodo1AdvertState.SUCCESSFUL)
                    {
                        SwitchToCollect();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Grants the base reward as a free claim with multiplier 1, then fades the screen out at once
    /// (no button delay) and spawns the flying reward icons. It is refused while any tutorial is
    /// active.
    /// </summary>
    public void OnDirectCollectPress()
    {
        if (_isWaitingForFtue)
        {
            return;
        }

        if (!_screenIsInteractable)
        {
            return;
        }

        if (GameData._pInstance == null)
        {
            return;
        }

        if (ControllerFtue._pFtueActive)
        {
            return;
        }

        SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseSuccess");

        if (TreasureChestController._OnGiveReward != null)
        {
            TreasureChestController._OnGiveReward(true, eEventReasonNomCreate.FREE, eEventCurrencyType.FREE, 1);
        }

        _showScreen = false;
        _screenIsInteractable = false;

        CreateUIRewards();
    }

    public void OnGemsPressed()
    {
        if (_isWaitingForFtue)
        {
            return;
        }

        if (!_screenIsInteractable)
        {
            return;
        }

        if (GameData._pInstance == null)
        {
            return;
        }

        if (ControllerFtue._pFtueActive)
        {
            return;
        }

        // With too few gems this plays a fail sound, logs the shortfall and opens the premium shop
        // at element 1 if that feature is allowed. The popup stays open and nothing is charged.
        if (ControllerCurrency._pGems < GameData._pInstance._pChestGemCost)
        {
            SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseFail");
            AnalyticsManager.OnGemsLacking((int)GameData._pInstance._pChestGemCost, eEventReasonCurrencyHardSpend.OPENING_CHEST);
            if (GameFeaturePermissions.CheckPermission(eFeature.SHOP_PREMIUM) && Screen_PremiumShop._pInstance != null)
            {
                if (Screen_PremiumShop._OnSnapToElementIndex != null)
                {
                    Screen_PremiumShop._OnSnapToElementIndex(1);
                }
                Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_PremiumShop._pInstance);
            }
            return;
        }
        AnalyticsManager.OnAdPopupClicked(ANALYTICS_AD_PLACEMENT, "hard_currency", TreasureChestController._currentReward.ToString());
        _fadeDelay = PlayButtonAnimation(_btnGemsAnim);

        eEventCurrencyType eventHardCurrency;
        // GemsRemove reports through its out value which currency type was spent, and that type is
        // passed on with the reward event.
        ControllerCurrency.GemsRemove(GameData._pInstance._pChestGemCost, eEventReasonCurrencyHardSpend.OPENING_CHEST, out eventHardCurrency);
        SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseSuccess");
        UnityEngine.Debug.LogError(" gem press " + eventHardCurrency);

        // The gem purchase grants the base reward with multiplier 1; the fade-out waits for
        // _fadeDelay so the button animation can finish.
        if (TreasureChestController._OnGiveReward != null)
        {
            TreasureChestController._OnGiveReward(true, eEventReasonNomCreate.HARD_CURRENCY, eventHardCurrency, 1);
        }

        _showScreen = false;
        _screenIsInteractable = false;




        CreateUIRewards();
    }

    public void OnClosePressed()
    {
        // The guards are checked in order: tutorial wait, collect state, input lock, active
        // tutorial, then the 0.9 s close lock. Any of them ends the press silently.
        if (_isWaitingForFtue)
        {
            return;
        }

        if (_showingCollect)
        {
            return;
        }

        if (!_screenIsInteractable)
        {
            return;
        }

        if (ControllerFtue._pFtueActive)
        {
            return;
        }

        if (!_canCloseScreen)
        {
            return;
        }

        if (SoundFacade._pExists)
        {
            SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
        }

        AnalyticsManager.OnAdPopupClicked(ANALYTICS_AD_PLACEMENT, "close", TreasureChestController._currentReward.ToString());
        // Tells the chest controller the offer was declined, and removes the tutorial overlay
        // without marking the tutorial as complete.
        if (TreasureChestController._OnScreenClosed != null)
        {
            TreasureChestController._OnScreenClosed();
        }

        DisableFTUE(false);


        _showScreen = false;
        _screenIsInteractable = false;
    }

    public void OnCollectPressed()
    {
        if (!_screenIsInteractable)
        {
            return;
        }

        // The _collected check stops the reward from being given twice.
        _showScreen = false;
        _screenIsInteractable = false;

        if (_collected)
        {
            return;
        }
        _collected = true;



        // The shown reward is hidden so the flying icons made by CreateUIRewards take its place.
        if (_gameObjectRewardImage != null)
        {
            _gameObjectRewardImage.SetActive(false);
        }

        if (_gameObjectRewardText != null)
        {
            _gameObjectRewardText.SetActive(false);
        }
        Debug.Log(" ");
        // The multiplier matches the amount SwitchToCollect showed: 3 for coins and dust, 5 for
        // diamonds, 1 for all others. With a base of 300 coins, the screen showed 100 and then
        // 300, and the event carries 3.
        if (TreasureChestController._currentReward == GameDefines.eChestRewards.COINS || TreasureChestController._currentReward == GameDefines.eChestRewards.DUST)
        {
            Debug.LogError(" collect 3倍领取 ");

            if (TreasureChestController._OnGiveReward != null)
            {
                TreasureChestController._OnGiveReward(true, eEventReasonNomCreate.ADS, eEventCurrencyType.ADVERT, 3);
            }
        }
        else if (TreasureChestController._currentReward == GameDefines.eChestRewards.DIAMOND)
        {
            Debug.LogError(" collect 5倍领取 ");
            if (TreasureChestController._OnGiveReward != null)
            {
                TreasureChestController._OnGiveReward(true, eEventReasonNomCreate.ADS, eEventCurrencyType.ADVERT, 5);
            }
        }
        else
        {
            Debug.LogError(" collect 领取 ");
            if (TreasureChestController._OnGiveReward != null)
            {
                TreasureChestController._OnGiveReward(true, eEventReasonNomCreate.ADS, eEventCurrencyType.ADVERT, 1);
            }
        }

        _fadeDelay = PlayButtonAnimation(_btnCollectAnim);
        DisableFTUE(true);
        CreateUIRewards();
    }

    /// <summary>
    /// Entered after a successful ad, a tutorial tap, or OnNoAdClaimedPressed. It hides the close
    /// text and offer buttons, shows Collect, and rewrites the amount to the multiplied value.
    /// </summary>
    private void SwitchToCollect()
    {
        _showingCollect = true;
        UnityEngine.Debug.Log("tester:SwitchToCollect:1");
        if (_gameObjectCloseText != null)
        {
            _gameObjectCloseText.SetActive(false);
        }

        if (_gameObjectVideoButton != null )
        {
            UnityEngine.Debug.Log("tester:SwitchToCollect:2");

            _gameObjectVideoButton.SetActive(false);
        }
        else
        {
            UnityEngine.Debug.Log("tester:SwitchToCollect:3");
        }

        if (_gameObjectGemsButton != null)
        {
            _gameObjectGemsButton.SetActive(false);
        }

        if (_gameObjectCollectButton != null)
        {
            _gameObjectCollectButton.SetActive(true);
        }

        if (_gameObjectDriectCollectButton != null)
        {
            _gameObjectGemsButton.SetActive(false); 
        }

        if (_gameObjectDriectCollectButton != null)
        {
            _gameObjectDriectCollectButton.SetActive(false);
        }

        // Only coins, dust and diamonds are rewritten; gems and crates keep the amount text set by
        // SetUpScreen.
        if (TreasureChestController._currentReward== GameDefines.eChestRewards.COINS || TreasureChestController._currentReward == GameDefines.eChestRewards.DUST)
        {
            Color currencyColour = Color.white;
            if (GameData._pInstance != null)
            {
                currencyColour = GameData._pInstance._pCurrencyColour;
            }
            _itemAmountText.text = GameDefines.GlobalDefines.DoubleToFormattedString(_rewardAmount * 3, currencyColour);
        }
        else if (TreasureChestController._currentReward == GameDefines.eChestRewards.DIAMOND)//走钻石在这里判断
        {
            Color currencyColour = Color.white;
            if (GameData._pInstance != null)
            {
                currencyColour = GameData._pInstance._pCurrencyColour;
            }
            _itemAmountText.text = GameDefines.GlobalDefines.DoubleToFormattedString(_rewardAmount * 5, currencyColour);
        }
    }

    /// <summary>
    /// Spawns flying reward icons from the reward's on-screen position, plus one burst effect after
    /// a 1 s delay. It does nothing if the room screen, the UI camera or the reward transform is
    /// missing.
    /// </summary>
    private void CreateUIRewards()
    {
        if (ScreenInRoom._pInstance != null && _uiCamera != null && _rewardTrans != null)
        {
            Vector2 rewardPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _rewardTrans.position);
            ScreenInRoom.eUIRewardType uiRewardType = ScreenInRoom.eUIRewardType.COINS;
            ScreenInRoom.eUIRewardMovement uiRewardMovement = ScreenInRoom.eUIRewardMovement.EXPLODE;
            int count = 0;
            float delay = 1.0f;

            // The icon count depends on the reward type: gems use the shown amount (5), crates use
            // the amount cut to a whole number (2.9 gives 2), coins always use 12. Dust and
            // diamonds fall to the default, which makes no icons but still plays the burst with
            // the COINS type.
            switch (TreasureChestController._currentReward)
            {
                default:
                    break;
                case GameDefines.eChestRewards.GEMS:
                    count = (int)_rewardAmount;
                    uiRewardType = ScreenInRoom.eUIRewardType.GEMS;
                    uiRewardMovement = ScreenInRoom.eUIRewardMovement.EXPLODE;
                    break;
                case GameDefines.eChestRewards.CRATES:
                    count = (int)_rewardAmount;
                    uiRewardType = ScreenInRoom.eUIRewardType.GOLDGIFT;
                    uiRewardMovement = ScreenInRoom.eUIRewardMovement.GIFT;
                    break;
                case GameDefines.eChestRewards.COINS:
                    count = 12;
                    uiRewardType = ScreenInRoom.eUIRewardType.COINS;
                    uiRewardMovement = ScreenInRoom.eUIRewardMovement.EXPLODE;
                    break;
            }

            Debug.LogError("CreateUIRewards  count " + count);
            for (int i = 0; i < count; i++)
            {
                ScreenInRoom._pInstance.CreateUIReward(rewardPos, uiRewardType, uiRewardMovement);
            }

            ScreenInRoom._pInstance.CreateUIRewardFX(rewardPos, uiRewardType, delay);
        }
    }
}
