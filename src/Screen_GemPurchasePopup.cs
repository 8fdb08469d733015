/*
 * Shows a popup offering the gem bundle that best covers a gem shortfall, buys it through the IAP
 * controller, then fades itself out. ShowBundle must run first: it picks the bundle, fills the
 * gem, price and bonus texts, and stores the pick for OnBtnBuyBundle. Update fades the canvas
 * group in while _exit is false. Once the close button or the end of a purchase sets _exit, it
 * waits out _fadeDelay, fades to zero and calls EndFlow once. On a successful purchase it spawns
 * gem reward effects, reports analytics and raises _OnMissingGemBundlePurchased.
 */
using UnityEngine;
using System;
using MirevexEngine.Purchasing;
using TMPro;

public class Screen_GemPurchasePopup : ScreenBaseProject
{
	/// <summary>
	/// Set in Awake without a check, so the most recently awakened popup is the one _pInstance
	/// returns.
	/// </summary>
	private static Screen_GemPurchasePopup _instance;
	public static Screen_GemPurchasePopup _pInstance
	{
		get { return _instance; }
	}
	
	/// <summary>
	/// Written only in the purchase success callback, where it picks how many gem icons to spawn.
	/// </summary>
	GemShop.eGemBundleType _bundleType;
	[SerializeField]
	TextMeshProUGUI _bonusAmountText;
	[SerializeField]
	TextMeshProUGUI _gemAmountText;
	[SerializeField]
	TextMeshProUGUI _purchaseCostText;
	[SerializeField]
	GameObject _bonusAmountLabelObj;
	public CanvasGroup _canvasGroup;
	public Animation _animation;
	public Animation _animationButton;
	public Animation _animationCloseButton;

	/// <summary>
	/// Set by ShowBundle and read by OnBtnBuyBundle; while it is null the buy button does nothing.
	/// </summary>
	GemShopItem recommendedBundle = null;

	/// <summary>
	/// Fade level from 0 to 1, copied to _canvasGroup.alpha each frame.
	/// </summary>
	float _screenAlpha = 0;
	/// <summary>
	/// Makes sure EndFlow runs only once per showing after the fade-out reaches zero.
	/// </summary>
	bool _finished = false;
	/// <summary>
	/// Switches Update from fading in to fading out; set by OnBtnClose or HideLoadingSpinner and
	/// reset in OnShowScreen.
	/// </summary>
	bool _exit = false;
	/// <summary>
	/// Seconds to wait before fading out, taken from the length of the pressed button's animation.
	/// </summary>
	float _fadeDelay = 0.0f;

	Camera _uiCamera;

	protected override void Awake()
	{
		_instance = this;
		base.Awake ();
		_exit = false;
		_finished = false;
		// Needs a scene object named "UICamera" that has a Camera component; otherwise
		// GetComponent is called on null and throws.
		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
	}

	/// <summary>
	/// Resets fade and exit state each time the screen is shown, so a popup closed earlier can open
	/// again.
	/// </summary>
	protected override void OnShowScreen()
	{
		base.OnShowScreen ();

		_screenAlpha = 0;

		_exit = false;
		_finished = false;

		if (_canvasGroup != null)
		{
			_canvasGroup.alpha = 0;
		}
		
		if (_animation != null)
		{
			// Stopping and rewinding before Play restarts the intro animation from its first frame
			// even if it was still running.
			_animation.Stop ();
			_animation.Rewind ();
			_animation.Play ();
		}
	}
	
	protected override void Update()
	{
		base.Update ();

		// Alpha rises by 4 per second, so a full fade-in from 0 takes 0.25 seconds.
		if (!_exit)
		{
			// Fade In
			_screenAlpha = Mathf.Clamp01 (_screenAlpha + Time.deltaTime * 4.0f);
		}
		else
		{
			// The fade-out waits until the button animation started by the close or buy path has
			// finished.
			_fadeDelay = Mathf.Max (_fadeDelay - Time.deltaTime, 0.0f);
				
			if (_fadeDelay == 0.0f)
			{			
				// Fade Out
				_screenAlpha = Mathf.Clamp01 (_screenAlpha - Time.deltaTime * 4.0f);
						
				// Transition off screen
				if (_screenAlpha == 0.0f && !_finished)
				{
					EndFlow();				
					_finished = true;
				}
			}
		}
		
		if (_canvasGroup != null)
		{
			_canvasGroup.alpha = _screenAlpha;
		}
	}

	/// <summary>
	/// Equal balance counts as affordable: with 100 gems and a cost of 100 the check is false, so
	/// the method returns true.
	/// </summary>
	public static bool CheckIfCanAffordGemPurchase( ulong GemCost )
	{
		if(ControllerCurrency._pGems < GemCost)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Picks the bundle whose rounded gem count is closest above the shortfall. For example,
	/// missing 30 with bundles of 50, 100 and 40 gives diffs 20, 70 and 10, so the 40 bundle is
	/// chosen. A bundle exactly equal to the shortfall is never picked.
	/// </summary>
	public void ShowBundle(int missingCurrencyAmount)
	{
		if(ControllerIAP._pInstance == null)
		{
			return;
		}

		if(ControllerIAP._pInstance.CheckCanMakePurchasesAndShowPopUp() == false)
		{
			return;
		}

		if(GameData._pInstance == null)
		{
			return;
		}

		if(GameData._pInstance._gemShop == null)
		{
			return;
		}

		if(GameData._pInstance._gemShop._pGemShopItemsInGame == null)
		{
			return;
		}

		if(GameData._pInstance._gemShop._pGemShopItemsInGame.Length == 0)
		{
			return;
		}

		int smallestDiff = 0;
		recommendedBundle = null;
		foreach(GemShopItem item in GameData._pInstance._gemShop._pGemShopItemsInGame)
		{
			if(item._pRoundedGems > missingCurrencyAmount)
			{
				int diff = item._pRoundedGems - missingCurrencyAmount;
                // Only bundles larger than the shortfall get here, so diff is always positive and
                // a zero smallestDiff means nothing has been picked yet. The strict comparison
                // keeps the first bundle when two diffs tie.
                if (smallestDiff == 0)
                {
                    smallestDiff = diff;
                    recommendedBundle = item;
                }
                else if (diff < smallestDiff)
				{
					smallestDiff = diff;
					recommendedBundle = item;
				}
			}
		}

        // With no pack large enough nothing is picked, and the buy button buys nothing.
        if (recommendedBundle == null)
        {
            return;
        }

        _gemAmountText.text = recommendedBundle._pRoundedGems.ToString();

        // This fixed text is shown when the purchase facade or the product info is missing.
        string priceString = "£" + "INVALID";
        // Get price string from plugin
        if (PurchaseFacade._pInstance != null)
        {
            var productInfo = PurchaseFacade._pInstance.GetProductInfo(recommendedBundle._pProductId);
            if (productInfo != null)
            {
                priceString = productInfo._pPriceString;
            }
        }
        if (_purchaseCostText != null)
        {
            _purchaseCostText.text = priceString;
        }
        
		// The bonus label is shown only for a positive bonus and is hidden otherwise, so a label
		// from an earlier bundle does not linger.
		if(recommendedBundle._pBonus > 0)
		{
			if(_bonusAmountLabelObj != null)
			{
				_bonusAmountLabelObj.SetActive(true);
			}
		
			if(_bonusAmountText != null)
			{
				_bonusAmountText.text = "+" + GameDefines.GlobalDefines.PercentageToFormattedString(recommendedBundle._pBonus);
			}
		}
		else
		{
			if(_bonusAmountLabelObj != null)
			{
				_bonusAmountLabelObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The button animation plays before the IAP checks, so a press still animates even when the
	/// purchase is refused.
	/// </summary>
	public void OnBtnBuyBundle()
	{
        if (recommendedBundle == null)
        {
            return;
        }

        if (_animationButton != null)
		{
			_animationButton.Play ();
		}

		if(ControllerIAP._pInstance == null)
		{
			return;
		}
		
		if(ControllerIAP._pInstance.CheckCanMakePurchasesAndShowPopUp() == false)
		{
			return;
		}
		
		// The spinner goes up before the store call. Its hide in the callback also starts this
		// popup's fade-out, whether or not the purchase succeeded.
		ShowLoadingSpinner();
		ControllerIAP._pInstance.MakePurchase(recommendedBundle._pProductId, (success) => 
        {
            HideLoadingSpinner();
            if (success)
            {
			    if(SoundFacade._pExists)
			    {
				    SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseSuccess");
			    }
                // The reward effects, the analytics event and _OnMissingGemBundlePurchased all
                // happen only when both screens exist. A success without them only plays the
                // sound.
                if ((ScreenInRoom._pInstance != null)&&(Screen_PremiumShop._pInstance != null))
                {
				    // Converts the buy button's world position to screen space, using the premium
				    // shop's camera, so the rewards start from the button.
				    Vector2 buyButtonScreenPos = RectTransformUtility.WorldToScreenPoint(Screen_PremiumShop._pInstance._pUiCamera, _animationButton.gameObject.transform.position);
				    ScreenInRoom._pInstance.CreateUIRewardFX(buyButtonScreenPos, ScreenInRoom.eUIRewardType.GEMS, 0.5f);

                    int purchaseIconCount = 1;
                    _bundleType = recommendedBundle._pBundleType;
				    // SMALL to MEGA spawn 5, 10, 15, 20, 35 and 50 gem icons; any other bundle
				    // type keeps the default of 1.
				    switch(_bundleType)
				    { 
					    case GemShop.eGemBundleType.SMALL:
                            purchaseIconCount = 5;
						    break;
					    case GemShop.eGemBundleType.MEDIUM:
                            purchaseIconCount = 10;
						    break;
					    case GemShop.eGemBundleType.LARGE:
                            purchaseIconCount = 15;
						    break;
					    case GemShop.eGemBundleType.GIANT:
                            purchaseIconCount = 20;
						    break;
					    case GemShop.eGemBundleType.SUPER:
                            purchaseIconCount = 35;
						    break;
					    case GemShop.eGemBundleType.MEGA:
                            purchaseIconCount = 50;
						    break;
				    }

				    AnalyticsManager.OnPremiumShopPurchaseAdded(recommendedBundle._pProductId);

				    for(int i = 0; i < purchaseIconCount; i++)
				    {
					    ScreenInRoom._pInstance.CreateUIReward(buyButtonScreenPos, ScreenInRoom.eUIRewardType.GEMS, ScreenInRoom.eUIRewardMovement.EXPLODE);
                    }
                    if (_OnMissingGemBundlePurchased != null)
                    {
                        _OnMissingGemBundlePurchased.Invoke();
                    }
                }
            }
            else
            {
			    if(SoundFacade._pExists)
			    {
				    SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseFail");
			    }
            }
        });

	}

	/// <summary>
	/// Shows the spinner as a popup overlay only when the spinner screen exists.
	/// </summary>
	public void ShowLoadingSpinner()
	{
		if(Screen_PurchaseSpinner._pInstance != null)
		{
			Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_PurchaseSpinner._pInstance);
		}
	}

	/// <summary>
	/// Ends the spinner only if it is showing, then starts this popup's exit using the buy button's
	/// animation length as the delay.
	/// </summary>
	public void HideLoadingSpinner()
	{
		if(Screen_PurchaseSpinner._pInstance != null)
		{
			if(Screen_PurchaseSpinner._pInstance._pIsShowing)
			{
				Screen_PurchaseSpinner._pInstance.EndFlow();
			}
		}

		// If close was already pressed, its delay stays and the buy button's length is not
		// applied.
		if(_exit == false)
		{
			_exit = true;
			_fadeDelay = PlayButtonAnimation(_animationButton);
		}
	}

	#region button_handling

	protected override void OnExitScreen()
	{
		// Screen has flown off 
		base.OnExitScreen ();
      }

    /// <summary>
    /// Does nothing if another handler already took the back press; otherwise it takes the press
    /// and behaves like the close button.
    /// </summary>
    protected override void OnDeviceBackButtonPressed(ref bool isHandled)
    {
        if (isHandled)
        {
            return;
        }
        isHandled = true;
        OnBtnClose();
    }

    public void OnBtnClose()
	{	
	// The guard stops repeated presses from restarting the delay or replaying the click sound.
	if(_exit == false)
		{
			_exit = true;
			_fadeDelay = PlayButtonAnimation(_animationCloseButton);

			if(SoundFacade._pExists)
			{
				SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
			}
		}
		}

    /// <summary>
    /// Callback to anything listening that a gem bundle was purchased in response to low gems error
    /// </summary>
    public static Action _OnMissingGemBundlePurchased;
	#endregion
}
